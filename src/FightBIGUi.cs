/*
 * Pulses a UI badge when StartEffect or StartEffectColor, which the class never calls itself, set
 * iShowOkStep to 0. Update then grows the scale to 1.8, shrinks it below 0.6 and lets it recover
 * past 1.1, then snaps it to 1 and idles at step 10. StartEffect first turns the badge, its mask
 * and blood_center white, and during the shrink blood_center turns red while the badge and mask
 * turn black. StartEffectColor only tints the num_sd text red.
 */
using UnityEngine;
using UnityEngine.UI;

public class FightBIGUi : MonoBehaviour
{
    int iShowOkStep = 10;//0=放大，1=缩小，2=回弹,10=无效
    private float fShowOkStepCt;
    /// <summary>
    /// Neither start method resets this, so a new run grows from where the last one stopped, about
    /// 1.1 after a finished run.
    /// </summary>
    private float fShowOkSc;
    public Color backColorSel;

    private int iKind;
    private GameObject num_sd;
    private GameObject blood_center;

    private GameObject mask;

    // Use this for initialization
    void Start()
    {
        fShowOkSc = 1;
        iKind = 1;
        num_sd = transform.Find("num_sd").gameObject;
        blood_center = transform.Find("mask").transform.Find("blood_center").gameObject;
        mask = transform.Find("mask").gameObject;
    }

    void StartEffect()
    {
        iShowOkStep = 0;

        blood_center.GetComponent<Image>().color = new Color(1, 1, 1);
        GetComponent<Image>().color = new Color(1, 1, 1);
        mask.GetComponent<Image>().color = new Color(1, 1, 1);
        iKind = 1;
        // Clearing bColorRes lets the colour swap in step 1 fire once on this run;
        // StartEffectColor leaves it as it is.
        bColorRes = false;
    }

    void StartEffectColor()
    {
        iShowOkStep = 0;
        num_sd.GetComponent<Text>().color = new Color(1, 9 / 255f, 9 / 255f);
        iKind = 1;
    }

    bool bColorRes;

    // Update is called once per frame
    void Update()
    {
        if (iShowOkStep == 0)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.008f)
            {
                fShowOkStepCt = 0;
                // Scale grows by deltaTime times 10 per tick; at 60 fps every frame passes the
                // 0.008 s gate, so about 0.17 per frame, from 1 past 1.8 in five frames.
                fShowOkSc += Time.deltaTime * 10;
                GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);

                if (fShowOkSc > 1.8f)
                {
                    GetComponent<RectTransform>().localScale = new Vector3(1.8f, 1.8f, 1.8f);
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
                fShowOkStepCt = 0;
                fShowOkSc -= Time.deltaTime * 10;
                GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc < 0.6f)
                {
                    iShowOkStep = 2;
                    fShowOkStepCt = 0;
                }
                // Fires on the first tick below 1.6; the 0.6 scale lasts only until the next tick
                // rewrites the scale from fShowOkSc.
                if (fShowOkSc < 1.6f && !bColorRes)
                {
                    bColorRes = true;
                    blood_center.GetComponent<Image>().color = new Color(207 / 255f, 9 / 255f, 52 / 255f);
                    mask.GetComponent<Image>().color = new Color(0, 0, 0);
                    GetComponent<Image>().color = new Color(0, 0, 0);
                    GetComponent<RectTransform>().localScale = new Vector3(0.6f, 0.6f, 0.6f);
                }
            }
        }
        if (iShowOkStep == 2)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.008f)
            {
                fShowOkStepCt = 0;
                fShowOkSc += Time.deltaTime * 5;
                GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);

                if (fShowOkSc > 1.1f)
                {
                    GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    iShowOkStep = 10;
                    fShowOkStepCt = 0;
                }
            }
        }
    }
}
