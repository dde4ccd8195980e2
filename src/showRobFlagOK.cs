/*
 * Shows a capture-flag result panel as a state machine driven by the integer step field. Update
 * runs at most one step's work per state each frame. show() restarts the sequence. It rolls a
 * random percentage into MainData.fCaptureflag, pops the panel in with a grow, shrink and settle
 * bounce, holds it, then shrinks it while flying it toward the m_1 object. On arrival it hides the
 * panel, swaps a marker icon, plays a sound, messages two other objects to show, and reveals the
 * percentage under m_1. next() skips straight to the fly-away step.
 */
using UnityEngine;
using DG;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core.Easing;

public class showRobFlagOK : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // These lookups run once, and later steps use the results without null checks, so the
        // named objects must exist and be active at startup, since GameObject.Find skips inactive
        // objects.
        icon_mis = GameObject.Find("icon_miss_0");
        text_mis_0 = GameObject.Find("text_mis_0");
        m_1 = GameObject.Find("m_1");
        gbShowOk = this.gameObject;
        // -1 matches no branch in Update, so the component idles until show() or next() sets a
        // step.
        iShowOkStep = -1;
        m_AudioSource = this.GetComponent<AudioSource>();
        // The panel and the percentage child of m_1 are parked far offscreen rather than
        // deactivated, so this component's Update keeps running while they are invisible.
        gbShowOk.GetComponent<RectTransform>().localPosition = new Vector2(20000, 1);
        m_1.transform.Find("pecent").GetComponent<RectTransform>().localPosition = new Vector2(20000, -10.7f);
    }
    void show()
    {
        // Step 10 makes the next Update re-roll the percentage and reset the scale and position,
        // so calling this again restarts the whole sequence.
        iShowOkStep = 10;
    }
    void next()
    {
        // Skips the pop-in and the 1.5 s hold; the shrink continues from whatever value fShowOkSc
        // holds at that moment.
        iShowOkStep = 3;
    }
    float[] m_fRotateCount = new float[2];
    public int m_iKindStop = -1;
    /// <summary>
    /// Steps: -1 idle, 10 init, 0 grow, 1 shrink, 2 settle, 30 hold, 3 fly, 6 done. No branch
    /// handles 6, so the sequence stops there.
    /// </summary>
    public int iShowOkStep = -1;
    /// <summary>
    /// The uniform scale written to localScale each tick. The clamps overwrite only the applied
    /// scale, not this value.
    /// </summary>
    private float fShowOkSc = 1;
    float fScaleCount = 0;
    private int iScalStep;
    private GameObject gA;
    private float timeHit;
    /// <summary>
    /// Timer for the current step, reset on every tick and every transition.
    /// </summary>
    private float fShowOkStepCt = 0;
    private GameObject gbShowOk = null;
    private AudioSource m_AudioSource = null;
    private GameObject m_1 = null;
    private GameObject icon_mis = null;
    private GameObject text_mis_0 = null;
    // Update is called once per frame
    void Update()
    {
        // These are separate ifs, not else-if. A step set in one block therefore runs in a later
        // block in the same frame; for example, 30 becoming 3 starts moving at once.
        if (iShowOkStep == 10)
        {
            fShowOkSc = 0.3f;
            iShowOkStep = 0;
            // The int overload of Random.Range excludes the maximum, so the percentage is 10 to
            // 49.
            MainData.fCaptureflag = Random.Range(10, 50);
            this.transform.Find("do_well").transform.Find("pecent").GetComponent<Text>().text = MainData.fCaptureflag+ "/%";
            gbShowOk.GetComponent<RectTransform>().localPosition = new Vector2(347, 329);
        }
        if (iShowOkStep == 0)
        {
            // A tick fires once the accumulated time passes the gate, but the increment uses only
            // this frame's deltaTime. At 60 fps (about 0.0167 s) every frame ticks and the scale
            // rises about 0.083, so it goes from 0.3 past 1.2 in roughly 11 frames.
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.012)
            {
                fShowOkStepCt = 0;
                fShowOkSc += Time.deltaTime*5;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc > 1.2)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    iShowOkStep = 1;
                    fShowOkStepCt = 0;
                    // The clip starts only when the source is idle, so a clip that is already
                    // playing suppresses this one.
                    if (m_AudioSource.isPlaying==false)
                    {
                        m_AudioSource.clip = Resources.Load("audio/s_0", typeof(AudioClip)) as AudioClip;
                        m_AudioSource.Play();
                    }
                }
            }
        }
        if (iShowOkStep == 1)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01)
            {
                fShowOkStepCt = 0;
                fShowOkSc -= Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc < 0.8)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    iShowOkStep = 2;
                    fShowOkStepCt = 0;
                }
            }
        }
        if (iShowOkStep == 2)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01)
            {
                fShowOkStepCt = 0;
                fShowOkSc += Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                // The settle threshold is 1.1, but the scale is then set to 1, so the panel rests
                // at normal size.
                if (fShowOkSc > 1.1f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                    iShowOkStep = 30;
                    fShowOkStepCt = 0;
                }
            }
        }
        if (iShowOkStep == 30)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 1.5f)
            {
                fShowOkStepCt = 0;
                iShowOkStep = 3;
            }
        }
        if (iShowOkStep == 3)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01)
            {
                fShowOkStepCt = 0;
                fShowOkSc -= Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                // fShowOkSc keeps falling below 0.1. Each tick writes it, then clamps the applied
                // scale back to 0.1.
                if (fShowOkSc < 0.1f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(0.1f, 0.1f, 0.1f);
                    fShowOkStepCt = 0;
                }
                RectTransform t1 = m_1.GetComponent<RectTransform>();
                RectTransform t2 = this.GetComponent<RectTransform>();
                // The target is 80 world units left of m_1. The distance is measured before this
                // tick's move.
                Vector2 dir = new Vector2((t1.position - t2.position).x-80, (t1.position - t2.position).y);
                float fDis = dir.magnitude;
                Vector2 oldpos = new Vector2(t2.position.x, t2.position.y);
                // The panel moves 800 world units per second along the normalized direction. At 60
                // fps that is about 13 units per tick, well under the 80-unit arrival radius.
                t2.position = oldpos + dir.normalized * 800 * Time.deltaTime;
                if (fDis < 80)
                {
                    // Arrival ends the sequence at step 6. The later lines park the panel
                    // offscreen again, so a new show() must reset its position, which step 10
                    // does.
                    iShowOkStep = 6;
                    Sprite objicon =Resources.Load("image/fightscenes/miss_quan_ok", typeof(Sprite)) as Sprite;
                    icon_mis.GetComponent<Image>().sprite = objicon;
                    if (m_AudioSource.isPlaying == false)
                    {
                        m_AudioSource.clip = Resources.Load("audio/mis_1_ok", typeof(AudioClip)) as AudioClip;
                        m_AudioSource.Play();
                    }
                    gbShowOk.GetComponent<RectTransform>().localPosition = new Vector2(20000, 1);
                    icon_mis.SendMessage("show");
                    text_mis_0.SendMessage("show");
                    text_mis_0.GetComponent<Text>().text ="夺旗战力 +";
                    m_1.transform.Find("pecent").GetComponent<RectTransform>().localPosition = new Vector2(228.03f, -11.5f);
                    m_1.transform.Find("pecent").GetComponent<Text>().text = MainData.fCaptureflag + "/%";
                }
            }
        }
    }
}
