/*
 * Drives one floating "+N" reward label through a small state machine held in istep, advanced each
 * frame by Update. Nothing runs until istep is set to 0. Then the label waits a random delay,
 * picks a target object by iKind, and appears at the screen point of vFrom plus offset. It holds
 * there for 1.3 seconds, and then ScoreFly moves and shrinks it toward the target. When it gets
 * within 50 units, the reward for that kind is applied once, the label is parked off screen and
 * istep becomes 100, which no branch handles, so the label goes idle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class NewPickText : MonoBehaviour {

    /// <summary>
    /// Cleared when the label arrives at its target.
    /// </summary>
    public bool bStartFly = false;
    /// <summary>
    /// Screen-space offset added to the projected spawn point when the label appears.
    /// </summary>
    public Vector2 offset = new Vector2(0, 0);
    /// <summary>
    /// World-space spawn point, projected through the main camera in state 1.
    /// </summary>
    public Vector3 vFrom;
    GameObject gbTarget;
    GameObject text_num;
    /// <summary>
    /// Timer shared by state 20 (the 1.3 s hold) and state 2 (the ScoreFly call interval); each
    /// branch resets it before the next state uses it.
    /// </summary>
    float fCount = 0;
    /// <summary>
    /// Amount shown as "+N" and added to the matching counter on arrival; kind 5 ignores it.
    /// </summary>
    public int fValue = 0;


    public GameObject desc_gb;
    RectTransform rtTarget;
    private Sequence mScoreSequence;


    /// <summary>
    /// Selects both the fly target (state 1) and the reward applied on arrival; kinds 0 to 6 are
    /// handled.
    /// </summary>
    public int iKind = -1;

    RectTransform rt;


    public Color Clfore;

    /// <summary>
    /// State: 0 init, 10 delay, 1 setup, 20 hold, 2 flying, 100 done, 1000 parked after the 5 s
    /// fallback in ScoreFly.
    /// </summary>
    public int istep = -1;



    public int m_iFont = 50;
    public string sName = "";
    /// <summary>
    /// Current uniform scale during flight, reset to 1 when state 2 begins.
    /// </summary>
    float fScl = 1;






    /// <summary>
    /// fdel counts up to the random fdelMax (0 to 0.8 s), which staggers labels spawned together.
    /// </summary>
    float fdel=0;
    float fdelMax = 0;

    /// <summary>
    /// Scale floor picked at random between 0.1 and 0.3 for each flight.
    /// </summary>
    float fscaMini = 0;

    /// <summary>
    /// Stays 0 until arrival, then becomes 1; the check at arrival uses it so the reward is applied
    /// only once per flight.
    /// </summary>
    float fFiniAd = 0;
    public AudioSource m_AudioSource;
      void Start () {
        // The audio source is looked up here, so every clip change below needs an AudioSource on
        // this GameObject.
        m_AudioSource = gameObject.GetComponent<AudioSource>();
    }




    /// <summary>
    /// Called from Update in state 2, moving the label one step toward rtTarget and applying the
    /// reward once it arrives.
    /// </summary>
    public void ScoreFly()
    {

        // The aim point is 80 units left of the target's position, and the distance is measured
        // before this frame's move.
        Vector2 dir = new Vector2(rtTarget.position.x - rt.position.x-80, rtTarget.position.y - rt.position.y);

        float fMag = dir.magnitude;

        Vector2 v = new Vector2(rt.position.x, rt.position.y);
        // Speed is 2000 units per second scaled by this frame's deltaTime; at 60 fps that is about
        // 33 units per step, smaller than the 50-unit arrival radius.
        rt.position = v + (dir.normalized) * 2000 * Time.deltaTime;
        // Scale drops by 5 per second but is only applied while above fscaMini, so the label stops
        // at the last value above the floor; at 60 fps, 1 falls below 0.3 after about 9 frames.
        fScl -= Time.deltaTime*5;
        if (fScl > fscaMini)
        {
            rt.localScale = new Vector3(fScl, fScl, fScl);
        }


        // After arrival, each further call adds elapsed time, and once the value passes 5 the
        // label is parked and istep becomes 1000.
        if (fFiniAd > 0)
        {
            fFiniAd += Time.deltaTime;
            if (fFiniAd > 5)
            {
                istep = 1000;
                rt.position = new Vector2(10000, rt.position.y);

            }
        }



      


        if (fMag < 50)
        {
            if(fFiniAd==0)
            {
                fFiniAd = 1;
                bStartFly = false;
                // Arrival sound; the clip is loaded from Resources on every arrival.
                m_AudioSource.clip = ((AudioClip)Resources.Load("audio/t_1", typeof(AudioClip)));
                m_AudioSource.Play();
                if (iKind == 6)
                {
                    TouchManager.coin_top.SendMessage("StartEffect");

                    // Coins: the displayed total counts up from the old shown value to end over
                    // one second, writing floored values into the target Text.
                    int end = MainData.iCoinsNumShow + fValue;

                    mScoreSequence = DOTween.Sequence();
                    mScoreSequence.Append(DOTween.To(delegate (float value) //Use DOTween
                    {
                        gbTarget.GetComponent<Text>().text = Math.Floor(value) + "";
                    }, MainData.iCoinsNumShow, end, 1f));

                    // The shown value jumps to its final number at once, so the next label starts
                    // its tween from there; the Text is set to iCoinsNum now, and later tween
                    // updates write over it.
                    MainData.iCoinsNumShow = end;
                    gbTarget.GetComponent<Text>().text = MainData.iCoinsNum.ToString();
                    jsonGlb.jsonTemp.sGlbData[0].numCoins = MainData.iCoinsNum;
                }

                // Only the first tool whose data kind equals iKind gets fValue added; the break
                // stops any later match, and kind 4 is counted without a start effect.
                for (int i = 0; i < MainData.m_iToolIDList.Count; i++)
                {
                    int t = MainData.m_iToolIDList[i];

                    if (MainData.m_sToolDate[t].iKind == iKind)
                    {

                        if (iKind == 1)
                        {
                            Main.gbtool_huo.SendMessage("StartEffect");
                        }

                        if (iKind == 3)
                        {
                            Main.gbtool_bing.SendMessage("StartEffect");
                        }
                        if (iKind == 2)
                        {
                            Main.gbtool_zhuagou.SendMessage("StartEffect");
                        }

                        MainData.m_sToolDate[t].inum += fValue;
                        Main.m_bUpdateToolNum = true;
                        break;

                    }
                }

                if (iKind == 0)
                {
                    TouchManager.bingqi_button.SendMessage("StartEffect");

                    // Kind 0 adds to the shared counter, then refreshes five progress rows; the
                    // index order is 0, 2, 1, 3, 4, not row order.
                    UIEffect.m_ibqCount += fValue;

                    Main.pro_dadao.transform.Find("num").GetComponent<Text>().text = MainData.m_sbqKind[0].iCount.ToString();
                    Main.pro_gongjian.transform.Find("num").GetComponent<Text>().text = MainData.m_sbqKind[2].iCount.ToString();
                    Main.pro_mao.transform.Find("num").GetComponent<Text>().text = MainData.m_sbqKind[1].iCount.ToString();
                    Main.pro_qi.transform.Find("num").GetComponent<Text>().text = MainData.m_sbqKind[3].iCount.ToString();
                    Main.pro_dun.transform.Find("num").GetComponent<Text>().text = MainData.m_sbqKind[4].iCount.ToString();

                    // Fill is the count over 200, so a count of 50 gives 0.25.
                    Main.pro_dadao.transform.Find("pro_center").GetComponent<Image>().fillAmount = (float)MainData.m_sbqKind[0].iCount / 200;
                    Main.pro_gongjian.transform.Find("pro_center").GetComponent<Image>().fillAmount = (float)MainData.m_sbqKind[2].iCount / 200;
                    Main.pro_mao.transform.Find("pro_center").GetComponent<Image>().fillAmount = (float)MainData.m_sbqKind[1].iCount / 200;
                    Main.pro_qi.transform.Find("pro_center").GetComponent<Image>().fillAmount = (float)MainData.m_sbqKind[3].iCount / 200;
                    Main.pro_dun.transform.Find("pro_center").GetComponent<Image>().fillAmount = (float)MainData.m_sbqKind[4].iCount / 200;
                    

                    gbTarget.SendMessage("StartEffectColor_0");

                    TouchManager.Canvas.SendMessage("ShowHideText");
                }

                if (iKind == 5)
                {
                    // Bag stars cap at 3; reaching 2 sets the bag max to 1000 and places star_1,
                    // reaching 3 sets 2000 and places star_2.
                    if (bagrongliang.iBagStarNum < 3)
                    {
                        bagrongliang.iBagStarNum++;
                        if (bagrongliang.iBagStarNum == 2)
                        {
                            bagrongliang.iBagMAX = 1000;
                            GameObject gb1 = TouchManager.starList.transform.Find("star_1").gameObject;
                            gb1.GetComponent<RectTransform>().anchoredPosition = new Vector3(-454.43f, -39.3f, 0);
                            gb1.SendMessage("StartEffect");
                        }

                        if (bagrongliang.iBagStarNum == 3)
                        {
                            bagrongliang.iBagMAX = 2000;
                            GameObject gb1 = TouchManager.starList.transform.Find("star_2").gameObject;
                            gb1.GetComponent<RectTransform>().anchoredPosition = new Vector3(-407.0f, -44.0f, 0);
                            gb1.SendMessage("StartEffect");
                        }

                        // The bag value label and update flag change only when a star was actually
                        // added.
                        GameObject.Find("bag_Value").GetComponent<Text>().text = bagrongliang.iBagMAX.ToString();


                        bagrongliang.bUpdateBag = true;
                    }
                }


                // x = 10000 moves the label off screen rather than destroying it, so it can be
                // reused by setting istep back to 0.
                rt.position = new Vector2(10000, rt.position.y);
                istep = 100;
            }  
        }
       
    }



    void Update()
    {

        

        // Each state sets the next istep within the same frame, so the later checks below can run
        // in that frame too.
        if (istep == 0)
        {
            fdelMax = UnityEngine.Random.Range(0, 0.8f);
            fdel = 0;
            istep = 10;
            fFiniAd = 0;
        }

        if (istep == 10)
        {
            fdel += Time.deltaTime;

            if(fdel> fdelMax)
            {
                fdel = 0;
                istep = 1;
            }


        }


            if (istep==1)
        {



            int iRand = UnityEngine.Random.Range(0,6);



            // The child text and this object's Image both take the Clfore tint.
            transform.Find("coins_num_sub").GetComponent<Text>().color = Clfore;
            GetComponent<Image>().color = Clfore;




            // Each kind picks its own target, but all of them cache text_num and rt the same way;
            // ScoreFly reads rtTarget and rt, so a kind outside 0 to 6 leaves them unset.
            if (iKind == 6)
            {
                gbTarget = TouchManager.coin_num;
                text_num = transform.Find("coins_num_sub").gameObject;
                rtTarget = gbTarget.GetComponent<RectTransform>();
                rt = GetComponent<RectTransform>();
            }

            if (iKind == 0)
            {
                gbTarget = desc_gb;
                text_num = transform.Find("coins_num_sub").gameObject;
                rtTarget = gbTarget.GetComponent<RectTransform>();
                rt = GetComponent<RectTransform>();
            }

            if (iKind == 1)
            {
                gbTarget = Main.gbtool_huo;
                text_num = transform.Find("coins_num_sub").gameObject;
                rtTarget = gbTarget.GetComponent<RectTransform>();
                rt = GetComponent<RectTransform>();
            }

            if (iKind == 3)
            {
                gbTarget = Main.gbtool_bing;
                text_num = transform.Find("coins_num_sub").gameObject;
                rtTarget = gbTarget.GetComponent<RectTransform>();
                rt = GetComponent<RectTransform>();
            }
            if (iKind == 2)
            {
                gbTarget = Main.gbtool_zhuagou;
                text_num = transform.Find("coins_num_sub").gameObject;
                rtTarget = gbTarget.GetComponent<RectTransform>();
                rt = GetComponent<RectTransform>();
            }

            if (iKind == 5)
            {
                gbTarget = TouchManager.num_sd_icon;
                text_num = transform.Find("coins_num_sub").gameObject;
                rtTarget = gbTarget.GetComponent<RectTransform>();
                rt = GetComponent<RectTransform>();
            }

            if (iKind == 4)
            {
                gbTarget = Main.gbtool_zhuanhuan;
                text_num = transform.Find("coins_num_sub").gameObject;
                rtTarget = gbTarget.GetComponent<RectTransform>();
                rt = GetComponent<RectTransform>();
            }

            m_AudioSource.clip = ((AudioClip)Resources.Load("audio/show_box_0", typeof(AudioClip)));
            m_AudioSource.Play();


            // The spawn point is taken in screen coordinates and written to rt.position directly.
            Vector2 v2 = Camera.main.WorldToScreenPoint(vFrom);
            text_num.GetComponent<Text>().text = "+" + fValue.ToString();
            rt.position = v2 + offset;
            // SendMessage reaches only components on this label's own GameObject.
            SendMessage("StartEffect");
            istep = 20;
        }
        if (istep == 20)
        {

            fCount += Time.deltaTime;

            // After a 1.3 s hold, the flight starts with full scale and a new random scale floor.
            if (fCount > 1.3f)
            {
                fCount = 0;
                fScl = 1;
                istep = 2;
                m_AudioSource.clip = ((AudioClip)Resources.Load("audio/shop_refresh_1", typeof(AudioClip)));
                m_AudioSource.Play();

                fscaMini = UnityEngine.Random.Range(0.1f, 0.3f);

            }
        }



        if (istep == 2)
        {

            fCount += Time.deltaTime;

            // ScoreFly runs once the accumulated time exceeds 0.01 s, while its move uses only the
            // current frame's deltaTime; below about 100 fps that means every frame.
            if (fCount > 0.01f)
            {
                fCount = 0;
                ScoreFly();
            }
        }



    }




 
}
