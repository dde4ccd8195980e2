/*
 * The ring effect of the flag capture zone, driven by robFlag through the static iStep: robFlag
 * sets 1 when soldiers start a capture; the ring grows in (2) and then turns (3) while the capture
 * goes on; robFlag sets 4 when it is broken off or done, which hides the ring and goes back to 0,
 * so a new capture can start it again.
 */
using UnityEngine;

public class robFlagEffect : MonoBehaviour
{
    public static int iStep = 0;
    float fScale;
    Vector3 vScale;

    void Start()
    {
        iStep = 0;
        vScale = transform.localScale;
        transform.localScale = new Vector3(0, 0, 0);
    }

    void Update()
    {
        if (iStep == 1)
        {
            fScale = 0;
            iStep = 2;
        }
        if (iStep == 2)
        {
            fScale += Time.deltaTime * 2f;
            if (fScale >= 1)
            {
                fScale = 1;
                iStep = 3;
            }
            transform.localScale = vScale * fScale;
        }
        if (iStep == 3)
        {
            transform.Rotate(new Vector3(0, 90f * Time.deltaTime, 0));
        }
        if (iStep == 4)
        {
            transform.localScale = new Vector3(0, 0, 0);
            iStep = 0;
        }
    }
}
