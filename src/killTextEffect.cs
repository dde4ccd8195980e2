/*
 * Animates a UI Text as a short popup. Start fills three color tables, moves the object far
 * off-screen and picks a random color index. Nothing else happens until iShowOkStep, which is
 * public and starts at -1, is set to 10. Update then colors the text and its two Outline
 * components and places it over vFrom's screen position on the canvas. It then runs grow, shrink
 * and grow phases, waits, and destroys itself. All phases share one timer and one scale value, and
 * a phase can begin in the same frame the previous one ends.
 */
using UnityEngine;
using UnityEngine.UI;
public class killTextEffect : MonoBehaviour
{
    private float fScaleCount;
    private int iScalStep = 0;
    private float[] m_fRotateCount = new float[2];
    /// <summary>
    /// Phase selector: -1 idle, 10 start request, 0 to 3 animation phases, 1000 once destruction
    /// has begun.
    /// </summary>
    public int iShowOkStep = -1;
    public Color[] clF = new Color[20];
    public Color[] clE1 = new Color[20];
    public Color[] clE2 = new Color[20];
    public Vector2 offset;
    /// <summary>
    /// Time accumulated since the last scale step, reset to zero whenever a step is taken or the
    /// phase changes.
    /// </summary>
    float fShowOkStepCt;
    /// <summary>
    /// Current scale value driving the phase checks; it starts at 1 and is never reset between
    /// phases.
    /// </summary>
    float fShowOkSc = 1;
    public int iIndexCl=1;

    GameObject gbMainActor;
    /// <summary>
    /// Converted through Camera.main only when the start request is handled, so it must hold its
    /// final value before iShowOkStep is set to 10.
    /// </summary>
    public Vector3 vFrom;//从哪个位置产生
    Vector3 vTempTarget;

    GameObject gbtech_3;


    // Start is called before the first frame update
    void Start()
    {

        // Each channel is a byte value divided by 0xff to give Unity's 0 to 1 range; clF feeds the
        // text color, and clE1 and clE2 feed the two outlines, all at the same index.
        clF[0] = new Color((float)0xB8/(float)0xff, (float)0xff / (float)0xff, (float)0xEC / (float)0xff, (float)0xff / (float)0xff);
        clF[1] = new Color((float)0xEA / (float)0xff, (float)0xff / (float)0xff, (float)0x0b / (float)0xff, (float)0xff / (float)0xff);
        clF[2] = new Color((float)0xEF / (float)0xff, (float)0xA5 / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff);
        clF[3] = new Color((float)0x3d / (float)0xff, (float)0xff / (float)0xff, (float)0x57 / (float)0xff, (float)0xff / (float)0xff);
        clF[4] = new Color((float)0xff / (float)0xff, (float)0x1d / (float)0xff, (float)0x00 / (float)0xff, (float)0xff / (float)0xff);
        clF[5] = new Color((float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff);
        clF[6] = new Color((float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff);
        clF[7] = new Color((float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff);
        clF[8] = new Color((float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff);
        clF[9] = new Color((float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff);
        clF[10] = new Color((float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff);
        clF[11] = new Color((float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff);
        clF[12] = new Color((float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff, (float)0xff / (float)0xff);

        clE1[0] = new Color((float)0x4a / (float)0xff, (float)0xff / (float)0xff, (float)0x00 / (float)0xff, (float)0x80 / (float)0xff);
        clE1[1] = new Color((float)0xff / (float)0xff, (float)0x8d / (float)0xff, (float)0x00 / (float)0xff, (float)0x80 / (float)0xff);
        clE1[2] = new Color((float)0x5a / (float)0xff, (float)0x00 / (float)0xff, (float)0xff / (float)0xff, (float)0x80 / (float)0xff);
        clE1[3] = new Color((float)0x00 / (float)0xff, (float)0x8e / (float)0xff, (float)0x63 / (float)0xff, (float)0x80 / (float)0xff);
        clE1[4] = new Color((float)0xff / (float)0xff, (float)0xf1 / (float)0xff, (float)0xf1 / (float)0xff, (float)0x80 / (float)0xff);

        clE1[5] = new Color((float)0xff / (float)0xff, (float)0x39 / (float)0xff, (float)0xfb / (float)0xff, (float)0x80 / (float)0xff);
        clE1[6] = new Color((float)0xEA / (float)0xff, (float)0xff / (float)0xff, (float)0x39 / (float)0xff, (float)0x80 / (float)0xff);
        clE1[7] = new Color((float)0xff / (float)0xff, (float)0x39 / (float)0xff, (float)0x3f / (float)0xff, (float)0x80 / (float)0xff);
        clE1[8] = new Color((float)0x39 / (float)0xff, (float)0xfb / (float)0xff, (float)0xff / (float)0xff, (float)0x80 / (float)0xff);
        clE1[9] = new Color((float)0x00 / (float)0xff, (float)0xff / (float)0xff, (float)0x1c / (float)0xff, (float)0x80 / (float)0xff);
        clE1[10] = new Color((float)0xff / (float)0xff, (float)0x00 / (float)0xff, (float)0x78 / (float)0xff, (float)0x80 / (float)0xff);
        clE1[11] = new Color((float)0x90 / (float)0xff, (float)0x00 / (float)0xff, (float)0xff / (float)0xff, (float)0x80 / (float)0xff);
        clE1[12] = new Color((float)0x00 / (float)0xff, (float)0x83 / (float)0xff, (float)0xff / (float)0xff, (float)0x80 / (float)0xff);

        clE2[0] = new Color((float)0x00 / (float)0xff, (float)0xe0 / (float)0xff, (float)0xff / (float)0xff, (float)0x80 / (float)0xff);
        clE2[1] = new Color((float)0xff / (float)0xff, (float)0xd6 / (float)0xff, (float)0x00 / (float)0xff, (float)0x80 / (float)0xff);
        clE2[2] = new Color((float)0x71 / (float)0xff, (float)0x00 / (float)0xff, (float)0x4a / (float)0xff, (float)0x80 / (float)0xff);
        clE2[3] = new Color((float)0x00 / (float)0xff, (float)0xff / (float)0xff, (float)0xfd / (float)0xff, (float)0x80 / (float)0xff);
        clE2[4] = new Color((float)0xff / (float)0xff, (float)0xc4 / (float)0xff, (float)0x08 / (float)0xff, (float)0x80 / (float)0xff);

        clE2[5] = new Color((float)0xff / (float)0xff, (float)0x08 / (float)0xff, (float)0x10 / (float)0xff, (float)0x80 / (float)0xff);
        clE2[6] = new Color((float)0xee / (float)0xff, (float)0xd4 / (float)0xff, (float)0x00 / (float)0xff, (float)0x80 / (float)0xff);
        clE2[7] = new Color((float)0xff / (float)0xff, (float)0xe3 / (float)0xff, (float)0x00 / (float)0xff, (float)0x80 / (float)0xff);
        clE2[8] = new Color((float)0x00 / (float)0xff, (float)0xfd / (float)0xff, (float)0xff / (float)0xff, (float)0x80 / (float)0xff);
        clE2[9] = new Color((float)0x00 / (float)0xff, (float)0xff / (float)0xff, (float)0x24 / (float)0xff, (float)0x80 / (float)0xff);
        clE2[10] = new Color((float)0xff / (float)0xff, (float)0x00 / (float)0xff, (float)0x05 / (float)0xff, (float)0x80 / (float)0xff);
        clE2[11] = new Color((float)0xd7 / (float)0xff, (float)0x00 / (float)0xff, (float)0xff / (float)0xff, (float)0x80 / (float)0xff);
        clE2[12] = new Color((float)0x00 / (float)0xff, (float)0xc7 / (float)0xff, (float)0xff / (float)0xff, (float)0x80 / (float)0xff);



        // Keeps the text far outside the canvas until the start request positions it.
        GetComponent<RectTransform>().localPosition = new Vector2(20000, 1);


        // The integer overload excludes the upper bound, so the index is 9, 10 or 11, all of which
        // are filled above.
        iIndexCl = UnityEngine.Random.Range(9, 12);

    }

    // Update is called once per frame
    void Update()
    {



        if (iShowOkStep == 10)
        {
            iShowOkStep = 0;
            GetComponent<Text>().color= clF[iIndexCl];
            // Needs at least two Outline components on this object, or the indexing throws.
            GetComponents<Outline>()[0].effectColor = clE1[iIndexCl];
            GetComponents<Outline>()[1].effectColor = clE2[iIndexCl];
            Vector2 sizeUI = op_soldier.canvas.GetComponent<RectTransform>().sizeDelta;
            Vector2 vScreenPos = Camera.main.WorldToScreenPoint(vFrom);



            Vector2 vScreenCenter;
            // Screen.width / 2 is integer division, so for an odd width the centre is rounded
            // down. Screen coordinates start at the lower-left corner, so subtracting the half
            // size gives an offset from the screen centre.
            vScreenCenter.x = vScreenPos.x - Screen.width / 2;
            vScreenCenter.y = vScreenPos.y - Screen.height / 2;

            Vector2 vTarget;
            // Scales the centre offset from pixels to canvas units. For example, a 1920x1080
            // screen, a 1280x720 canvas and a screen point of (1440, 810) give an offset of (480,
            // 270), a target of (320, 180) and a final local position of (300, 210).
            vTarget.x = vScreenCenter.x / Screen.width * sizeUI.x;
            vTarget.y = vScreenCenter.y / Screen.height * sizeUI.y;
            GetComponent<RectTransform>().localPosition = new Vector3(vTarget.x - 20, vTarget.y + 30, 0);
        }


        // Steps are gated by the timer but sized by the current frame's deltaTime. At 60 fps each
        // frame steps by about 0.133, so the scale goes 1.133, 1.267, 1.4, 1.533 and the phase
        // ends on the fourth frame.
        if (iShowOkStep == 0)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.012f)
            {
                fShowOkStepCt = 0;
                fShowOkSc += Time.deltaTime * 8;
                GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc > 1.5f)
                {
                    // Only the displayed scale snaps to 1.2; fShowOkSc stays just above 1.5, so
                    // the shrink phase starts from there.
                    GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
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
                // Shrinks until the value falls below 0.6, then shows 0.8 while the next phase
                // grows from the sub-0.6 value.
                fShowOkSc -= Time.deltaTime * 8;
                GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc < 0.6f)
                {
                    GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 0.8f);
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
                fShowOkStepCt = 0;
                fShowOkSc += Time.deltaTime * 8;
                GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                // Once past 1.2 the text is shown at its normal size, and the value is no longer
                // used.
                if (fShowOkSc > 1.2f)
                {
                    GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    iShowOkStep = 3;
                    fShowOkStepCt = 0;
                }
            }
        }


        if (iShowOkStep == 3)
        {
            fShowOkStepCt += Time.deltaTime;
            // Holds the finished text on screen for 0.6 seconds before removal.
            if (fShowOkStepCt > 0.6f)
            {
                //负责销毁自己
                fShowOkStepCt = 0;
                // Moving to 1000 first means no later branch in this Update, or in any later
                // frame, matches again.
                iShowOkStep = 1000;
                // Goes from the last child backward because DestroyImmediate removes each child at
                // once, which would shift the indices of any later children.
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    GameObject.DestroyImmediate(transform.GetChild(i).gameObject);
                }
                GameObject.DestroyImmediate(transform.gameObject);
            }

        }

    }

}
