/*
 * Drives the reinforcement picker through the static step value iShowOkStep. Step 9 draws up to
 * three distinct group ids from the reserve and fills the yb_ slots. Steps 0 and 1 slide the panel
 * in, step 2 counts down once per second, and step 5 slides it out. The static iSel makes sure the
 * timeout and the yuanbing_sel_bt button together summon only once per showing. A summon sets
 * callTransVel's count, tag and iStep and removes the id from the reserve.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class yuanbing_sel : MonoBehaviour
{
    private RectTransform rt;
    public float fMoveSpeed = 1200.0f;
    /// <summary>
    /// Seconds left on the countdown; it is reloaded from MainData.iYJCountDown in Start and again
    /// after each slide-out.
    /// </summary>
    private int iCountScend = 10;
    private float fScend = 0.0f;
    /// <summary>
    /// This class never sets 9 or 7 itself; an empty reserve sends step 9 to 110, which no branch
    /// handles.
    /// </summary>
    public static int iShowOkStep = -1;
    public static int iSel = -1;
    private GameObject Text_sj_cd_num;
    public static AudioSource m_AudioSource;
    GameObject yuanjunBack;
    int iShowCount;
    int[] iShowId = new int[10];
    void Start()
    {
        fMoveSpeed = 1200.0f;
        rt = GetComponent<RectTransform>();
        rt.localPosition = new Vector2(0f, -60f);
        iCountScend = MainData.iYJCountDown;
        Text_sj_cd_num = GameObject.Find("Text_sj_cd_num");
        yuanjunBack = GameObject.Find("yuanjunBack");
        Text_sj_cd_num.GetComponent<Text>().text = MainData.iYJCountDown.ToString();
        m_AudioSource = gameObject.GetComponent<AudioSource>();
    }
    void Update()
    {
        if (iShowOkStep == 9)
        {
            // Works on a copy, so drawing ids here does not remove them from the reserve.
            List<int> tpInfor = new List<int>();
            for (int i = 0; i < MainData.m_iListGroup_sd.Count; i++)
                tpInfor.Add(MainData.m_iListGroup_sd[i]);
            iShowCount = 0;
            // Three draws without replacement: each id is removed from the copy once taken, so the
            // three shown groups are distinct.
            if (tpInfor.Count >= 3)
            {
                for (int i = 0; i < 3; i++)
                {
                    iShowId[iShowCount] = tpInfor[Random.Range(0, tpInfor.Count)];
                    tpInfor.Remove(iShowId[i]);
                    iShowCount++;
                }
            }
            else if (tpInfor.Count == 1)
            {
                // i-- cancels the loop's i++, so i stays 0 and the loop runs until the copy is
                // empty; with one id that is a single draw.
                for (int i = 0; i < tpInfor.Count; i++)
                {
                    iShowId[iShowCount] = tpInfor[Random.Range(0, tpInfor.Count)];
                    tpInfor.Remove(iShowId[iShowCount]);
                    i--;
                    iShowCount++;
                }
            }
            else
            {
                // Same drain loop: with 2 ids both are shown in random order, and with 0 nothing
                // is drawn and iShowCount stays 0.
                for (int i = 0; i < tpInfor.Count; i++)
                {
                    iShowId[iShowCount] = tpInfor[Random.Range(0, tpInfor.Count)];
                    tpInfor.Remove(iShowId[iShowCount]);
                    i--;
                    iShowCount++;
                }
            }
            if (iShowCount > 0)
            {
                // Parks all three slots far below view first, so slots without a group stay
                // hidden.
                for (int i = 0; i < 3; i++)
                {
                    Vector2 a = yuanjunBack.transform.Find("yb_" + i.ToString()).transform.GetComponent<RectTransform>().localPosition;
                    yuanjunBack.transform.Find("yb_" + i.ToString()).transform.GetComponent<RectTransform>().localPosition = new Vector2(a.x, -10000f);
                }

                for (int i = 0; i < iShowCount; i++)
                {
                    GameObject obj_tp = yuanjunBack.transform.Find("yb_" + i.ToString()).gameObject;
                    Vector2 a = obj_tp.transform.GetComponent<RectTransform>().localPosition;
                    obj_tp.transform.GetComponent<RectTransform>().localPosition = new Vector2(a.x, -1.7f);
                    Sprite cc = Resources.Load("image/fightscenes/yb_icon_" + GroupIndexSel.m_sGroupIndexInfor[iShowId[i]].sTagName, typeof(Sprite)) as Sprite;
                    obj_tp.GetComponent<Image>().sprite = cc;
                    obj_tp.transform.Find("yb_num").GetComponent<Text>().text = GroupIndexSel.m_sGroupIndexInfor[iShowId[i]].iCount.ToString();
                    // The id is kept in the slot's index_id text so its button can tell which
                    // group it stands for.
                    obj_tp.transform.Find("index_id").GetComponent<Text>().text = iShowId[i].ToString();
                }
                iShowOkStep = 0;
            }
            else
                iShowOkStep = 110;
        }
        if(iShowOkStep == 0)
        {
            Vector2 direction = new Vector2(1f, 0f);
            Vector2 tpStep = new Vector2(rt.localPosition.x, rt.localPosition.y);
            rt.localPosition = tpStep + (direction.normalized * fMoveSpeed * Time.deltaTime);
            if (rt.localPosition.x > 580.0f)
            {
                iShowOkStep = 1;
                // Overshooting past 580 and then returning faster gives a bounce before the panel
                // settles.
                fMoveSpeed = 1500.0f;
            }
        }
        if(iShowOkStep == 1)
        {
            Vector2 direction = new Vector2(-1f, 0f);
            Vector2 tpStep = new Vector2(rt.localPosition.x, rt.localPosition.y);
            rt.localPosition = tpStep + (direction.normalized * fMoveSpeed * Time.deltaTime);
            if (rt.localPosition.x < 500.0f)
            {
                iShowOkStep = 2;
                // Snaps to 540 so the resting spot does not depend on how far the last frame
                // overshot.
                rt.localPosition = new Vector2(540f,rt.localPosition.y);
                m_AudioSource.clip = (AudioClip)Resources.Load("audio/yuanjun_ding_0", typeof(AudioClip));
                m_AudioSource.Play();
            }
        }
        if(iShowOkStep == 2)
        {
            fScend += Time.deltaTime;
            // Counts whole seconds: with iYJCountDown 10, the choice is forced about 10 seconds
            // after the panel settles.
            if (fScend > 1.0f)
            {
                fScend = 0.0f;
                iCountScend--;
                if (iCountScend == 0)
                {
                    // A button choice has already set iSel, so the timeout only summons when no
                    // choice was made.
                    if (iSel == -1)
                    {
                        iSel = 1;
                        m_AudioSource.clip = (AudioClip)Resources.Load("audio/kill_3", typeof(AudioClip));
                        m_AudioSource.Play();
                        // Integer Random.Range excludes its upper bound, so this picks among the
                        // iShowCount shown ids, which step 9 guarantees is at least 1.
                        int iGroupId = iShowId[Random.Range(0, iShowCount)];
                        callTransVel.m_CreatCount = GroupIndexSel.m_sGroupIndexInfor[iGroupId].iCount;
                        callTransVel.m_sNowTag = GroupIndexSel.m_sGroupIndexInfor[iGroupId].sTagName;
                        MainData.m_iListGroup_sd.Remove(iGroupId);
                        callTransVel.iStep = 0;
                    }
                    iShowOkStep = 5;
                }
                Text_sj_cd_num.GetComponent<Text>().text = iCountScend.ToString();
            }
        }
        if(iShowOkStep == 5)
        {
            fMoveSpeed = 2000f;
            Vector2 direction = new Vector2(-1f, 0f);
            Vector2 tpStep = new Vector2(rt.localPosition.x, rt.localPosition.y);
            rt.localPosition = tpStep + (direction.normalized * fMoveSpeed * Time.deltaTime);
            if (rt.localPosition.x < 0.0f)
            {
                iSel = -1;
                iShowOkStep = 6;
                Text_sj_cd_num.GetComponent<Text>().text = MainData.iYJCountDown.ToString();
                iCountScend = MainData.iYJCountDown;
            }
        }
        if (iShowOkStep == 7)
        {
            iShowOkStep = 8;
            rt.localPosition = new Vector2(0f, -60f);
        }        
    }
}
