/*
 * Runs one grid-walking object through a per-frame state machine in Update. While Main.iRotateStep
 * is 1, it appears on a random main cell after a random delay. It then wanders: it picks a random
 * neighbouring tile, spins that tile in quarter turns until one of its children lines up with a
 * "Cube" child of the current tile, and walks across. Planes it paints are recorded in
 * mOldBackClear and restored by ClearHis. Entering a backColorSel plane that is listed in
 * TouchManager.mListGreen switches it to a chase along the green cells, ending in a blast at the
 * end of the list. Outside code sets iCatchKind and iGblMeet to blast it, freeze it or start the
 * igouziStep sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class rangerNPC : MonoBehaviour
{
    /// <summary>
    /// Current cell as column and row. State 100 derives them from iNPCGrid using index = x *
    /// Main.iHeight + y; both are -1 until the first placement.
    /// </summary>
    int iNowAtX = -1;
    int iNowAtY = -1;
    /// <summary>
    /// Neighbour index chosen in state 0 as the next tile to enter.
    /// </summary>
    int iNowSelGrid = -1;
    /// <summary>
    /// Wander state: 101 delay before appearing, 100 snap to the cell, 10 list open neighbours, 0
    /// pick one, 1 spin the target tile, 2 test the link, 200 spin the own tile when boxed in.
    /// Values with no handler (-10, 3, 2000) leave the wander logic idle.
    /// </summary>
    private int iStepNpcMove;

    float fSub = 2.58f;
    public bool bStop;
    /// <summary>
    /// Set to 1 while the tile just left (gbHisGrid) is being spun back.
    /// </summary>
    private int iStepNpcHis;
    private bool m_bInitNpc;
  

    private float timeHit;
    /// <summary>
    /// One flag per direction, 0 open and 1 closed. Index 0 is row+1, 1 is row-1, 2 is column-1 and
    /// 3 is column+1.
    /// </summary>
    int[] iSzState = new int[4];
    /// <summary>
    /// Packed list of the open direction numbers, filled in state 0 so that a random pick can index
    /// it.
    /// </summary>
    int[] iSzTempState = new int[4];

    string m_soldSel = "";

    /// <summary>
    /// Degrees turned so far on the target tile in state 1; it advances 15 per frame.
    /// </summary>
    private float m_fRotateCount;

    private float m_fRotateCountMain;
    private float m_fRotateCountHis;

    /// <summary>
    /// Tile centre with y forced to 0, used as the second leg of a wander step and as the arrival
    /// point of a chase leg.
    /// </summary>
    private Vector3 vPosTarget_1;
    /// <summary>
    /// Unit vector pointing from the target to this object; movement subtracts it, which steps
    /// toward the target.
    /// </summary>
    private Vector3 vPosDir;
    private GameObject m_tempCkobj;
    private bool m_bMove;
    /// <summary>
    /// Sub-step of a wander walk: 0 heading for the linking child, 1 short pause, 2 heading for the
    /// tile centre.
    /// </summary>
    private int iStepMove;
    private int m_iSzOldID;
    private int m_iOldIDCount;
    private int m_iSzID;
    private float m_fWait;
    private float m_fWaitRt;
    private float fLoopCount;
    private GameObject gbNowSelGrid;
    /// <summary>
    /// Plane under the target tile; its colour decides both whether a link may form and whether the
    /// chase starts.
    /// </summary>
    private GameObject gbNowSelGridBack;
    private GameObject gbNPCGrid;
    private GameObject gbNPCGridBack;
    private GameObject gbHisGrid;
    private float fCatchWait;
    private int iCatchCountNow;
    /// <summary>
    /// Failed spin attempts on the target tile; after the fifth, a new direction is picked.
    /// </summary>
    private int iRotateFindCount;
    /// <summary>
    /// Shared timer for the spawn delay and the freeze countdown. It advances at a tenth of real
    /// time, so a value of 2.5 means 25 seconds.
    /// </summary>
    private float fBoomCount;
    private float fBoomCtMoveSpeed;
    private int m_iIDCount;
    private int m_iSelSub;
    /// <summary>
    /// Walk state: 1 moving across to iManAtGrid, 10 waiting before another spin, -1 idle. Values 3
    /// and 11 have no handler and leave it idle.
    /// </summary>
    private int m_iStepGlb;
    private Vector3 vPosTarget;
    /// <summary>
    /// True once the object has stepped onto the green path; it selects the chase branch in Update.
    /// </summary>
    private bool bFindMain;
    private AudioSource m_AudioSource;
    [SerializeField]
    public bool MainArriveBox;
    private int m_iOldGreenCount;
    /// <summary>
    /// Upper bound of the random spawn delay in fBoomCount units, so 1.5 corresponds to 15 seconds.
    /// </summary>
    private float fYs_Max = 1f;
    private bool bHit;
    public string sMeetobj = "";
    /// <summary>
    /// True while the ice plane shrinks away after a freeze.
    /// </summary>
    private bool bStartronghua;
    private GameObject gbIcePlane;
    private float frhCount;
    /// <summary>
    /// Chase state: 1 aim at the next green cell, 2 approach, 3 pause, 4 arrive and mark, 5 pause,
    /// 100 wait after the final blast. It is -1 while frozen and 101 when finished.
    /// </summary>
    private int iCatchStep = -1;
    /// <summary>
    /// iCatchStep saved when a freeze starts so the thaw can resume it; -1 when no chase step is
    /// parked.
    /// </summary>
    private int iCatchStepOld = -1;
    /// <summary>
    /// Cell occupied before the current one. State 0 refuses it as a destination, so the object
    /// does not step straight back.
    /// </summary>
    private int iHisNPCGrid = -1;
    private int iNPCGrid = -1;
    /// <summary>
    /// Destination cell of the current walk; it becomes iNPCGrid on arrival.
    /// </summary>
    private int iManAtGrid = -1;
    
    /// <summary>
    /// Set to 1 by a kind 0 blast or the hook blast. The reset block then stops both state machines
    /// and sets it to 2.
    /// </summary>
    public int iBoomStep = -1;
    /// <summary>
    /// Kind 2 sets this to 1. At 2 the blast below runs and moves it to 3, so it fires once.
    /// </summary>
    public int igouziStep = -1;
    /// <summary>
    /// Chooses the reaction when iGblMeet is raised: 0 blast, 1 freeze, 2 hook sequence.
    /// </summary>
    public int iCatchKind = -1;
    /// <summary>
    /// Freeze progress: 1 counting down, 2 thawing, -1 not frozen.
    /// </summary>
    int iStopStep = -1;
  
    /// <summary>
    /// Raised to 1 from outside; the next unpaused frame consumes it and resets it to -1.
    /// </summary>
    public int iGblMeet=-1;
    /// <summary>
    /// Rotation of the target tile, captured on each failed link attempt and restored when a freeze
    /// hits.
    /// </summary>
    private Quaternion qSelGridRot;
    private int iIceAtPos = -1;
 
    /// <summary>
    /// Indices of plane tiles painted by this object, each restored by ClearHis. A duplicate index
    /// is simply restored twice.
    /// </summary>
    List<int> mOldBackClear = new List<int>();

    List<int> mFindGreenPath = new List<int>();
    /// <summary>
    /// Position in TouchManager.mListGreen of the next cell to chase to.
    /// </summary>
    private int iAtGreenIndex = -1;

    /// <summary>
    /// True until the first chase leg is aimed. That leg runs at speed 1 and may open the guide.
    /// </summary>
    private bool bFirstFind = true;

    private int iMoveStepCount;
    /// <summary>
    /// Slot of this object's icon in the left panel, taken from TouchManager.iBoomFindCount when
    /// the chase starts.
    /// </summary>
    private int iPlaneIconIndex = -1;

    private GameObject gbLeftBoomPlaneSub;

    private GameObject boomEffect;



    // Start is called before the first frame update
    void Start()
    {
        m_AudioSource = gameObject.GetComponent<AudioSource>();
        // Random delay before the first appearance; state 101 compares fBoomCount against it.
        fYs_Max = Random.Range(0.0f, 1.5f);
        MainArriveBox = false;
        iAtGreenIndex = 0;
        bStartronghua = false;
        // The ice overlay must be a child named "planeback_ice", because .gameObject is read from
        // the Find result directly.
        gbIcePlane = transform.Find("planeback_ice").gameObject;
      
        gbIcePlane.GetComponent<Renderer>().enabled = false;

        // Default chase speed; the first chase leg overrides it with 1.
        fBoomCtMoveSpeed = MainData.Boom_speed;

        bFirstFind = true;

        // One scene-wide effect object shared by every instance. Each blast moves it here before
        // playing it.
        boomEffect = GameObject.Find("boomEffect");
    }
    /// <summary>
    /// Restores every plane this object painted to TouchManager.backColor and resets the matching
    /// tile scale to 0.75, then empties mOldBackClear. The same index addresses both
    /// Main.gbGrid_plane and Main.gbGrid.
    /// </summary>
    void ClearHis()
    {
        float fBiliGreen = 0.75f;
        for (int i = 0; i < mOldBackClear.Count; i++)
        {
            Main.gbGrid_plane[mOldBackClear[i]].GetComponent<Renderer>().material.color = TouchManager.backColor;
            Main.gbGrid[mOldBackClear[i]].transform.localScale = new Vector3(fBiliGreen, fBiliGreen, fBiliGreen);
        }
        mOldBackClear.Clear();
    }
    // Update is called once per frame
    void Update()
    {
        // Paused frames skip everything, so neither timers nor per-frame spin counters advance.
        if (MainData.bGamePause) return;

        fLoopCount += Time.deltaTime;
        if (fLoopCount > 5)
        {
            fLoopCount = 0;
        }
        // Applies only when a chase was parked by a freeze. If the green path is empty or used up,
        // the freeze ends at once and chasing resumes at step 1. Because iAtGreenIndex is not
        // below the count, step 1 then takes its end-of-path blast branch.
        if (iStopStep == 1 || bStartronghua)
        {
            if (iAtGreenIndex > TouchManager.mListGreen.Count || TouchManager.mListGreen.Count <= 0)
            {
                if (iCatchStepOld != -1)
                {
                    iStopStep = -1;
                    bStartronghua = false;
                    iCatchStep = 1;
                    iCatchStepOld = -1;
                    // Puts the ice plane back to the position and scale the thaw starts from.
                    gbIcePlane.transform.localPosition = new Vector3(0, 0.694f, 0);
                    gbIcePlane.transform.localScale = new Vector3(2.65f, 2.65f, 2.65f);
                    gbIcePlane.GetComponent<Renderer>().enabled = false;
                }

            }

        }
        // Thaw: the ice plane slides down in world z at a quarter unit per second while its y
        // scale shrinks at half a unit per second. From the 2.65 reset scale it reaches 0.1 in
        // about 5.1 seconds.
        if (bStartronghua)
        {
            Vector3 vScale = gbIcePlane.transform.position;
            vScale.z -= Time.deltaTime / 2 * 0.5f;
            gbIcePlane.transform.position = vScale;

            vScale = gbIcePlane.transform.localScale;
            vScale.y -= Time.deltaTime * 0.5f;
            gbIcePlane.transform.localScale = vScale;
            if (vScale.y <= 0.1f)
            {
                if (iCatchStepOld != -1)
                {
                    // Resumes the chase step parked at freeze time. Setting iStepNpcMove to 1
                    // restarts the target tile spin for wandering.
                    iCatchStep = iCatchStepOld;
                }
                iCatchStepOld = -1;
                bStartronghua = false;
                gbIcePlane.transform.localPosition = new Vector3(0, 0.694f, 0);
                gbIcePlane.transform.localScale = new Vector3(2.65f, 2.65f, 2.65f);
                gbIcePlane.GetComponent<Renderer>().enabled = false;
                iStepNpcMove = 1;
                ClearHis();
            }
        }
        if (iGblMeet == 1)
        {
            iGblMeet = -1;

            // Kind 0: blast, rewards and then the reset block through iBoomStep.
            if (iCatchKind == 0)
            {
                boomEffect.transform.position = this.transform.position;
                boomEffect.GetComponent<ParticleSystem>().Play();

                // Dropping to y = -10 hides the object under the board instead of destroying it.
                this.transform.position = new Vector3(transform.position.x, -10, transform.position.z);

                GameObject gb = Instantiate(TouchManager.fly_coins_text);
                gb.transform.SetParent(TouchManager.Canvas.transform);
                FlyCoins fc = gb.GetComponent<FlyCoins>();
                fc.vFrom = transform.position;
                // Random.Range with int arguments excludes the maximum, so the coin value is 50 to
                // 99.
                fc.fValue = Random.Range(50, 100);
                fc.istep = 0;

                GameObject gbCC = Instantiate(TouchManager.fly_hp_text);
                gbCC.transform.SetParent(TouchManager.Canvas.transform);
                flyhp flyhpCC = gbCC.GetComponent<flyhp>();
                flyhpCC.vFrom = this.transform.position;
                // With equal int bounds, Random.Range returns that bound, so this is always 1.
                flyhpCC.fValue = Random.Range(1, 1);
                flyhpCC.m_iFont = 70;
                flyhpCC.istep = 1;
                
                ClearHis();
                bHit = true;
                iBoomStep = 1;
            }
            // Freeze: wandering stops because -10 has no handler, the target tile's spin is
            // undone, and the chase step is parked in iCatchStepOld until the thaw.
            if (iCatchKind == 1)
            {
                iStopStep = 1;
                fBoomCount = 0;
                gbIcePlane.GetComponent<Renderer>().enabled = true;
                bHit = true;
                iIceAtPos = iNPCGrid;
                iStepNpcMove = -10;
                m_iStepGlb = -1;
                gbNPCGrid.transform.Rotate(new Vector3(0, 0, -0));
                gbNowSelGrid.transform.localRotation = qSelGridRot;
                gbNowSelGrid.transform.localScale = new Vector3(1, 1f, 1f);

                iCatchStepOld = iCatchStep;
                iCatchStep = -1;
            }
            if (iCatchKind == 2)
            {
                // Starts the hook sequence; the blast itself waits until igouziStep reaches 2.
                igouziStep = 1;
                fBoomCount = 0;
            }
        }
        if (igouziStep == 2)
        {
            igouziStep = 3;
            bHit = true;

            boomEffect.transform.position = this.transform.position;
            boomEffect.GetComponent<ParticleSystem>().Play();

            ShakeCamera.statShake = true;
            this.transform.position = new Vector3(transform.position.x, -10, transform.position.z);

            ClearHis();

            GameObject gb = Instantiate(TouchManager.sp_main_icon);
            gb.transform.SetParent(TouchManager.Canvas.transform);
            FlyText fc = gb.GetComponent<FlyText>();
            fc.vFrom = transform.position;
            // Negative value for a FlyText popup, drawn between MainData.iBoomMini and
            // MainData.iBoomMax.
            fc.fValue = -Random.Range(MainData.iBoomMini, MainData.iBoomMax);
            fc.istep = 0;
            iBoomStep = 1;
        }
        if (iStopStep == 1)
        {
            print("wt " + fBoomCount);
            // At a tenth of real time, the freeze holds for about 25 seconds before the thaw
            // starts.
            fBoomCount += Time.deltaTime * 0.1f;
            if (fBoomCount > 2.5f)
            {
                bStartronghua = true;
                iStopStep = 2;
                fBoomCount = 0;
            }
        }
        // Deferred while the target tile is spinning (state 1) or the own tile is spinning (state
        // 200), and runs once those states move on. Clearing m_bInitNpc lets the spawn block
        // choose a fresh random cell, with a new random delay.
        if (iBoomStep == 1 && iStepNpcMove != 200 && iStepNpcMove != 1)
        {
            ClearHis();
            if (bFindMain)
            {
                // Parks the left-panel icon far off screen.
                gbLeftBoomPlaneSub.GetComponent<RectTransform>().localPosition = new Vector3(-10000, 0, 0);
                mainActor.bFind = false;
            }
            bHit = true;
            iStepNpcMove = -10;
            m_iStepGlb = -1;
            iBoomStep = 2;
            fYs_Max = Random.Range(0.0f, 1.5f);
            bFindMain = false;
            m_bInitNpc = false;
        }

        // bStop hides the renderer every frame and, in the condition below, blocks all movement.
        if (bStop)
        {
            GetComponent<Renderer>().enabled = false;
        }

        
        if (Main.iRotateStep == 1 && !bStop)
        {
            // First run once the board is ready (Main.m_bGridSub): pick a random entry among the
            // first Main.iAddPosMain of Main.m_SzPosMain, then start hidden in the delay state.
            if (!m_bInitNpc && Main.m_bGridSub)
            {
                m_bInitNpc = true;
                iNPCGrid = Main.m_SzPosMain[Random.Range(0, Main.iAddPosMain)];
                gbNPCGrid = Main.gbGrid[iNPCGrid].gameObject;
                // Starts as the current cell, which is never a neighbour, so state 0 refuses no
                // direction on the first step.
                iHisNPCGrid = iNPCGrid;
                GetComponent<Renderer>().enabled = false;
                iStepNpcMove = 101;
            }
            if (iStepNpcMove == 101)
            {
                // The delay lasts fYs_Max / 0.1 seconds; for example, 0.8 gives 8 seconds.
                fBoomCount += Time.deltaTime * 0.1f;
                if (fBoomCount > fYs_Max)
                {
                    fBoomCount = 0;
                    GetComponent<Renderer>().enabled = true;
                    iStepNpcMove = 100;

                    bHit = false;
                }
            }

            if (iStepNpcMove == 100)
            {
                // A destroyed tile compares equal to null in Unity, which sends the object back to
                // respawn.
                if (gbNPCGrid == null)
                {
                    m_bInitNpc = false;
                    iStepNpcMove = -10;
                    return;
                }
                Vector3 vGridPos = gbNPCGrid.transform.position;

                transform.position = vGridPos;
                // Splits the cell index. With Main.iHeight 6 and index 14, the column is 14 / 6 =
                // 2 and the row is 14 - 12 = 2.
                iNowAtX = iNPCGrid / Main.iHeight;
                iNowAtY = iNPCGrid - (iNowAtX * Main.iHeight);
                m_fRotateCountMain = 0;

                gbNPCGridBack = Main.gbGrid_plane[iNPCGrid].gameObject;

                iStepNpcMove = 10;

                bFirstFind = true;
            }
            // All directions start closed. A neighbour opens only if it is inside the board, is
            // not the last green cell and is not TouchManager.iINitGrid; the tile link is tested
            // later.
            if (iStepNpcMove == 10)
            {
                for (int i = 0; i < 4; i++)
                {
                    iSzState[i] = 1;
                }
                int iNextGrid;
                if (iNowAtY + 1 < Main.iHeight)
                {
                    iNextGrid = iNowAtX * Main.iHeight + (iNowAtY + 1);
                    // Short-circuit: an empty list skips the comparison, which would otherwise
                    // read index -1.
                    if (TouchManager.mListGreen.Count <= 0 || iNextGrid != TouchManager.mListGreen[TouchManager.mListGreen.Count - 1])
                    {
                        if (iNextGrid != TouchManager.iINitGrid)
                        {
                            iSzState[0] = 0;
                        }
                    }
                }
                if (iNowAtY - 1 >= 0)
                {
                    iNextGrid = iNowAtX * Main.iHeight + (iNowAtY - 1);
                    if (TouchManager.mListGreen.Count <= 0 || iNextGrid != TouchManager.mListGreen[TouchManager.mListGreen.Count - 1])
                    {
                        if (iNextGrid != TouchManager.iINitGrid)
                        {
                            iSzState[1] = 0;
                        }
                    }
                }

                if (iNowAtX - 1 >= 0)
                {
                    iNextGrid = (iNowAtX - 1) * Main.iHeight + (iNowAtY);
                    if (TouchManager.mListGreen.Count <= 0 || iNextGrid != TouchManager.mListGreen[TouchManager.mListGreen.Count - 1])
                    {
                        if (iNextGrid != TouchManager.iINitGrid)
                        {
                            iSzState[2] = 0;
                        }
                    }
                }
                if (iNowAtX + 1 < Main.iWidth)
                {
                    iNextGrid = (iNowAtX + 1) * Main.iHeight + (iNowAtY);
                    if (TouchManager.mListGreen.Count <= 0 || iNextGrid != TouchManager.mListGreen[TouchManager.mListGreen.Count - 1])
                    {
                        if (iNextGrid != TouchManager.iINitGrid)
                        {
                            iSzState[3] = 0;
                        }
                    }
                }

                iStepNpcMove = 0;
            }
            // Picks uniformly among open directions and closes the one picked, so repeated passes
            // through this state try each direction at most once.
            if (iStepNpcMove == 0)
            {
                int iNowCount = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (iSzState[i] == 0)
                    {
                        iSzTempState[iNowCount] = i;
                        iNowCount++;
                    }
                }
                if (iNowCount > 0)
                {
                    int iSel = Random.Range(0, iNowCount);
                    int iDir = iSzTempState[iSel];
                    switch (iDir)
                    {
                        case 0:
                            iNowSelGrid = iNowAtX * Main.iHeight + (iNowAtY + 1);
                            iSzState[iDir] = 1;
                            break;
                        case 1:
                            iNowSelGrid = iNowAtX * Main.iHeight + (iNowAtY - 1);
                            iSzState[iDir] = 1;
                            break;
                        case 2:
                            iNowSelGrid = (iNowAtX - 1) * Main.iHeight + (iNowAtY);
                            iSzState[iDir] = 1;
                            break;
                        case 3:
                            iNowSelGrid = (iNowAtX + 1) * Main.iHeight + (iNowAtY);
                            iSzState[iDir] = 1;
                            break;
                    }
                    if (iNowSelGrid != -1)
                    {
                        // The previous cell is refused. The state stays 0 and retries next frame
                        // with that direction now closed.
                        if (iNowSelGrid == iHisNPCGrid)
                        {
                            iStepNpcMove = 0;
                        }
                        else
                        {
                            m_fRotateCount = 0;
                            iStepNpcMove = 1;

                            gbNowSelGrid = Main.gbGrid[iNowSelGrid].gameObject;
                            gbNowSelGridBack = Main.gbGrid_plane[iNowSelGrid].gameObject;

                            // Entering a backColorSel plane that appears in the green list starts
                            // the chase, unless TouchManager.bBooming is set.
                            if (gbNowSelGridBack.GetComponent<Renderer>().material.color == TouchManager.backColorSel && !TouchManager.bBooming)
                            {
                                for (int i = 0; i < TouchManager.mListGreen.Count; i++)
                                {
                                    if (TouchManager.mListGreen[i] == iNowSelGrid)
                                    {
                                        ClearHis();
                                        // The initial grid and the green cells before the entry
                                        // point turn grey as already passed.
                                        Main.gbGrid_plane[TouchManager.iINitGrid].gameObject.GetComponent<Renderer>().material.color = Color.gray;
                                        for (int j = 0; j < i; j++)
                                        {
                                            Main.gbGrid_plane[TouchManager.mListGreen[j]].gameObject.GetComponent<Renderer>().material.color = Color.gray;
                                        }
                                        iCatchStep = 1;
                                        m_iStepGlb = -1;
                                        bFindMain = true;

                                        // 2000 has no handler, so wandering stops; bFindMain
                                        // routes later frames to the chase branch.
                                        iStepNpcMove = 2000;
                                        iCatchCountNow = 0;

                                        mainActor.bFind = true;

                                        iAtGreenIndex = i;

                                        // TouchManager.iMeetAtOld keeps the furthest green index
                                        // reached by any chaser.
                                        if (TouchManager.iMeetAtOld < i)
                                        {
                                            TouchManager.iMeetAtOld = i;
                                            TouchManager.bUpdateFlash = true;
                                        }
                                        MainArriveBox = false;

                                        GameObject gbBoom = TouchManager.gbLeftBoomPlane.transform.Find("Boom").gameObject;
                                        gbLeftBoomPlaneSub = Instantiate(gbBoom);

                                        print("this.name   " + this.name);
                                        // The icon name reuses the part after the first '_' of
                                        // this object's name, so the name must contain one.
                                        string[] sNameParts = this.name.Split('_');
                                        gbLeftBoomPlaneSub.name = "gbBoomsub_" + sNameParts[1];
                                        gbLeftBoomPlaneSub.transform.parent = TouchManager.gbLeftBoomPlane.transform;
                                        iPlaneIconIndex = TouchManager.iBoomFindCount;
                                        int iBegin = 425;

                                        // Icons stack downward by 150 per chaser: slot 0 sits at y
                                        // 425 and slot 2 at y 125.
                                        gbLeftBoomPlaneSub.GetComponent<RectTransform>().localPosition = new Vector3(39, iBegin - iPlaneIconIndex * 150, 0);
                                        TouchManager.iBoomFindCount++;
                                        iMoveStepCount = 0;

                                        // A counter parked at y 10000 is moved back on screen.
                                        if (System.Math.Round(TouchManager.gbLeftBoomNum.GetComponent<RectTransform>().anchoredPosition.y) == 10000)
                                        {
                                            TouchManager.gbLeftBoomNum.GetComponent<RectTransform>().anchoredPosition = new Vector2(3.13f, 527.62f);
                                        }

                                        TouchManager.gbLeftBoomNum.transform.Find("num").GetComponent<Text>().text = TouchManager.iBoomFindCount + "";

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No open neighbour, so the object spins its own tile instead.
                    iStepNpcMove = 200;
                }
            }
            // Main.iRotateStep is already 1 here, so the else branch runs exactly when bFindMain
            // is true.
            if (!bFindMain && Main.iRotateStep == 1)
            {
                // Turns the tile just left by -15° per frame for six frames (90°). On the seventh
                // frame it resets that tile's scale and records the current cell as the previous
                // one.
                if (iStepNpcHis == 1)
                {
                    if (gbHisGrid != null)
                    {
                        m_fRotateCountHis += 15f;
                        if (m_fRotateCountHis > 90f)
                        {
                            gbHisGrid.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

                            iStepNpcHis = 0;
                            iHisNPCGrid = iNPCGrid;
                            m_fRotateCountHis = 0;
                        }
                        else
                        {
                            gbHisGrid.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            gbHisGrid.transform.Rotate(new Vector3(0, 0, -15f));
                        }
                    }
                    else
                    {
                        iStepNpcHis = 0;
                        iHisNPCGrid = iNPCGrid;
                        m_fRotateCountHis = 0;
                    }
                }
                // Boxed in: besides the -90° spin, the tile turns +90° whenever timeHit passes one
                // second. After seven frames the state returns to 100 to rescan neighbours.
                if (iStepNpcMove == 200)
                {
                    if (gbNPCGrid == null)
                    {
                        m_bInitNpc = false;
                        iStepNpcMove = -10;
                        return;
                    }
                    timeHit += Time.deltaTime;
                    if (timeHit > 1)
                    {
                        gbNPCGrid.transform.Rotate(new Vector3(0, 0, 90));
                        timeHit = 0;
                    }
                    if (iNPCGrid != -1)
                    {
                        m_fRotateCountMain += 15f;
                        if (m_fRotateCountMain > 90f)
                        {
                            gbNPCGrid = Main.gbGrid[iNPCGrid].gameObject;
                            iStepNpcMove = 100;
                            m_iOldIDCount = 0;
                            gbNPCGrid.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                        }
                        else
                        {
                            gbNPCGrid.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            gbNPCGrid.transform.Rotate(new Vector3(0, 0, -15f));
                        }
                    }
                }
                if (iStepNpcMove == 1)
                {
                    timeHit += Time.deltaTime;
                    if (timeHit > 1)
                    {
                        timeHit = 0;
                    }
                    if (gbNowSelGrid == null)
                    {
                        m_bInitNpc = false;
                        iStepNpcMove = -10;
                        return;
                    }
                    if (iNowSelGrid != -1)
                    {
                        // Six frames of -15° turn the target tile a quarter turn. On the seventh,
                        // its scale returns to 0.75 and the link test runs.
                        m_fRotateCount += 15f;
                        if (m_fRotateCount > 90f)
                        {
                            iStepNpcMove = 2;
                            float fBiliGreen = 0.75f;

                            gbNowSelGrid.transform.localScale = new Vector3(fBiliGreen, fBiliGreen, fBiliGreen);

                        }
                        else
                        {
                            gbNowSelGrid.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            gbNowSelGrid.transform.Rotate(new Vector3(0, 0, -15f));
                        }
                    }
                }
                if (iStepNpcMove == 2)
                {
                    if (gbNPCGrid == null)
                    {
                        m_bInitNpc = false;
                        iStepNpcMove = -10;
                        return;
                    }
                    if (iNowSelGrid != -1)
                    {
                        // The tiles link when any "Cube" child of the current tile lies within 1.2
                        // units of any child of the target tile, and only while the target plane
                        // still has TouchManager.backColor. The last matching pair sets the walk
                        // target.
                        bool bJoined = false;
                        // 3 has no handler, so wandering waits while m_iStepGlb drives either the
                        // walk or the retry.
                        iStepNpcMove = 3;
                        m_iIDCount = 0;
                        foreach (Transform t in gbNPCGrid.transform)
                        {
                            if (t.name == "Cube")
                            {

                                if (gbNowSelGridBack.GetComponent<Renderer>().material.color == TouchManager.backColor)
                                {
                                    foreach (Transform t2 in gbNowSelGrid.transform)
                                    {
                                        if (Vector3.Distance(t.position, t2.position) < 1.2f)
                                        {
                                            bJoined = true;

                                            vPosTarget = t2.transform.position;
                                            vPosDir = transform.position - vPosTarget;
                                            vPosDir.Normalize();
                                            m_bMove = true;
                                            iStepMove = 0;
                                            m_iStepGlb = 1;
                                            iManAtGrid = iNowSelGrid;
                                            gbNowSelGridBack.GetComponent<Renderer>().material.color = TouchManager.backColorSelNPC;
                                            string[] sNameParts = gbNowSelGridBack.name.Split('_');
                                            // Plane names carry their index after '_'; int.Parse
                                            // throws if that part is not a number.
                                            mOldBackClear.Add(int.Parse(sNameParts[1]));
                                        }
                                    }
                                }
                            }
                        }
                        if (!bJoined)
                        {
                            m_iStepGlb = 10;
                        }
                    }
                }
                // m_fWaitRt grows 300 per second, so the retry waits about 1/30 s before another
                // quarter turn.
                if (m_iStepGlb == 10)
                {
                    if (gbNowSelGrid == null)
                    {
                        m_bInitNpc = false;
                        iStepNpcMove = -10;
                        return;
                    }
                    m_fWaitRt += Time.deltaTime * 300f;
                    if (m_fWaitRt > 10f)
                    {
                        m_fWaitRt = 0;
                        m_fRotateCount = 0;
                        iStepNpcMove = 1;
                        m_iStepGlb = 11;

                        iRotateFindCount++;
                        qSelGridRot = gbNowSelGrid.transform.localRotation;
                        // After the fifth failed spin, the tile has been tried in all four
                        // orientations, so another still-open direction is picked.
                        if (iRotateFindCount > 4)
                        {
                            iStepNpcMove = 0;
                            iRotateFindCount = 0;
                        }
                    }
                }
                // Two-leg walk: to the linking child, a brief pause, then to the tile centre.
                if (m_iStepGlb == 1)
                {
                    if (gbNowSelGrid == null)
                    {
                        m_bInitNpc = false;
                        iStepNpcMove = -10;
                        return;
                    }
                    if ((transform.position - vPosTarget).magnitude < 2.05f)
                    {
                        if (iStepMove == 0)
                        {
                            vPosTarget_1 = gbNowSelGrid.transform.position;
                            vPosTarget_1.y = 0;
                            vPosDir = transform.position - vPosTarget_1;
                            vPosDir.Normalize();
                            iStepMove = 1;
                            m_fWait = 0;
                        }
                    }
                    if (iStepMove == 1)
                    {
                        m_fWait += Time.deltaTime * 100f;
                        // Grows 100 per second, so the pause lasts about a hundredth of a second.
                        if (m_fWait > 1f)
                        {
                            iStepMove = 2;
                        }
                    }
                    // The centre has y 0 while the object stays at y 2, so a 3D distance of 2.5
                    // means within 1.5 horizontally (sqrt(2.5² - 2²) = 1.5).
                    if ((transform.position - vPosTarget_1).magnitude < 2.5f)
                    {
                        if (iStepMove == 2)
                        {
                            m_bMove = false;

                            m_iStepGlb = 3;
                            m_fRotateCountHis = 0;

                            iStepNpcHis = 1;

                            // ClearHis also wipes the plane painted in state 2, so the arrival
                            // plane is repainted and recorded again.
                            ClearHis();

                            gbNowSelGridBack.GetComponent<Renderer>().material.color = TouchManager.backColorSelNPC;
                            string[] sNameParts = gbNowSelGridBack.name.Split('_');
                            mOldBackClear.Add(int.Parse(sNameParts[1]));

                            // iHisNPCGrid still names the cell left behind, so that tile gets the
                            // spin-back; it is updated when that spin ends.
                            gbHisGrid = Main.gbGrid[iHisNPCGrid].gameObject;
                            iNPCGrid = iManAtGrid;
                            gbNPCGrid = Main.gbGrid[iNPCGrid].gameObject;
                            iStepNpcMove = 100;
                        }
                    }

                    // Movement stops only during the pause, and y is pinned to 2.
                    if (iStepMove != 1)
                    {
                        transform.position -= Time.deltaTime * vPosDir * 8;
                        transform.position = new Vector3(transform.position.x, 2, transform.position.z);
                    }
                }
            }
            else
            {
                // When the main actor reaches the box, the chase ends with rewards. iCatchStep 101
                // has no handler, and clearing m_bInitNpc lets the object respawn.
                if (TouchManager.MainArriveBox)
                {
                    this.transform.position = new Vector3(transform.position.x, -10, transform.position.z);
                    gbLeftBoomPlaneSub.GetComponent<RectTransform>().localPosition = new Vector3(-10000, 0, 0);

                  
                    ClearHis();

                    ShakeCamera.statShake = true;
                    iCatchStep = 101;
                    m_fWait = 0;

                    bFindMain = false;
                    m_bInitNpc = false;

                    mainActor.bFind = false;
                    GameObject gb = Instantiate(TouchManager.fly_coins_text);
                    gb.transform.SetParent(TouchManager.Canvas.transform);
                    FlyCoins fc = gb.GetComponent<FlyCoins>();
                    fc.vFrom = TouchManager.MainActor.transform.position;
                    // Int Random.Range(-2, 2) gives an offset from -2 to 1.
                    fc.vFrom.x += Random.Range(-2, 2);
                    fc.vFrom.z += Random.Range(-2, 2);
                    fc.fValue = Random.Range(50, 100);
                    fc.istep = 0;

                    GameObject gbCC = Instantiate(TouchManager.fly_hp_text);
                    gbCC.transform.SetParent(TouchManager.Canvas.transform);
                    flyhp flyhpCC = gbCC.GetComponent<flyhp>();
                    flyhpCC.vFrom = TouchManager.MainActor.transform.position;
                    flyhpCC.vFrom.x += Random.Range(-2, 2);
                    flyhpCC.vFrom.z += Random.Range(-2, 2);
                    int jsonid = MainData.ijsonID;
                    if (MainData.iCityOldState == 1)
                    {
                        // The upper bound grows with the map item's lv through integer division:
                        // an lv of 80 adds 2 here and 4 in the other branch.
                        flyhpCC.fValue = Random.Range(1, MainData.taoliHpMax + int.Parse(json.jsonTemp.sMapItem[jsonid].lv) / 40);
                    }
                    else
                    {
                        flyhpCC.fValue = Random.Range(1, MainData.taoliHpMax + int.Parse(json.jsonTemp.sMapItem[jsonid].lv) / 20);
                    }
                    flyhpCC.m_iFont = 70;
                    flyhpCC.istep = 1;
                }

                // Aims at the next green cell; if the path is used up, the object blows up
                // instead.
                if (iCatchStep == 1)
                {
                    if (iAtGreenIndex < TouchManager.mListGreen.Count && TouchManager.mListGreen.Count > 0)
                    {
                        vPosTarget = Main.gbGrid[TouchManager.mListGreen[iAtGreenIndex]].transform.position;
                        vPosDir = transform.position - vPosTarget;
                        vPosDir.Normalize();

                        if (bFirstFind)
                        {
                            bFirstFind = false;

                            // PlayerPrefs.GetInt returns 0 for a missing key, so the guide pauses
                            // the game on first chases until "boom" holds a non-zero value.
                            if (PlayerPrefs.GetInt("boom") == 0)
                            {
                                MainData.bGamePause = true;
                                Main.guide.SendMessage("guide_20_bt");
                            }

                            fBoomCtMoveSpeed = 1f;
                        }
                        else
                        {
                            fBoomCtMoveSpeed = MainData.Boom_speed;
                        }
                        iCatchStep = 2;
                    }
                    else
                    {
                        // End of the path: blast, hide and set TouchManager.bBooming. That flag
                        // also stops chasers from marking cells in step 4 and blocks new chases in
                        // state 0.
                        gbLeftBoomPlaneSub.GetComponent<RectTransform>().localPosition = new Vector3(-10000, 0, 0);

                        boomEffect.transform.position = this.transform.position;
                        boomEffect.GetComponent<ParticleSystem>().Play();


                        this.transform.position = new Vector3(transform.position.x, -10, transform.position.z);
                        ClearHis();

                        // The clip is skipped if one is still playing.
                        if (!m_AudioSource.isPlaying)
                        {
                            m_AudioSource.clip = (AudioClip)Resources.Load("audio/1554", typeof(AudioClip));
                            m_AudioSource.Play();
                        }

                        ShakeCamera.statShake = true;
                        iCatchStep = 100;
                        m_fWait = 0;

                        mainActor.bFind = false;

                        bFirstFind = true;

                        GameObject gb = Instantiate(TouchManager.sp_main_icon);
                        gb.transform.SetParent(TouchManager.Canvas.transform);
                        FlyText fc = gb.GetComponent<FlyText>();
                        fc.vFrom = transform.position;
                        fc.fValue = -Random.Range(MainData.iBoomMini, MainData.iBoomMax);
                        fc.istep = 0;

                        TouchManager.bBooming = true;
                    }

                }
                if (iCatchStep == 100)
                {
                    // Grows 10 per second, so the wait is 2 seconds. Setting Main.iRotateStep to 2
                    // then ends the iRotateStep == 1 block for every instance and requests a path
                    // rebuild.
                    m_fWait += Time.deltaTime * 10;
                    if (m_fWait > 20)
                    {
                        iCatchStep = 101;
                        m_fWait = 0;

                        bFindMain = false;
                        m_bInitNpc = false;

                        Main.iRotateStep = 2;
                        Main.m_bRebuildPath = true;
                    }
                }
                if (iCatchStep == 2)
                {
                    // Near the cell, it sets up the arrival leg to the same cell at y 0. If the
                    // path has shrunk meanwhile, it goes back to step 1.
                    if ((transform.position - vPosTarget).magnitude < 1.8f)
                    {
                        if (TouchManager.mListGreen.Count > 0 && iAtGreenIndex < TouchManager.mListGreen.Count)
                        {
                            vPosTarget_1 = Main.gbGrid[TouchManager.mListGreen[iAtGreenIndex]].transform.position;
                            iCatchCountNow++;
                            vPosTarget_1.y = 0;
                            vPosDir = transform.position - vPosTarget_1;
                            vPosDir.Normalize();
                            m_fWait = 0;
                            iCatchStep = 3;
                        }
                        else
                        {
                            iCatchStep = 1;
                        }
                    }
                    else
                    {
                        transform.position -= Time.deltaTime * vPosDir * fBoomCtMoveSpeed;
                        transform.position = new Vector3(transform.position.x, 2, transform.position.z);
                    }
                }
                if (iCatchStep == 3)
                {
                    // A pause of about a tenth of a second.
                    m_fWait += Time.deltaTime * 10;
                    if (m_fWait > 1)
                    {
                        m_fWait = 0;
                        iCatchStep = 4;
                    }
                }
                if (iCatchStep == 4)
                {
                    // The target is at y 0 and the object at y 2, so arrival needs a horizontal
                    // distance under about 0.45 (sqrt(2.05² - 2²)). While bBooming is set, the
                    // object keeps moving along vPosDir.
                    if ((transform.position - vPosTarget_1).magnitude < 2.05f && !TouchManager.bBooming)
                    {
                        m_bMove = false;
                        if (iAtGreenIndex >= TouchManager.mListGreen.Count)
                        {
                            iCatchStep = 1;
                        }
                        else
                        {

                            // The reached plane turns grey, the index moves to the next green cell
                            // and the icon counter grows. Its scale gains 0.08 only while iValue
                            // is below TouchManager.iBoomFontMaxSize.
                            Main.gbGrid_plane[TouchManager.mListGreen[iAtGreenIndex]].gameObject.GetComponent<Renderer>().material.color = Color.gray;

                            iAtGreenIndex++;

                            if (TouchManager.iMeetAtOld < iAtGreenIndex)
                            {
                                TouchManager.iMeetAtOld = iAtGreenIndex;
                            }
                            TouchManager.bUpdateFlash = true;
                            iCatchStep = 5;

                            iMoveStepCount++;
                            boomScaleEffect bsfc = gbLeftBoomPlaneSub.GetComponent<boomScaleEffect>();
                            if (bsfc.iValue < TouchManager.iBoomFontMaxSize)
                            {
                                bsfc.fOldScale += 0.08f;
                            }
                            bsfc.iValue++;
                            bsfc.bUpdate = true;
                        }
                    }
                    else
                    {
                        transform.position -= Time.deltaTime * vPosDir * fBoomCtMoveSpeed;
                        transform.position = new Vector3(transform.position.x, 2, transform.position.z);
                    }
                }
                // A short pause, then step 1 aims at the next green cell.
                if (iCatchStep == 5)
                {
                    m_fWait += Time.deltaTime * 10;
                    if (m_fWait > 1)
                    {
                        m_fWait = 0;
                        iCatchStep = 1;
                    }
                }
            }
        }
    }
}
