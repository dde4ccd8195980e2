/*
 * Shows a number or message at the screen position of a world point, flies it each frame toward
 * the TouchManager.renshu label and applies game-state changes on arrival. Update is a state
 * machine on istep: steps 0, 1, 3 and 4 each run for one frame to set the text, size, colour,
 * start position and movement kind (iKindAdd), then hand over to step 2. Step 1 first waits in
 * step 20. Step 2 calls ScoreFly, which moves the label and, for kinds 0 and 1, updates MainData
 * counts and labels on arrival before switching to kind 5, which removes the object after a delay.
 * Callers set vFrom, fValue and istep from outside.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
public class FlyText : MonoBehaviour {
    /// <summary>
    /// Only ever cleared in this class; the flight itself is driven by istep.
    /// </summary>
    public bool bStartFly = false;
    private GameObject num_text;
    public Vector2 offset;
    public Vector3 vFrom;
    /// <summary>
    /// Accumulates deltaTime for both the step-20 pause and the step-2 throttle, and is reset to 0
    /// whenever either threshold is passed.
    /// </summary>
    float fCount = 0;
    /// <summary>
    /// -1 idle; 0, 1, 3 and 4 are one-frame setup steps; 20 is a 0.3 s pause; 2 is flying.
    /// </summary>
    public int istep = -1;
    /// <summary>
    /// Shown as the label text; kind 0 adds it to iCubeManMax and iWzpSd on arrival, so negative
    /// values subtract.
    /// </summary>
    public int fValue;
    public string fFlyStr = "";
    /// <summary>
    /// Time counted after arrival, in kind 5, before the object destroys itself.
    /// </summary>
    float fCountdes = 0;
    /// <summary>
    /// 0 adds fValue on arrival, 1 adds one, 2 flies and vanishes, 5 has arrived and waits for
    /// removal.
    /// </summary>
    int iKindAdd = 0;
    GameObject CubeManGroup;
    Sequence mScoreSequence;
    RectTransform scrt;
    AudioSource m_AudioSource;
    RectTransform rt;
    // Use this for initialization
    private void Start()
    {
        // Start runs after Awake, so the sequence already exists here; TouchManager.renshu must be
        // assigned before this object starts.
        num_text = transform.Find("sp_text").gameObject;
        scrt = TouchManager.renshu.GetComponent<RectTransform>();
        rt = this.GetComponent<RectTransform>();
        m_AudioSource = this.gameObject.GetComponent<AudioSource>();
    }
    private void Awake()
    {
        // Auto-kill is off so the sequence survives completion, and OnDestroy kills it explicitly.
        mScoreSequence = DOTween.Sequence();
        mScoreSequence.SetAutoKill(false);
    }
    private void OnDestroy()
    {
        mScoreSequence.Kill();
    }
    public void ScoreFly()
    {
        // Adds only the deltaTime of frames on which ScoreFly is called, so removal comes after
        // roughly one second of such frames.
        if(iKindAdd == 5)
        {
            fCountdes += Time.deltaTime;
            if(fCountdes>1)
            {
                fCountdes = 0;
                // Children are destroyed from the last index down, so each removal does not shift
                // the indices still to be visited.
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(transform.GetChild(i).gameObject);
                }
                DestroyImmediate(this.transform.gameObject);
            }
        }
        if (iKindAdd == 2)
        {

            // The target is 350 px right of the counter label, the speed is 200 px/s, and the
            // label vanishes within 80 px.
            Vector2 dir = new Vector2(scrt.position.x - rt.position.x + 350, scrt.position.y - rt.position.y);
            float fDis = dir.magnitude;
            Vector2 oldpos = new Vector2(rt.position.x, rt.position.y);
            // At 60 fps deltaTime is about 0.0167, giving a step of about 3.3 px per call.
            rt.position = oldpos + dir.normalized * 200 * Time.deltaTime;
            if (fDis < 80)
            {
                TouchManager.num_sd_icon.SendMessage("StartEffect");
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(transform.GetChild(i).gameObject);
                }
                DestroyImmediate(this.transform.gameObject);
            }
        }
        else if (iKindAdd == 1 || iKindAdd == 0)
        {
            // The target is 30 px left of the counter, at 1200 px/s; at 60 fps a step is about 20
            // px, which matches the 20 px arrival threshold.
            Vector2 dir = new Vector2(scrt.position.x - rt.position.x - 30, scrt.position.y - rt.position.y);
            float fDis = dir.magnitude;
            Vector2 oldpos = new Vector2(rt.position.x, rt.position.y);
            rt.position = oldpos + dir.normalized * 1200 * Time.deltaTime;
            if (fDis < 20)
            {
                bStartFly = false;
                bagrongliang.bUpdateBag = true;
                // The label must be an integer once the suffix character is removed, otherwise
                // int.Parse throws.
                string num_old = TouchManager.renshu.GetComponent<Text>().text.Replace("人", "");
                int iTemp = int.Parse(num_old);
                if (iKindAdd == 0)
                    MainData.iCubeManMax += fValue;
                else
                    MainData.iCubeManMax++;
                // When the level cap is exceeded, the count is clamped and the full-level effect
                // plays, and iWzpSd is left unchanged.
                if (MainData.iCubeManMax > MainData.iLevelMax)
                {
                    MainData.iCubeManMax = MainData.iLevelMax;
                    Main.full_level.SetActive(true);
                    Main.full_level.SendMessage("StartEffect");

                }
                else
                {
                    // A shortfall moves onto soldiers. Example: iWzpSd 3 and fValue -5 give -2, so
                    // fValue becomes -2 and iWzpSd 0; the first of kinds 0–4 with a positive
                    // count, say 4, drops to 2, and iYzpSd drops by 2. Only that one kind is
                    // charged.
                    MainData.iWzpSd += fValue;
                    if (MainData.iWzpSd < 0)
                    {
                        fValue = MainData.iWzpSd;
                        MainData.iWzpSd = 0;
                        for (int i = 0; i < 5; i++)
                        {
                            if(MainData.m_sSoldierKind[i].iCount>0)
                            {
                                MainData.m_sSoldierKind[i].iCount += fValue;
                                MainData.iYzpSd += fValue;
                                if (TouchManager.yzp_num)
                                {
                                    TouchManager.yzp_num.GetComponent<Text>().text = MainData.iYzpSd.ToString();
                                }
                                if (TouchManager.num_wzp_ask)
                                    TouchManager.num_wzp_ask.GetComponent<Text>().text = MainData.iYzpSd.ToString();
                                break;
                            }
                        }
                    }
                    // Both labels show the same text.
                    TouchManager.num_p_wz.GetComponent<Text>().text = MainData.iWzpSd.ToString();
                    TouchManager.num_p_by_wz.GetComponent<Text>().text = TouchManager.num_p_wz.GetComponent<Text>().text;
                }

                TouchManager.renshu.SendMessage("StartEffect");


                // Moves the defeat panel into view and pauses the game.
                if (MainData.iCubeManMax <= 0)
                {
                    TouchManager.Defeat.GetComponent<RectTransform>().anchoredPosition = new Vector3(-5, -4, 0);
                    MainData.bGamePause = true;
                }

                // The new count is stored in the first global JSON entry.
                jsonGlb.jsonTemp.sGlbData[0].numMan = MainData.iCubeManMax;
                num_text.GetComponent<Text>().text = "";
                // Later ScoreFly calls run the kind-5 removal countdown instead of moving.
                iKindAdd = 5;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (istep == 0)
        {
            // Red text without a sign; the count changes only when the label arrives, in ScoreFly.
            Text textnum = num_text.GetComponent<UnityEngine.UI.Text>();
            textnum.fontSize = 60;
            iKindAdd = 0;
            RectTransform rt = this.GetComponent<RectTransform>();
            offset = new Vector2(59, -9);
            // The Vector3 screen point converts implicitly to Vector2, dropping z.
            Vector2 screenPos = Camera.main.WorldToScreenPoint(vFrom);
            textnum.text = fValue.ToString();
            rt.position = screenPos + offset;
            textnum.color = Color.red;
            // Runs -fValue times, so only for negative fValue, and each pass writes the same
            // current iWzpSd to both labels.
            for (int i = -fValue, j = 0; j < i; j++)
            {
                TouchManager.num_p_wz.GetComponent<Text>().text = (MainData.iWzpSd   ).ToString();
                TouchManager.num_p_by_wz.GetComponent<Text>().text = TouchManager.num_p_wz.GetComponent<Text>().text;
            }
            istep = 2;
        }
        // White text with a plus sign; step 20 then holds the label in place for 0.3 s before it
        // flies.
        if (istep == 1)
        {
            Text textnum = num_text.GetComponent<UnityEngine.UI.Text>();
            textnum.fontSize = 70;
            iKindAdd = 1;
            RectTransform rt = this.GetComponent<RectTransform>();
            offset = new Vector2(59, -9);
            Vector2 screenPos = Camera.main.WorldToScreenPoint(vFrom);
            textnum.text = "+"+ fValue.ToString();
            rt.position = screenPos + offset;
            textnum.color = Color.white;
            istep = 20;
        }
        // Loads the full_house sprite from Resources and uses kind 2, which only flies and
        // vanishes.
        if (istep == 3)
        {
            Text textnum = num_text.GetComponent<UnityEngine.UI.Text>();
            textnum.fontSize = 55;
            iKindAdd = 2;
            RectTransform rt = this.GetComponent<RectTransform>();
            offset = new Vector2(59, 20);
            Vector2 screenPos = Camera.main.WorldToScreenPoint(vFrom);
            textnum.text = "兵营满了.";
            rt.position = screenPos + offset;
            Sprite img1 = (Sprite)Resources.Load("image/full_house", typeof(Sprite));
            this.GetComponent<Image>().sprite = img1;
            istep = 2;
        }
        // Places the label at vFrom plus (700, 1100) directly in screen units, and shrinks it to
        // 45 by 45 with the text shifted inside.
        if (istep == 4)
        {
            Text textnum = num_text.GetComponent<UnityEngine.UI.Text>();
            RectTransform rt = this.GetComponent<RectTransform>();
            Vector2 screenPos = Camera.main.WorldToScreenPoint(vFrom);
            textnum.text = fValue.ToString();
            rt.position = vFrom + new Vector3(700, 1100, 0);
            rt.sizeDelta = new Vector2(45, 45);
            textnum.fontSize = 60;
            num_text.GetComponent<RectTransform>().localPosition = new Vector3(153.6f, -36.9f, 0);
            iKindAdd = 2;
            istep = 2;
        }
        // Pause before flying, used only after step 1.
        if(istep == 20)
        {
            fCount += Time.deltaTime;
            if (fCount > 0.3f)
            {
                fCount = 0;
                istep = 2;   
            }
        }
        // ScoreFly runs once more than 0.01 s has built up, which is nearly every frame at normal
        // rates; movement still uses only the current frame's deltaTime.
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
