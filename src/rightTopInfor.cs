/*
 * Drives the top-right info panel for the selected unit group. Other code writes a group id into
 * the static iSelGroupIdTemp; Update takes it once, stores it as the current selection and
 * rebuilds the panel with updateInfor, then refreshes only the headcount every half second through
 * updateInfor_realTime. updateInfor shows the group's 3D model under the model camera and then
 * either collapses the panel or expands it into three stat bars, depending on m_bOpen, which
 * changeLen toggles. Nothing updates while the game is paused or after the fight has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class rightTopInfor: MonoBehaviour
{
    /// <summary>
    /// Only slots 0 to 4 are filled in Start; the rows are looked up once and reused by every
    /// redraw.
    /// </summary>
    Transform[] szTs = new Transform[10];
    public static GameObject rightTop;
    bool  m_bOpen;
    RectTransform scrt_center;
    RectTransform scrt_bottom;

    /// <summary>
    /// -1 means no pending request; any other value is picked up and reset to -1 on the next
    /// Update.
    /// </summary>
    public static  int iSelGroupIdTemp;
    /// <summary>
    /// -1 means nothing is selected, which also blocks changeLen and the timed refresh; 10001
    /// selects the catapult, other ids index op_soldier.sGroupState.
    /// </summary>
    public static int m_iNowSelGroupId;

    GameObject rt_sd_name;
    GameObject rt_sd_num;

    public static GameObject ModelIcon;
    /// <summary>
    /// The model currently on show, remembered so it can be moved away when another selection
    /// replaces it.
    /// </summary>
    GameObject gbModelOld;

    GameObject tip_ft;
    /// <summary>
    /// Seconds since the last headcount refresh.
    /// </summary>
    float fCountRe;
    // Use this for initialization
    void Start()
    {
        // Both lookups happen before SetActive(false), because GameObject.Find does not return
        // inactive objects.
        ModelIcon = GameObject.Find("ModelCamera");
        rightTop = GameObject.Find("rightTopInfor");
        
        rightTop.SetActive(false);
        scrt_center = rightTop.transform.Find("infor_back_center").GetComponent<RectTransform>();
        scrt_bottom = rightTop.transform.Find("infor_back_bottom").GetComponent<RectTransform>();
        // The panel starts collapsed, with the centre strip parked far above its open position.
        scrt_center.anchoredPosition = new Vector3(928, 1000, 0);
        m_bOpen = false;


       GameObject top_right = rightTop.transform.Find("infor_top_right").gameObject;
       for (int i = 0; i < 5; i++)
       {
           szTs[i] = top_right.transform.Find("sd_value_"+i);
       }


       iSelGroupIdTemp = -1;
       m_iNowSelGroupId = -1;
       rt_sd_name = top_right.transform.Find("rt_sd_name").gameObject;
       rt_sd_num = top_right.transform.Find("rt_sd_num").gameObject;

       tip_ft = top_right.transform.Find("tip_ft").gameObject;
    }
     //展开微调按钮被按下
     public void changeLen()
     {
         // Ignored while nothing is selected, so the panel cannot expand without stats to show.
         if (m_iNowSelGroupId != -1)
         {
             m_bOpen = !m_bOpen;
             updateInfor(m_iNowSelGroupId);

          }
     }

    // Update is called once per frame
    void Update()
    {
        if (MainData.bGamePause)
        {
            return;
        }

        if (InitFightMap.bFinishFight)
        {
            return;
        }


        // A pending selection is applied once and then cleared, so the full rebuild does not
        // repeat every frame.
        if (iSelGroupIdTemp != -1)
        {
                m_iNowSelGroupId = iSelGroupIdTemp;
                updateInfor(m_iNowSelGroupId);
                iSelGroupIdTemp = -1;
        }


        //定时刷新士兵数
        if (m_iNowSelGroupId != -1)
        {
            fCountRe += Time.deltaTime;
            // Refreshing at 0.5 s means about every 30 frames at 60 fps instead of every frame.
            if (fCountRe > 0.5f)
            {
                fCountRe = 0;
                updateInfor_realTime(m_iNowSelGroupId);
            }
        }
    }


    void updateInfor_realTime(int iIndexGroup)
    {
        // The catapult id 10001 and any id from 500 up are skipped, so their count stays as
        // updateInfor wrote it.
        if (iIndexGroup < 500)
        {

            // A group with nobody alive shows a red label instead of a count; otherwise the text
            // is alive over total, e.g. 7 of 20 gives "7/20".
            if (op_soldier.sGroupState[iIndexGroup].iAliveCount == 0)
            {
                rt_sd_num.GetComponent<Text>().color = Color.red;
                rt_sd_num.GetComponent<Text>().text = "团灭";
            }
            else
            {
                rt_sd_num.GetComponent<Text>().color = Color.white;
                rt_sd_num.GetComponent<Text>().text = op_soldier.sGroupState[iIndexGroup].iAliveCount + "/" + op_soldier.sGroupState[iIndexGroup].isdCount;
            }
        }

    }
    void updateInfor(int iIndexGroup)
    {
        GameObject gSelModel;
        int iSDKind=0;
        Vector3 vModelPos; 
        // The catapult uses the fixed kind index 5, its own model and a count of 1 over
        // MainData.m_inumTsj.
        if (iIndexGroup == 10001)//投石机
        {
            vModelPos = new Vector3(-0.45f, 0.42f, 8.69f);
            gSelModel = ModelIcon.transform.Find("toushiji_iconModel").gameObject;

            iSDKind = 5;
            rt_sd_name.GetComponent<Text>().text = "投石机";
            rt_sd_num.GetComponent<Text>().color = Color.white;
            rt_sd_num.GetComponent<Text>().text = "1/" + MainData.m_inumTsj;

            tip_ft.GetComponent<Text>().text = MainData.m_sdKindValue[iSDKind].sTip;
        }
        else
        {
            vModelPos = new Vector3(-0.13f, -0.83f, 2.58f);

            // The group's name is matched against the tags of kinds 0 to 4; if none matches,
            // iSDKind stays 0 and kind 0's model and texts are shown.
            for (int i = 0; i < 5; i++)
            {
                if (MainData.m_sdKindValue[i].sTagName == op_soldier.sGroupState[iIndexGroup].sGroupName)
                {
                    iSDKind = i;
                    break;
                }
            }
            // A child named after the tag plus "_iconModel" must exist under the model camera,
            // since Transform.Find returns null otherwise and reading gameObject then throws.
            gSelModel = ModelIcon.transform.Find(MainData.m_sdKindValue[iSDKind].sTagName + "_iconModel").gameObject;
            rt_sd_name.GetComponent<Text>().text = MainData.m_sdKindValue[iSDKind].sKindName;
            tip_ft.GetComponent<Text>().text = MainData.m_sdKindValue[iSDKind].sTip;
        }

        // The previous model is moved 100 units down and the new one placed at vModelPos, so only one
        // model sits in the display spot.
        if (gSelModel)
        {
            Vector3 vHidePos = new Vector3(-0.13f, -100, 2.58f);
            if (gbModelOld)
            {
                gbModelOld.transform.localPosition = vHidePos;
            }

            gbModelOld = gSelModel;
            gSelModel.transform.localPosition = vModelPos;
        }



        // Collapsed: stat rows parked at y 10000, the centre strip at y 1000 and the bottom cap
        // back at its resting y.
        if (!m_bOpen)
        {
            Sprite sp = Resources.Load("image/fightscenes/zoon_icon_back_bottom_down", typeof(Sprite)) as Sprite;
            rightTop.transform.Find("infor_back_bottom").GetComponent<Image>().sprite = sp;

            scrt_center.anchoredPosition = new Vector3(928, 1000, 0);
            scrt_bottom.anchoredPosition = new Vector3(928, 93.46f, 0);


            for (int i = 0; i < 5; i++)
            {
                szTs[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(861, 10000, 0);
            }
        }
        else
        {
            Sprite sp = Resources.Load("image/fightscenes/zoon_icon_back_bottom_up", typeof(Sprite)) as Sprite;
            rightTop.transform.Find("infor_back_bottom").GetComponent<Image>().sprite = sp;

            // fTop is the value of a full bar: fill is value over 50, so 25 fills half, and
            // anything above 50 shows full because Image.fillAmount is clamped to 0..1.
            float fTop = 50;

            float fy = 69;
            float fvDistance = 45;
            float fFrontBack = 17;
            int iCountHang=0;
            float fNum = MainData.m_sdKindValue[iSDKind].fMeleeAttack;
            float fxs = 859;

            szTs[0].Find("pro_name").gameObject.GetComponent<Text>().text = "近战威力";
            szTs[0].Find("pro_value").GetComponent<Text>().text = "" +fNum;
            szTs[0].Find("Image_center_pro").GetComponent<Image>().fillAmount = fNum / fTop;

            szTs[0].GetComponent<RectTransform>().anchoredPosition = new Vector3(fxs, fy, 0);

             iCountHang++;
             // Each row sits 62 below the previous one (45 + 17), giving rows at y 69, 7 and -55.
             fy = fy - (fvDistance + fFrontBack);
             fNum = MainData.m_sdKindValue[iSDKind].fMoveSpeed;
             szTs[1].Find("pro_name").gameObject.GetComponent<Text>().text = "移动速度";
             szTs[1].Find("pro_value").GetComponent<Text>().text = "" + fNum;
             szTs[1].Find("Image_center_pro").GetComponent<Image>().fillAmount = fNum / fTop;

             szTs[1].GetComponent<RectTransform>().anchoredPosition = new Vector3(fxs, fy, 0);

             iCountHang++;
             fy = fy - (fvDistance + fFrontBack);
             fNum = MainData.m_sdKindValue[iSDKind].fHPCountMax;
             szTs[2].Find("pro_name").gameObject.GetComponent<Text>().text = "生命值";
             szTs[2].Find("pro_value").GetComponent<Text>().text = "" + fNum;
             szTs[2].Find("Image_center_pro").GetComponent<Image>().fillAmount = fNum / fTop;
             szTs[2].GetComponent<RectTransform>().anchoredPosition = new Vector3(fxs, fy, 0);

            iCountHang++;

            float fhang_width = 70;
            float fBottomRestY = 93.5f;

            // Three rows of 70 give 210: the centre strip becomes 210 tall with its middle at 121
            // - 105 = 16, and the bottom cap moves to 93.5 - 210 = -116.5, just under it.
            float fAllHeight = iCountHang * fhang_width;

            scrt_center.GetComponent<RectTransform>().sizeDelta = new Vector2(252.5f, fAllHeight);
            scrt_bottom.anchoredPosition = new Vector3(928, fBottomRestY - fAllHeight, 0);
            scrt_center.anchoredPosition = new Vector3(928, 121 - fAllHeight / 2, 0);
        }
        

    }





}
