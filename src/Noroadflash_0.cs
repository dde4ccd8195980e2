/*
 * Blinks a UI element by moving it far off-screen and back while the shared static istep is 1. It
 * then restores the element's starting position and sets istep to 2.
 */
using UnityEngine;
using UnityEngine.UI;


public class Noroadflash_0 : MonoBehaviour
{
    RectTransform rt;
    Vector3 vOldPos;

    float fattackMove;
    bool battackdir=true;

    public float fFlashSpeed;

   
    int coutflash;

    public static int istep;

    void Start ()
    {
        // Start replaces any inspector value. At 5, the accumulator passes 0.5 after about 0.1 s,
        // so each toggle lasts roughly a tenth of a second.
        fFlashSpeed = 5;
        rt = GetComponent<RectTransform> ();
        vOldPos = rt.transform.localPosition;

    

    }


    void Update ()
    {
        if (MainData.bGamePause) {
            return;
        }


        if (MainData.isTech == 0) {
            return;
        }
        if (istep == 1) {
            fattackMove += Time.deltaTime * fFlashSpeed;
            if (fattackMove > 0.5f) {
                if (battackdir) {
                    rt.transform.localPosition = new Vector2 (10000, 427);
                } else {
                    rt.transform.localPosition = vOldPos;

                }
                fattackMove = 0;
                battackdir = !battackdir;
                coutflash ++;
                // On the fourth toggle the saved position is forced, so the element vanishes twice
                // (off, back, off, back) before istep becomes 2.
                if (coutflash > 3) {
                    coutflash = 0;
                    rt.transform.localPosition = vOldPos;

                    istep = 2;
                }
            } 
        
        }

    }

  
}
