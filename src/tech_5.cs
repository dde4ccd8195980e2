/*
 * Runs a multi-cell rotate-and-connect path on grid_group_2. A click on a "planeback" collider
 * selects a cell, which turns a net quarter turn with a shrink-and-grow animation. After each
 * turn, CheckRotate compares the Cube children of the actor's current cell i_At with those of the
 * next cell, and if they touch, CubeMan walks there. Each arrival increments i_At and runs
 * CheckRotate again, so already-aligned cells are crossed in a row without new clicks. Reaching
 * cell 5 shows and pulses the "do_well" badge and sets bt_click.iStep to 3, which blocks further
 * clicks. The hint marker is moved after turns and connections to point at the next cell to turn.
 */
using UnityEngine;

public class tech_5 : MonoBehaviour
{
    /// <summary>
    /// Uniform scale of the turning cell; reset to 1 per click, lowered in 0.2 steps, then raised
    /// back.
    /// </summary>
    float fScaleCount; 
     int iScalStep;
    GameObject gA;
    GameObject grid_group ;
    /// <summary>
    /// Index of the last clicked cell, parsed from the collider name; -1 before any click.
    /// </summary>
    int m_iFindselGrid;
    float timeHit=0;
    /// <summary>
    /// Degrees turned so far per cell; the 100 slots bound the cell index to 0..99.
    /// </summary>
    float[] m_fRotateCount = new float[100];
    /// <summary>
    /// 1 while a turn is animating, which blocks clicks; 5 after it finishes.
    /// </summary>
    public int m_iKindStop = -1;
    /// <summary>
    /// How many times each cell has been clicked.
    /// </summary>
    int[] iCountClick = new int[100];
    float fRotaCount;
    /// <summary>
    /// Badge pulse phase: -1 idle, 0 growing, 1 shrinking, 2 settling, 10 done.
    /// </summary>
    int iShowOkStep = -1;
    float fShowOkStepCt;
    GameObject gbShowOk;
    GameObject gbMainActor;
    /// <summary>
    /// Cell the actor is walking toward; CheckRotate always sets it to i_At + 1, and -1 means none.
    /// </summary>
    int i_MoveTo = -1;
    /// <summary>
    /// Cell the actor stands on; it grows by one on each arrival, and 5 is the goal.
    /// </summary>
    int i_At = 0;
    /// <summary>
    /// Walk phase: 0 picks the target, 1 moves, 2 stopped.
    /// </summary>
    int i_move_step = 0;
    Vector3 vTempTarget;
    float fShowOkSc = 1;
    GameObject gbtech_5; 
    void Start()
    {
        m_iFindselGrid = -1;
        grid_group = GameObject.Find("grid_group_2");
        fRotaCount = 0;



         gbtech_5 = GameObject.Find("tech_5");
        gbShowOk = gbtech_5.transform.Find("do_well").gameObject;
        iShowOkStep = -1;
        // Hides the badge off-screen until the actor reaches cell 5.
        gbShowOk.GetComponent<RectTransform>().localPosition = new Vector2(20000, 1);
        gbtech_5.transform.Find("click_tip").GetComponent<RectTransform>().localPosition = new Vector2(-201.21f, -29.2f);
        gbMainActor = GameObject.Find("CubeMan");
        // The actor starts on cell 0's world position, so GridMod_0 must exist.
        GameObject gbStartCell = grid_group.transform.Find("GridMod_0").gameObject;
        gbMainActor.transform.position = gbStartCell.transform.position;
        i_MoveTo = -1;
        i_At = 0;
        i_move_step = 0;
    }

    /// <summary>
    /// Returns true when the press is over a UI element. On mobile it uses the first touch's finger
    /// id and gives false with no touches; elsewhere it uses the mouse pointer.
    /// </summary>
    bool IsTouchedUI()
    {
        bool event_ui = false;
        if (Application.isMobilePlatform == true)
        {
            if (Input.touchCount > 0)
            {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    event_ui = true;
                }
            }
        }
        else
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                print("touchedUI ");
                event_ui = true;
            }
        }
        return event_ui;
    }
    // Update is called once per frame
    void Update()
    {
        timeHit += Time.deltaTime;
        // Presses count only after 0.2 s since the last accepted one, never during a turn, and
        // never after the goal has set bt_click.iStep to 3.
        if (timeHit > 0.2f && m_iKindStop != 1 && bt_click.iStep != 3)
        {
            if (
                (Input.GetMouseButtonDown(0)) ||
                (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
               )
            {
                if (IsTouchedUI() == false)
                {
                    // Resets even when the ray misses, so any non-UI press restarts the lockout.
                    timeHit = 0;
                    int iMaskplaneback = LayerMask.GetMask("clonePlaneBack");
                    RaycastHit hit;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, iMaskplaneback))
                    {
                        string sName = hit.transform.name;
                        print("sName  " + sName);
                        if (sName.IndexOf("planeback") != -1)
                        {
                            string[] vSplit = sName.Split('_');
                            // The text after the first underscore must parse as an index from 0 to
                            // 99; otherwise int.Parse throws or the arrays are overrun.
                            m_iFindselGrid = int.Parse(vSplit[1]);
                            m_iKindStop = 1;
                            m_fRotateCount[m_iFindselGrid] = 0;
                            fScaleCount = 1;
                            iCountClick[m_iFindselGrid]++;
                            iScalStep = 0;
                            // Moves the hint off-screen while the cell turns.
                            gbtech_5.transform.Find("click_tip").GetComponent<RectTransform>().localPosition = new Vector2(20000, -292.5f);
                            if (bt_click.m_AudioSource.isPlaying == false)
                            {
                                bt_click.m_AudioSource.clip = (AudioClip)Resources.Load("audio/1-1", typeof(AudioClip));
                                bt_click.m_AudioSource.Play();
                            }
                        }
                    }
                }
            }
        }
        if (m_iKindStop == 1)
        {
            fRotaCount += Time.deltaTime;

            if (fRotaCount > 0.01f)
            {
                fRotaCount = 0;

                if (m_iFindselGrid != -1)
                {
                    int iRotateTStep = 15;
                    m_fRotateCount[m_iFindselGrid] += iRotateTStep;
                    // The turn ends on the eighth tick (120 > 105). Seven ticks of -15 plus the
                    // closing +15 give a net -90 degrees about z.
                    if (m_fRotateCount[m_iFindselGrid] > 105)
                    {
                        m_iKindStop = 5;
                        GameObject gbCell = grid_group.transform.Find("GridMod_" + m_iFindselGrid).gameObject;
                        gbCell.transform.Rotate(new Vector3(0, 0, 90 - 75));

                        // The last animating tick applied about 0.6, so full scale is restored.
                        gbCell.transform.localScale = new Vector3(1, 1, 1);


                        print("gb.transform.localRotation.ToEuler().z " + gbCell.transform.rotation);
                        {
                            GameObject gbLine = grid_group.transform.Find("GridMod_" + m_iFindselGrid).gameObject;
                            // Counts Cube children whose signed world x offset from the cell is
                            // above 0.8 or exactly 0. For example, offsets 1.0 and 0.0 give 2,
                            // while -1.0 and 0.0 give 1. For cell 4, a count of 2 selects one hint
                            // spot and any other count the other.
                            int iCtOnWay = 0;
                            foreach (Transform go1 in gbLine.transform)
                            {
                                if (go1.name == "Cube")
                                {
                                    Vector2 v1 = new Vector2(1.0f, 0.0f);
                                    Vector3 vsub = go1.position - gbLine.transform.position;
                                    Vector2 v2 = new Vector2(vsub.x, vsub.z);
                                    float fdt = (Vector2.Dot(v1, v2));
                                    print("  fdt " + fdt);
                                    if (fdt > 0.8)
                                    {
                                        iCtOnWay++;
                                    }
                                    if (fdt == 0)
                                    {
                                        iCtOnWay++;
                                    }
                                    // Only for cell 0, a Cube offset along x of magnitude over 0.8
                                    // shows the hint at (-55.46, -24.9); otherwise it stays
                                    // hidden.
                                    if (Mathf.Abs(fdt) > 0.8 && m_iFindselGrid == 0)
                                    {
                                        gbtech_5.transform.Find("click_tip").GetComponent<RectTransform>().localPosition = new Vector2(-55.46f, -24.9f);
                                    }
                                }
                            }
                            if (m_iFindselGrid == 4)
                            {
                                if (iCtOnWay == 2)
                                {
                                    gbtech_5.transform.Find("click_tip").GetComponent<RectTransform>().localPosition = new Vector2(231.8f,  241.1f);
                                }
                                else
                                {
                                    gbtech_5.transform.Find("click_tip").GetComponent<RectTransform>().localPosition = new Vector2(57.3f, 241.1f);
                                }
                            }
                        }
                        print("AAAAAAAAAAA");
                        // Unlike a both-cells rule, every finished turn here primes the badge
                        // scale and plays the turn sound.
                        fShowOkSc = 0.3f;
                        if (bt_click.m_AudioSource.isPlaying == false)
                        {
                            bt_click.m_AudioSource.clip = (AudioClip)Resources.Load("audio/10861", typeof(AudioClip));
                            bt_click.m_AudioSource.Play();
                        }
                        // Below cell 5, the connection check decides whether to walk on. At 5 or
                        // more, the pulse restarts with the success sound. Both paths end this
                        // frame's Update.
                        i_MoveTo = -1;
                        if (i_At < 5)
                        {
                            CheckRotate();
                            return;
                        }
                        else
                        {
                            if (bt_click.m_AudioSource.isPlaying == false)
                            {
                                bt_click.m_AudioSource.clip = (AudioClip)Resources.Load("audio/s_0", typeof(AudioClip));
                                bt_click.m_AudioSource.Play();
                            }
                            // The badge's position is not changed here; it stays wherever the goal
                            // arrival put it.
                            iShowOkStep = 0;
                            return;
                        }
                    }
                    else
                    {
                        GameObject gbCell = grid_group.transform.Find("GridMod_" + m_iFindselGrid).gameObject;

                        gbCell.transform.localScale = new Vector3(fScaleCount, fScaleCount, fScaleCount);
                        gbCell.transform.Rotate(new Vector3(0, 0, -iRotateTStep));
                        if (iScalStep == 0)
                        {
                            if (fScaleCount > 0.2f)
                            {
                                fScaleCount -= 0.2f;
                            }
                            else
                            {
                                iScalStep = 1;
                            }
                        }
                        if (iScalStep == 1)
                        {
                            fScaleCount += 0.2f;
                            if (fScaleCount > 1)
                            {
                                fScaleCount = 1;
                                iScalStep = 2;
                            }
                        }


                    }
                }


            }
        }
        // Walks only while a target is set and not yet reached; since the target is always i_At +
        // 1, the forward branch is the one taken.
        if (i_MoveTo != -1 && i_MoveTo != i_At)
        {
            if (i_move_step == 0)
            {
                if (i_MoveTo > i_At)
                {
                    // GridMod_(i_At + 1) must exist, or .gameObject on the missing child throws.
                    GameObject gbLine = grid_group.transform.Find("GridMod_" + (i_At + 1)).gameObject;
                    vTempTarget = gbLine.transform.position;
                }
                else
                {
                    GameObject gbLine = grid_group.transform.Find("GridMod_" + (i_At - 1)).gameObject;
                    vTempTarget = gbLine.transform.position;
                }
                i_move_step = 1;
            }
            if (i_move_step == 1)
            {
                // Moves at 4 units per second; the facing is kept horizontal by zeroing y.
                float fRealSpeed = 4 * Time.deltaTime;
                gbMainActor.transform.localPosition = Vector3.MoveTowards(gbMainActor.transform.localPosition, vTempTarget, fRealSpeed);

                Vector3 vTo = vTempTarget - gbMainActor.transform.localPosition;
                vTo.Normalize();
                vTo.y = 0;
                gbMainActor.transform.forward = vTo;
                float fdis = Vector3.Distance(gbMainActor.transform.localPosition, vTempTarget);
                // Arrival within 0.5 advances i_At and plays the step sound if the source is idle.
                if (fdis < 0.5f)
                {
                    print("arive " + fdis);
                    i_At++;
                    if (bt_click.m_AudioSource.isPlaying == false)
                    {
                        bt_click.m_AudioSource.clip = (AudioClip)Resources.Load("audio/10861", typeof(AudioClip));
                        bt_click.m_AudioSource.Play();
                    }
                    // Halts the walk; CheckRotate on the next line resets this to 0 when the
                    // following cell also touches, which chains the walk.
                    i_move_step = 2;
                    if (i_At < 5)
                    {
                        CheckRotate();
                    }
                    else
                    {
                        // At cell 5 the badge is shown and pulsed. The success clip is assigned
                        // and played without the isPlaying check, so it cuts off any clip that is
                        // playing.
                        gbShowOk.GetComponent<RectTransform>().localPosition = new Vector2(38, -432);
                        iShowOkStep = 0;

                        bt_click.m_AudioSource.clip = (AudioClip)Resources.Load("audio/s_0", typeof(AudioClip));
                        bt_click.m_AudioSource.Play();
                        bt_click.iStep = 3;
                    }
                    
                }
            }

        }

        // The pulse changes the scale by deltaTime*5 per tick. At 60 fps that is ≈0.083 per frame,
        // so it takes about 11 frames to grow from 0.3 past 1.2.
        if (iShowOkStep == 0)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.012f)
            {
                fShowOkStepCt = 0;
                fShowOkSc += Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc > 1.2f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    iShowOkStep = 1;
                    fShowOkStepCt = 0;
                }
            }
        }
        // Shrinks until the scale falls below 0.8, then clamps to 0.8.
        if (iShowOkStep == 1)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f)
            {
                fShowOkStepCt = 0;
                fShowOkSc -= Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc < 0.8f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    iShowOkStep = 2;
                    fShowOkStepCt = 0;
                }
            }
        }
        // Grows past 1.1, then settles at 1. Phase 10 matches no branch, which ends the pulse.
        if (iShowOkStep == 2)
        {
            fShowOkStepCt += Time.deltaTime;
            if (fShowOkStepCt > 0.01f)
            {
                fShowOkStepCt = 0;
                fShowOkSc += Time.deltaTime * 5;
                gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
                if (fShowOkSc > 1.1f)
                {
                    gbShowOk.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                    iShowOkStep = 10;
                    fShowOkStepCt = 0;
                }
            }
        }
    }
    /// <summary>
    /// Checks only the pair of cells i_At and i_At + 1, so both must exist under grid_group_2. Any
    /// Cube pair closer than 1.2 in world space sets the next target, restarts the walk at step 0,
    /// and repositions the hint. With no such pair the fields are left as they were and the actor
    /// stays put.
    /// </summary>
    void CheckRotate()
    {
        int i =i_At;
        {
            GameObject gbLine = grid_group.transform.Find("GridMod_" + (i)).gameObject;
            foreach (Transform go1 in gbLine.transform)
            {
                if (go1.name == "Cube")
                {
                    print("+ (i + 1)"+(i+1));
                    foreach (Transform go2 in grid_group.transform.Find("GridMod_" + (i + 1)).gameObject.transform)
                    {
                        if (go2.name == "Cube")
                        {
                            if (Vector3.Distance(go1.position, go2.position) < 1.2f)
                            {
                                gbtech_5.transform.Find("click_tip").GetComponent<RectTransform>().localPosition = new Vector2(-20000, -292.5f);
                                print("666666666666666");
                                i_MoveTo = i + 1;
                                i_move_step = 0;
                                print("m_iFindselGrid " + m_iFindselGrid);
                                // The hint spot depends on the last clicked cell, not on i_At.
                                // During a chained arrival it still reflects the click that
                                // started the chain. Several touching pairs just repeat the same
                                // assignments.
                                if (m_iFindselGrid == 1)
                                {
                                    gbtech_5.transform.Find("click_tip").GetComponent<RectTransform>().localPosition = new Vector2(57.3f, -24.9f);
                                }
                                if (m_iFindselGrid == 2)
                                {
                                    gbtech_5.transform.Find("click_tip").GetComponent<RectTransform>().localPosition = new Vector2(57.3f, 105);
                                }
                                if (m_iFindselGrid == 3)
                                {
                                    gbtech_5.transform.Find("click_tip").GetComponent<RectTransform>().localPosition = new Vector2(57.3f, 241.1f);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
