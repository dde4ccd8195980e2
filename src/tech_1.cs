/*
 * Runs a two-tile tap puzzle. A raycast tap on an object named planeback_N starts a turn-and-pulse
 * animation on GridMod_N under grid_group_0. While a turn runs, m_iKindStop is 1 and taps are
 * ignored; when it ends, m_iKindStop becomes 5 and taps are accepted again. Once both tiles have
 * been tapped at least once, a do_well badge pops in with a grow, shrink and settle animation. At
 * that point bt_click.iStep is set to 1, which blocks input here and starts bt_click's timer that
 * hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.EventSystems;

public class tech_1 : MonoBehaviour
{
    float fScaleCount;
    int iScalStep;
    GameObject gA;

    GameObject grid_group;

    /// <summary>
    /// Rotation progress per tile, indexed by the tile number parsed from the tapped name. Like
    /// iCountClick, it has room only for tiles 0 and 1.
    /// </summary>
    float[] m_fRotateCount=new float[2];

    /// <summary>
    /// Holds -1 before any tap, 1 while a turn animates and 5 after a turn finishes.
    /// </summary>
    public int m_iKindStop=-1;

    int iFindselGrid;

    float timeHit;
    float fRotaCount;

    /// <summary>
    /// Completion only needs both entries above 0, so extra taps on one tile do not count toward
    /// the other.
    /// </summary>
    int[] iCountClick=new int[2];

    /// <summary>
    /// Badge stages are 0 grow, 1 shrink, 2 settle and 10 done; -1 means the badge has not started.
    /// </summary>
    int iShowOkStep=-1;

    float fShowOkSc=1;
    float fShowOkStepCt;

    GameObject gbShowOk;

    GameObject tech_1_pic;

    void Start ()
    {

        iFindselGrid = -1;
        grid_group = GameObject.Find ("grid_group_0");

        fRotaCount = 0;

        tech_1_pic = GameObject.Find ("tech_1_pic");
        gbShowOk = tech_1_pic.transform.Find ("do_well").gameObject;
        iShowOkStep = -1;
        // The badge waits far off-screen until the puzzle is complete.
        gbShowOk.GetComponent<RectTransform> ().localPosition = new Vector2 (20000, 1);

        tech_1_pic.transform.Find ("click_tip").GetComponent<RectTransform> ().localPosition = new Vector2 (-75.3f, 2.64f);
    }

    bool IsTouchedUI ()
    {
        bool touchedUI = false;
        // On mobile only the first touch is checked, by its finger id; on other platforms the
        // mouse pointer is checked.
        if (Application.isMobilePlatform) {
            if (Input.touchCount > 0) {        
                if (EventSystem.current.IsPointerOverGameObject (
                        Input.GetTouch (0).fingerId)) {    
                    touchedUI = true;
                }        
            }
        } else if (EventSystem.current.IsPointerOverGameObject ()) {
            MonoBehaviour.print ("touchedUI ");
            touchedUI = true;
        }
        return touchedUI;    

    }


    void Update ()
    {
        timeHit += Time.deltaTime;
        // A tap counts only 0.2 s after the last accepted one, never during a turn, and not while
        // bt_click waits after completion.
        if ((timeHit > 0.2f) && (m_iKindStop != 1) && (bt_click.iStep != 1)) {             
            if (Input.GetMouseButtonDown (0) || (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began)) 
            {        
                if (!IsTouchedUI ()) {

                    // The delay restarts before the raycast, so a tap on empty space also blocks
                    // taps for 0.2 s.
                    timeHit = 0;
                    RaycastHit hit = new RaycastHit ();

                    if (Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit)) {


                        string sName = hit.transform.name;
                        MonoBehaviour.print ("sName  " + sName);
                        if (sName.IndexOf ("planeback") != -1) {

                            // For planeback_1 the second part gives tile 1. A non-numeric second
                            // part makes int.Parse throw, and a number above 1 is outside both
                            // arrays.
                            string[] sCu = sName.Split ('_');
                            iFindselGrid = int.Parse (sCu [1]);
                            m_iKindStop = 1;
                            m_fRotateCount [iFindselGrid] = 0;
                            fScaleCount = 1;
                            iCountClick [iFindselGrid]++;
                            iScalStep = 0;

                            if (!bt_click.m_AudioSource.isPlaying) {
                                bt_click.m_AudioSource.clip = (AudioClip)Resources.Load ("audio/1-1", typeof(AudioClip));
                                bt_click.m_AudioSource.Play ();
                            }
                        }
                    }
                }
            }
        }

        if ((m_iKindStop == 1)) {

            fRotaCount += Time.deltaTime;
            // The counter resets on each tick, so at most one 15-degree step happens per frame; at
            // 60 fps every frame ticks.
            if (fRotaCount > 0.01f) {
                fRotaCount = 0;
                if (iFindselGrid != -1) {

                    int iSpRota = 15;
                    m_fRotateCount [iFindselGrid] += iSpRota;

                    // Progress runs 15, 30 … 105 through the else branch, which is seven -15°
                    // turns. Then 120 lands here, turns back 15° and resets the scale, leaving the
                    // tile at -90° net and full size.
                    if (m_fRotateCount [iFindselGrid] > 105) {

                        m_iKindStop = 5;

                        GameObject   gA = grid_group.transform.Find ("GridMod_" + iFindselGrid.ToString ()).gameObject;
                        gA.transform.Rotate (new Vector3 (0, 0, 15));

                        gA.transform.localScale = new Vector3 (1, 1, 1);


                        bool bAllStopok = true;
                        for (int i = 0; i < 2; i++) {
                            if (iCountClick [i] == 0) {
                                bAllStopok = false;
                            }
                        }

                        if (bAllStopok) {
                            MonoBehaviour.print ("AAAAAAAAAAA");
                            //显示结束动画


                            fShowOkSc = 0.3f;
                            iShowOkStep = 0;

                            tech_1_pic.transform.Find ("click_tip").GetComponent<RectTransform> ().localPosition = new Vector2 (-20000, -7.3f);
                            gbShowOk.GetComponent<RectTransform> ().localPosition = new Vector2 (38, -432);

                            if (!bt_click.m_AudioSource.isPlaying) {
                                bt_click.m_AudioSource.clip = (AudioClip)Resources.Load ("audio/10861", typeof(AudioClip));
                                bt_click.m_AudioSource.Play ();
                            }
                            // Blocks further taps and starts bt_click's 2 s wait. The return skips
                            // the badge update for this frame.
                            bt_click.iStep = 1;
                            return;


                        } else {
                            //点击第二次提示
                            if (iFindselGrid == 0) {
                                tech_1_pic.transform.Find ("click_tip").GetComponent<RectTransform> ().localPosition = new Vector2 (-75.3f, 2.64f);      
                            } else {
                                tech_1_pic.transform.Find ("click_tip").GetComponent<RectTransform> ().localPosition = new Vector2 (210.6f, 2.64f);      

                            }



                        }




                    } else {

                        GameObject   gA = grid_group.transform.Find ("GridMod_" + iFindselGrid.ToString ()).gameObject;
                        // Scale is applied before it changes, so the first tick shows 1. It then
                        // shrinks by 0.2 per tick to about 0.2, grows back by 0.2 and is clamped
                        // at 1.
                        gA.transform.localScale = new Vector3 (fScaleCount, fScaleCount, fScaleCount);

                        gA.transform.Rotate (new Vector3 (0, 0, -iSpRota));

                        if (iScalStep == 0) {
                            if (fScaleCount > 0.2f) {
                                fScaleCount -= 0.2f;
                            } else {
                                // Switching here lets the growing block below add 0.2 within the
                                // same tick.
                                iScalStep = 1;
                            }
                        }

                        if (iScalStep == 1) {
                            fScaleCount += 0.2f;
                            if (fScaleCount > 1) {
                                fScaleCount = 1;
                                iScalStep = 2;
                            }
                        }
                    }

                }

            }

        }

        if (iShowOkStep == 0) {
            fShowOkStepCt += Time.deltaTime;
            // At most one tick runs per frame. At 60 fps the scale rises about 0.083 per frame,
            // taking 0.3 past 1.2 in about 11 frames.
            if (fShowOkStepCt > 0.012f) {
                fShowOkStepCt = 0;

                fShowOkSc = fShowOkSc + Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform> ().localScale = new Vector3 (fShowOkSc, fShowOkSc, fShowOkSc);

                // The overshoot is clamped to exactly 1.2, and the s_0 clip marks the peak.
                if (fShowOkSc > 1.2f) {
                    gbShowOk.GetComponent<RectTransform> ().localScale = new Vector3 (1.2f, 1.2f, 1.2f);

                    iShowOkStep = 1;
                    fShowOkStepCt = 0;
                    if (!bt_click.m_AudioSource.isPlaying) {
                        bt_click.m_AudioSource.clip = (AudioClip)Resources.Load ("audio/s_0", typeof(AudioClip));
                        bt_click.m_AudioSource.Play ();
                    }
                }
            }
        }   

        if (iShowOkStep == 1) {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f) {
                fShowOkStepCt = 0;

                fShowOkSc = fShowOkSc - Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform> ().localScale = new Vector3 (fShowOkSc, fShowOkSc, fShowOkSc);

                // The dip is clamped to 0.8 before the final growth.
                if (fShowOkSc < 0.8f) {
                    gbShowOk.GetComponent<RectTransform> ().localScale = new Vector3 (0.8f, 0.8f, 0.8f);

                    iShowOkStep = 2;
                    fShowOkStepCt = 0;

                }
            }
        }        

        if (iShowOkStep == 2) {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f) {
                fShowOkStepCt = 0;

                fShowOkSc = fShowOkSc + Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform> ().localScale = new Vector3 (fShowOkSc, fShowOkSc, fShowOkSc);

                // Passing 1.1 snaps the badge to 1, not 1.1, so it settles at normal size.
                if (fShowOkSc > 1.1f) {
                    gbShowOk.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);

                    // No block handles stage 10, so the badge animation stops here.
                    iShowOkStep = 10;
                    fShowOkStepCt = 0;
                }
            }
        }   
    }
}
