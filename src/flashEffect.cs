/*
 * Blinks the renderer of its object (the Dir_show arrows of the path's end, FightArea_flash, the flag
 * zone flag_in): every 0.5/fFlashSpeed s its material colour swaps between the colour it had and
 * yellow (iFlashKind 0), or dims to alpha 0.2 and back (iFlashKind 1). Added and removed at run time.
 */
using UnityEngine;

public class flashEffect : MonoBehaviour {
    public float fFlashSpeed = 5;
    public int iFlashKind = 0;
    Renderer rd;
    Color oldColor;
    Color sColorYL = new Color(1, 1, 0);
    float fattackMove;
    bool battackdir = true;

    void Start () {
        rd = GetComponent<Renderer>();
        oldColor = rd.material.color;
    }

    void Update () {
        fattackMove += Time.deltaTime * fFlashSpeed;
        if (fattackMove > 0.5f) {
            fattackMove = 0;
            Color c = oldColor;
            if (battackdir) {
                if (iFlashKind == 1) {
                    c.a = 0.2f;
                } else {
                    c = sColorYL;
                }
            }
            rd.material.color = c;
            battackdir = !battackdir;
        }
    }
}
