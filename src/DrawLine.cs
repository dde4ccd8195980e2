/*
 * Turns a left-button drag over the object named fightBack into a LineRenderer trail on target and
 * a path of points spaced about 0.8 units apart, stored at height 4.8 in the shared szVerTp buffer
 * up to 100. Setting the static bclearLine pauses drawing for two seconds, then collapses the line
 * to one point and empties the buffer.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DrawLine : MonoBehaviour {
    GameObject clone;
    LineRenderer line;
    int iPointCount;
    public GameObject target;
    public GameObject cb;
    /// <summary>
    /// Shared path buffer; iCountTp is how many entries are filled, and drawing stops at 100.
    /// </summary>
    public static Vector3[] szVerTp = new Vector3[100];
    public static int iCountTp = 0;

    Vector3 vpOld ;

    public static bool bclearLine = false;
    public float fclearLine=0;

    // Use this for initialization
    void Start()
    {
        cb = GameObject.Find("CubePt");
    }

    bool bFirst = true;

    // Update is called once per frame
    void Update()
    {

        if(bclearLine)
        {
            // fclearLine counts seconds, so the reset happens about two seconds after the request.
            if(fclearLine<2)
            {
                fclearLine += Time.deltaTime * 1;
            }
            else
            {
                vpOld=target.transform.position;
                line = target.GetComponent<LineRenderer>();
                line.SetColors(Color.red, Color.blue);
                line.SetWidth(0.1f, 0.1f);
                line.positionCount = 1;
                line.SetPosition(0, new Vector3(0, 0, 0));
                iCountTp = 0;
                bFirst = true;
                bclearLine = false;
                fclearLine = 0;
            }
        }

        if(Input.GetMouseButtonUp(0))
        {
            bFirst = true;
        }

        if (Input.GetMouseButtonDown(0)&&!bclearLine)
        {
            vpOld =target.transform.position;
            line = target.GetComponent<LineRenderer>();
            line.SetColors(Color.red, Color.blue);
            line.SetWidth(0.4f, 0.4f);
            iPointCount = 0;
            bFirst = true;
        }

        if (Input.GetMouseButton(0)&&!bclearLine&&iCountTp<100)
        {            
            Vector3 vpMouseP = new Vector3(0, 0, 0);
            bool bMouseGet = false;
            #region//射线检测鼠标点位置
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100f))
            {
                if (hit.transform.name == "fightBack")
                {
                    vpMouseP = hit.point;
                    bMouseGet = true;
                }
            }
            #endregion
            vpMouseP.y = 4.8f;
            if (bMouseGet)
            {
                // The first hit after a press only sets the anchor, so a tap adds no points.
                if (bFirst)
                {
                    vpOld = vpMouseP;
                    bFirst = false;
                    return;
                }
                // Every frame over fightBack adds a trail vertex, independent of the point
                // spacing.
                iPointCount++;
                line.positionCount = iPointCount;
                line.SetPosition(iPointCount - 1, vpMouseP);

                float fdis = Vector3.Distance(vpOld, vpMouseP);
                float fStepd = 0.8f;
                if (fdis > fStepd)
                {
                    // Example: a 2.0 unit gap gives icount 2 and stores points at 1.0 and 2.0 from
                    // the anchor; the gap is split evenly rather than carrying a remainder.
                    int icount = (int)(fdis / fStepd);
                    for (int jj = 0; jj < icount; jj++)
                    {
                        float fScal = (1.0f / icount) * (jj + 1);
                        Vector3 vPosTp = Vector3.Lerp(vpOld, vpMouseP, fScal);
                        szVerTp[iCountTp] = vPosTp;
                        iCountTp++;
                        if (iCountTp >= 100)
                            break;
                    }
                    // Under 0.8 the anchor stays put, so a slow drag builds distance over several
                    // frames.
                    vpOld = vpMouseP;
                }
            }
        }
    }
}
