/*
 * Makes a UI element blink by moving it between a fixed far-off position (10000, 427) and a
 * remembered rest position, driven by a step value in Update. Step 0 records the rest position,
 * step 1 toggles it several times, and step 2 waits before blinking again. Setting the public step
 * value to 3 hides it and restarts the cycle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class inDuTip : MonoBehaviour
{
    /// <summary>
    /// Must run before camUP, since it looks up and deactivates the object named Camera2Dglb.
    /// </summary>
    void Start ()
    {
        fFlashSpeed = 5;
        rt = this.GetComponent<RectTransform>();
        rt.transform.localPosition = new Vector2(10000, 427);

        oldpos = transform.localPosition;
        Camera2Dglb = GameObject.Find("Camera2Dglb");
        Camera2Dglb.SetActive(false);
    }
    public void camUP()
    {
        Camera2Dglb.SetActive(true);
    }
    void Update ()
    {
       
        if (MainData.bGamePause)
        {
            return;
        }
        // Resets counters and takes the current position as the spot to return to.
        if (istep == 0)
        {
            istep = 1;
            coutflash = 0;
            icountwait = 0;
            oldpos = transform.localPosition;
        }
        if (istep == 1)
        {
            // With fFlashSpeed 5, the 0.5 threshold is reached after about 0.1 s per toggle.
            fattackMove += Time.deltaTime*fFlashSpeed;
            if (fattackMove > 0.5f)
            {
                if (battackdir)
                    rt.transform.localPosition = new Vector2(10000, 427);
                else
                    rt.transform.localPosition = oldpos;
                fattackMove = 0;
                battackdir = !battackdir;
                coutflash++;
                // Seven toggles (about 0.7 s at speed 5) end at the rest position.
                if (coutflash > 6)
                {
                    rt.transform.localPosition = oldpos;
                    istep = 2;
                }
            }
        }
        if(istep == 2)
        {
            // Not scaled by fFlashSpeed, so the pause is about 5 s before step 1 repeats.
            fattackMove += Time.deltaTime;
            if(fattackMove > 5)
            {
                coutflash = 0;
                fattackMove = 0;
                istep = 1;
            }
        }
        if (istep == 3)
        {
            rt.transform.localPosition = new Vector2(10000, 427);
            istep = 0;
        }
    }
    bool battackdir = true;
    RectTransform rt;
    public static float fFlashct;
    float fattackMove;
    public float fFlashSpeed;
    int coutflash;
    public int istep = 0;
    int iOldCount;
    int icountwait = 0;
    Vector2 oldpos;
    GameObject Camera2Dglb;
    List<int> mListGreenTemp = new List<int>();
}
