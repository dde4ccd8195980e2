/*
 * Plays a pop-in scale animation on this object's own RectTransform, driven by the step counter
 * iShowOkStep. Calling show() sets step 10. Update then jumps the scale to 0.3, grows it past 1.2,
 * shrinks it below 0.8 and settles it at 1, ending in step 30, which no branch handles, so the
 * animation stops. next() sets step 3, which Update also has no branch for.
 */
using UnityEngine;

public class effect_miss : MonoBehaviour
{
    private float fScaleCount = 0;
    private float[] m_fRotateCount = new float[2];

    public int m_iKindStop = -1;

    private int iScalStep;
    private GameObject gA;

    private float timeHit = 0;

    /// <summary>
    /// Current uniform scale, which the grow, shrink and settle steps apply to the RectTransform.
    /// </summary>
    private float fShowOkSc = 1;
    /// <summary>
    /// Steps: -1 idle, 10 start, 0 grow, 1 shrink, 2 settle, 30 finished.
    /// </summary>
    private int iShowOkStep = -1;
    private float fShowOkStepCt = 0;
    private GameObject gbShowOk;

    void Start()
    {
        gbShowOk = gameObject;
        iShowOkStep = -1;

    }

    void show()
    {
        iShowOkStep = 10;
    }

    void next()
    {
        iShowOkStep = 3;
    }

    void Update()
    {
        // Step 10 is handled before step 0 in the same Update, so growth begins on the same frame.
        if (iShowOkStep == 10)
        {
            fShowOkSc = 0.3f;
            iShowOkStep = 0;
        }

        if (iShowOkStep == 0)
        {
            fShowOkStepCt += Time.deltaTime;
            // The scale changes only once more than 0.012 s has gathered. At 60 fps every frame
            // passes, adding about 0.083, so growing from 0.3 to 1.2 takes about 11 frames.
            if (fShowOkStepCt > 0.012f)
            {
                fShowOkStepCt = 0f;
                fShowOkSc += Time.deltaTime * 5f;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc > 1.2f)
                {
                    // Clamps the overshoot to exactly 1.2 before the shrink step starts.
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    iShowOkStep = 1;
                    fShowOkStepCt = 0;
                }
            }
        }

        if (iShowOkStep == 1)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f)
            {
                fShowOkStepCt = 0f;
                fShowOkSc -= Time.deltaTime * 5f;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc < 0.8f)
                {
                    // Clamps to 0.8 so the settle step always starts from the same scale.
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    iShowOkStep = 2;
                    fShowOkStepCt = 0;
                }
            }
        }

        if (iShowOkStep == 2)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f)
            {
                fShowOkStepCt = 0f;
                fShowOkSc += Time.deltaTime * 5f;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc > 1f)
                {
                    // Ends at exactly scale 1 and moves to step 30, after which Update changes
                    // nothing.
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    iShowOkStep = 30;
                    fShowOkStepCt = 0;
                }
            }
        }

    }

}
