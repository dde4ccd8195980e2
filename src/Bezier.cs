/*
 * The curved aiming line of archers and catapults (on the DrawBzLine clones). Each time a caller
 * sets bDraw (op_soldier, UI_soldierButton), the LineRenderer is filled with the quadratic Bezier
 * curve from vA over vCenter to vB. The callers set the widths and the material (widths 0 hide it).
 */
using UnityEngine;

public class Bezier : MonoBehaviour
{
    public Vector3 vA;
    public Vector3 vB;
    public Vector3 vCenter;
    public bool bDraw = false;
    int iPointCount = 30;
    LineRenderer lineRender;

    void Start()
    {
        lineRender = GetComponent<LineRenderer>();
    }

    void Update()
    {
        if (bDraw)
        {
            bDraw = false;
            lineRender.positionCount = iPointCount;
            for (int i = 0; i < iPointCount; i++)
            {
                float t = i / (float)(iPointCount - 1);
                lineRender.SetPosition(i, (1 - t) * (1 - t) * vA + 2 * (1 - t) * t * vCenter + t * t * vB);
            }
        }
    }
}
