/*
 * Flies a combat label from a world point toward the renshu label and, on arrival, removes one
 * soldier from the side that label belongs to before destroying itself. Update step 0 sets the
 * text and start position, adds fValue to MainData.iCubeManMax and moves to step 2. Step 2 calls
 * ScoreFly about once per frame. The side is chosen by the label's name: "renshu_enm" lowers the
 * enemy total, and any other name lowers the player total and the soldier kind tagged sKillKind.
 * Each total drives a health-bar fill.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
public class flyText_fight : MonoBehaviour {
    public bool bStartFly = false;
    private GameObject num_text;
    public Vector2 offset;
    public Vector3 vFrom;
    /// <summary>
    /// Must be assigned before flying; its text must parse as an integer.
    /// </summary>
    public GameObject renshu;
    float fCount = 0;
    public int istep = -1;
    public float fValue;
    public string fFlyStr = "";
    /// <summary>
    /// Matched against sTagName to pick which soldier kind loses one.
    /// </summary>
    public string sKillKind = "";
    private GameObject num_p_wz;
    private GameObject num_p_by_wz;
    int iKindAdd = 0;
    Sequence mScoreSequence;
    // Use this for initialization
    private void Start()
    {
        num_text = transform.Find("sp_text").gameObject;
    }
    private void Awake()
    {
        mScoreSequence = DOTween.Sequence();
        mScoreSequence.SetAutoKill(false);
    }
    private void OnDestroy()
    {
        mScoreSequence.Kill();
    }
    public void ScoreFly()
    {
        // Both transforms are looked up on every call.
        RectTransform rt_people = renshu.GetComponent<RectTransform>();
        RectTransform rt = this.GetComponent<RectTransform>();
        if (  iKindAdd == 2)
        {

            // Target 350 px right of the counter at 200 px/s, removed within 380 px.
            Vector2 dir = new Vector2(rt_people.position.x - rt.position.x + 350, rt_people.position.y - rt.position.y);
            float fDis = dir.magnitude;
            Vector2 oldpos = new Vector2(rt.position.x, rt.position.y);
            rt.position = oldpos + dir.normalized * 200 * Time.deltaTime;
            if (fDis < 380)
            {
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(transform.GetChild(i).gameObject);
                }
                DestroyImmediate(this.gameObject);
            }
        }
        else if (iKindAdd == 1 || iKindAdd == 0)
        {
            // 600 px/s with a 30 px arrival threshold; at 60 fps a step is about 10 px.
            Vector2 dir = new Vector2(rt_people.position.x - rt.position.x - 30, rt_people.position.y - rt.position.y);
            float fDis = dir.magnitude;
            Vector2 oldpos = new Vector2(rt.position.x, rt.position.y);
            rt.position = oldpos + dir.normalized * 600 * Time.deltaTime;
            if (fDis < 30)
            {
                bStartFly = false;
                bagrongliang.bUpdateBag = true;
                istep = 0;
                // int.Parse throws if the label is not a plain integer.
                int num_old = int.Parse(renshu.GetComponent<Text>().text);
                int num_new = num_old -1;
                // Tweens the label from the old count down by one over 1 s; Math.Floor keeps the
                // shown value whole. The tween is appended to the persistent sequence.
                TweenerCore<float, float, FloatOptions> nv_numtween = DOTween.To(value =>
                {
                    var text = Math.Floor(value); //向下取整，参数为浮动值
                    renshu.GetComponent<Text>().text = text.ToString();
                }, num_old, num_new, 1f);

                mScoreSequence.Append(nv_numtween);

                if (renshu.name == "renshu_enm")
                {
                    MainData.m_iMaxenmSd --;
                    // The float cast avoids integer division. Example: 30 of 40 remaining gives a
                    // fill of 0.75.
                    float percent = (float)MainData.m_iMaxenmSd / MainData.m_iMaxenmSdOld;
                    InitFightMap.enmHpCenter.GetComponent<UnityEngine.UI.Image>().fillAmount = percent;
                    renshu.GetComponent<Text>().text = MainData.m_iMaxenmSd.ToString();
                }
                else
                {
                    // Of the first six kinds, only the first with a matching tag loses one,
                    // clamped at zero.
                    for (int i = 0; i < 6; i++)
                    {
                        if (MainData.m_sSoldierKind[i].sTagName == sKillKind)
                        {
                            MainData.m_sSoldierKind[i].iCount--;
                            if (MainData.m_sSoldierKind[i].iCount < 0)
                                MainData.m_sSoldierKind[i].iCount = 0;
                            break;
                        }
                    }
                    // Same fill calculation as the enemy side, using the player totals.
                    MainData.m_iMaxSd --;
                    float percent = (float)MainData.m_iMaxSd / MainData.m_iMaxSdOld;
                    InitFightMap.HpCenter.GetComponent<UnityEngine.UI.Image>().fillAmount = percent;
                    renshu.GetComponent<Text>().text = MainData.m_iMaxSd.ToString();
                }
                // Unity's object test is false for a destroyed GameObject.
                if(renshu)
                    renshu.SendMessage("StartEffectColor", 1);

                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(transform.GetChild(i).gameObject);
                }
                DestroyImmediate(this.gameObject);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (istep == 0)
        {
            Text textnum = num_text.GetComponent<UnityEngine.UI.Text>();
            textnum.fontSize = 30;
            iKindAdd = 0;
            RectTransform rt = this.GetComponent<RectTransform>();
            offset = new Vector2(59, -9);
            Vector2 screenPos = Camera.main.WorldToScreenPoint(vFrom);
            textnum.text = fValue.ToString();
            rt.position = screenPos + offset;
            // The cast to int truncates toward zero, so 2.7 adds 2.
            MainData.iCubeManMax +=(int) fValue;
            istep = 2;
        }
        if (istep == 2)
        {
            fCount += Time.deltaTime;
            if (fCount > 0.01f)
            {
                fCount = 0;
                ScoreFly();
            }
        }
    }
}
