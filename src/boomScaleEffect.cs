/*
 * On each bomb icon of the left panel (a clone of LeftBoomPlane/Boom for a bomb that locked on the
 * path): rangerNPC counts in iValue the tiles its bomb has walked and grows fOldScale by 0.08 a tile
 * (up to TouchManager.iBoomFontMaxSize tiles); bUpdate gives the icon its new size.
 */
using UnityEngine;

public class boomScaleEffect : MonoBehaviour {
    public int iValue = 0;
    public float fOldScale = 1;
    public bool bUpdate = false;

    void Start () {
        fOldScale = transform.localScale.x;
    }

    void Update () {
        if (bUpdate) {
            bUpdate = false;
            transform.localScale = new Vector3(fOldScale, fOldScale, fOldScale);
        }
    }
}
