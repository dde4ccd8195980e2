/*
 * Drives one wandering enemy over the rotating tile grid kept by Main, through step counters
 * advanced frame by frame in Update. While Main.iRotateStep is 1, it spawns on a random tile after
 * a random delay. It then picks a random neighbour inside the grid and spins that tile 90 degrees
 * at a time until one of the current tile's "Cube" children lies within 1.2 of one of its
 * children, walks across, and repeats from the new tile. If the chosen neighbour is a highlighted
 * tile on TouchManager.mListGreen, it switches to a chase that follows that list tile by tile,
 * greying each one. The public fields iGblMeet, iCatchKind, igouziStep, iBoomStep and bStop, and
 * the static MainArriveBox, act as one-shot triggers that end in an explosion, a timed freeze or a
 * reset, while tiles it recolours are kept in mOldBackClear for ClearHis to restore.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class HeroNPC : MonoBehaviour {
    /// <summary>
    /// Main wander step: 101 spawn delay, 100 place on tile, 10 open directions, 0 pick a
    /// direction, 1 spin the chosen tile, 2 test the connection, 200 spin its own tile when no
    /// direction is left; -10, 3 and 2000 have no handler here and park the walk.
    /// </summary>
    int iStepNpcMove = 0;
    /// <summary>
    /// 1 while the tile just left is being spun back by 90 degrees, 0 otherwise.
    /// </summary>
    int iStepNpcHis = 0;
    bool m_bInitNpc = false;
    /// <summary>
    /// Seconds accumulator used in steps 1 and 200; in step 200 it turns the NPC's own tile an
    /// extra 90 degrees each time it passes one second.
    /// </summary>
    float timeHit = 0;
    /// <summary>
    /// Each rotation counter grows by 15 per frame while its tile turns -15 degrees: the sixth
    /// frame reaches 90 (6 × -15 = -90 degrees) and the seventh, at 105, ends the spin and restores
    /// scale 1.
    /// </summary>
    float m_fRotateCount = 0;
    float m_fRotateCountMain = 0;
    float m_fRotateCountHis = 0.0f;

    /// <summary>
    /// Column and row of the NPC's tile, from index = column × Main.iHeight + row; with iHeight 5,
    /// tile 13 gives column 2, row 3.
    /// </summary>
    int iNowAtX = -1, iNowAtY = -1;
    int iNowSelGrid = -1;
    float fSub = 2.58f;
    Vector3 vPosTarget_1;
    /// <summary>
    /// One flag per direction (0 row+1, 1 row-1, 2 column-1, 3 column+1): 0 still open to try, 1
    /// off the grid or already tried from this tile.
    /// </summary>
    int[] iSzState = new int[4];
    /// <summary>
    /// Scratch list of the open direction numbers, refilled each time step 0 runs.
    /// </summary>
    int[] iSzTempState = new int[4];
    Vector3 vPosDir;
    GameObject m_tempCkobj = null;
    bool m_bMove;
    /// <summary>
    /// Sub-step of a walk: 0 heading for the connecting child, 1 short pause, 2 heading for the
    /// tile centre.
    /// </summary>
    int iStepMove = 0;
    string m_soldSel = "";
    int m_iSzOldID = -1;
    int m_iOldIDCount = 0;
    int m_iSzID = -1;
    float m_fWait = 0.0f;
    float m_fWaitRt = 0.0f;
    /// <summary>
    /// Spawn delay threshold; fBoomCount rises by 0.1 per second, so a value of 0 to 1.5 means a
    /// wait of 0 to 15 seconds.
    /// </summary>
    float fYs_Max = 1.0f;
    public string sMeetobj = "";
    GameObject gbNowSelGrid;
    GameObject gbNowSelGridBack;

    /// <summary>
    /// Chase step used once bFindMain is set: 1 pick the next list tile, 2 move to it, 3 pause, 4
    /// move to its centre and grey it, 5 pause, 100 wait then end the round, 101 idle.
    /// </summary>
    int iCatchStep = -1;

    GameObject gbNPCGrid;
    GameObject gbNPCGridBack;
    /// <summary>
    /// Tile the NPC came from; step 0 will not choose it as the next tile.
    /// </summary>
    int iHisNPCGrid = -1;
    GameObject gbHisGrid;
    int iNPCGrid = -1;
    /// <summary>
    /// Tile the NPC is walking onto; it becomes iNPCGrid on arrival.
    /// </summary>
    int iManAtGrid = -1;


    float fCatchWait=0;
    int iCatchCountNow = 0;

    /// <summary>
    /// Counts spins of the chosen neighbour that did not connect; the fifth sends step 0 back to
    /// try another direction.
    /// </summary>
    int iRotateFindCount = 0;
    /// <summary>
    /// Shared timer for both the spawn delay (step 101) and the freeze (iStopStep 1), each
    /// resetting it to 0 when it ends.
    /// </summary>
    float fBoomCount = 0;
    public int iBoomStep = -1;
    public int igouziStep = -1;
    /// <summary>
    /// Read when iGblMeet fires: 0 explodes the NPC, 1 freezes it on its tile.
    /// </summary>
    public int iCatchKind = -1;
    /// <summary>
    /// 1 while frozen, 2 after the freeze has ended.
    /// </summary>
    int iStopStep = -1;
    public int iGblMeet = -1;
    /// <summary>
    /// Tile whose back plane got the ice material, so the end of the freeze can find it again.
    /// </summary>
    int iIceAtPos = -1;

    
    /// <summary>
    /// Tile indices whose back plane this NPC recoloured; ClearHis restores them and empties the
    /// list.
    /// </summary>
    List<int> mOldBackClear = new List<int>();

    /// <summary>
    /// MainArriveBox is static and shared by all HeroNPC instances, so each instance's Start clears
    /// it for all of them.
    /// </summary>
    void Start () {
        m_AudioSource = this.gameObject.GetComponent<AudioSource>();
        fYs_Max = Random.Range(0.0f, 1.5f);
        MainArriveBox = false;
        iAtGreenIndex = 0; 
    }
    /// <summary>
    /// Looks up each recorded tile by its GridSub_N and clonePlaneBack_N names and paints it
    /// TouchManager.backColor; an empty list does nothing.
    /// </summary>
    void ClearHis() {
        for (int i=0;i<mOldBackClear.Count;i++){
            GameObject hisGrid = Main.gbGridGroup.transform.Find("GridSub_" + mOldBackClear[i].ToString()).transform.Find("clonePlaneBack_" + mOldBackClear[i].ToString()).gameObject;
            hisGrid.GetComponent<Renderer>().material.color = TouchManager.backColor;

        }
        mOldBackClear.Clear();
    }
    int m_iIDCount = 0;
    int m_iSelSub = 0;
    int m_iStepGlb = 0;
    Vector3 vPosTarget;
    bool bFindMain = false;
    public bool bStop = false;
    AudioSource m_AudioSource;
    /// <summary>
    /// Shared trigger read only during a chase: when set, the NPC explodes and pays out coins, and
    /// the flag is cleared on use.
    /// </summary>
    public static bool MainArriveBox;
    int m_iOldGreenCount = 0;
    bool bHit = false;
    /// <summary>
    /// Checks run in a fixed order each frame, so a step set early can be acted on later in the
    /// same frame; for example, step 10 sets step 0, which picks a direction before the frame ends.
    /// </summary>
    void Update () {
        // Reset at once so each hit is handled a single time.
        if (iGblMeet == 1)
        {
            iGblMeet = -1;
           if( iCatchKind==0)
           {
                // Plays the shared boomEffect at the NPC, drops the NPC to y -10 out of view, and
                // spawns floating coin (50 to 99) and hp (1 or 2) texts, since Unity's integer
                // Random.Range excludes its upper bound.
                GameObject.Find("boomEffect").transform.position = this.transform.position;
                GameObject.Find("boomEffect").GetComponent<ParticleSystem>().Play();
            
                this.transform.position = new Vector3(this.transform.position.x, -10, this.transform.position.z);
                GameObject gbCoins = Object.Instantiate(GameObject.Find("fly_coins_text"));
                gbCoins.transform.SetParent(GameObject.Find("Canvas").transform);
                FlyCoins flyCoins = gbCoins.GetComponent<FlyCoins>();
                flyCoins.vFrom = this.transform.position;
                flyCoins.fValue = Random.Range(50, 100);
                flyCoins.istep = 0;

                GameObject gbHp = Object.Instantiate(GameObject.Find("fly_hp_text"));
                gbHp.transform.SetParent(GameObject.Find("Canvas").transform);
                flyhp flyHp = gbHp.GetComponent<flyhp>();

                flyHp.vFrom = this.transform.position;
                flyHp.fValue = Random.Range(1, 3);
                flyHp.istep = 1;
                ClearHis();
                bHit = true;
                // Hands off to the reset block below, which waits until no spin is in progress.
                iBoomStep = 1;
            }
            if (iCatchKind == 1)
            {
                // Freeze: the current tile's back plane gets the ice material and is raised to y
                // 2.5, the walk and move steps are parked, and iStopStep starts the freeze timer.
                Material mat = Resources.Load<Material>("Materials/Icemask"); 
                GameObject.Find("clonePlaneBack_" + iNPCGrid.ToString()).GetComponent<Renderer>().material = mat;
                iStopStep = 1;
                fBoomCount = 0;
                Vector3 post = GameObject.Find("clonePlaneBack_" + iNPCGrid.ToString()).transform.position;
                post.y = 2.5f;
                bHit = true;
                GameObject.Find("clonePlaneBack_" + iNPCGrid.ToString()).transform.position = post;
                iIceAtPos =iNPCGrid;
                iStepNpcMove = -10;
                m_iStepGlb = -1;
            }
        }
        // Consumed once by moving to 3; hides the NPC, brings the hero panels into view, and sets
        // iCatchStep 100 and iBoomStep 1 so the reset block can run in this same frame.
        if (igouziStep == 2)
        {
            igouziStep = 3;
            this.transform.position = new Vector3(this.transform.position.x, -10, this.transform.position.z);
            ClearHis();
            iCatchStep = 100;
            m_fWait = 0;
            GameObject.Find("hero_back_black").GetComponent<RectTransform>().localPosition = new Vector3(-10, 26, 0);
            GameObject.Find("MeetHeroSel").GetComponent<RectTransform>().localPosition = new Vector3(22, -100, 0);
            iBoomStep = 1;
        }
        if (iStopStep == 1)
        {
            print("wt " + fBoomCount);
            // At 0.1 per second, the freeze lasts 105 seconds (10.5 / 0.1); it then puts the boom
            // material on the frozen plane, lowers it to y 1, and resumes with step 1, spinning
            // the last chosen neighbour again.
            fBoomCount += Time.deltaTime * 0.1f;
            if (fBoomCount > 10.5f)
            {
                iStepNpcMove = 1;
                iStopStep = 2;
                fBoomCount = 0;
                Material mat = Resources.Load<Material>("Materials/boom");
                GameObject.Find("clonePlaneBack_" + iIceAtPos.ToString()).GetComponent<Renderer>().material = mat;
                Vector3 post = GameObject.Find("clonePlaneBack_" + iIceAtPos.ToString()).transform.position;
                post.y = 1;
                GameObject.Find("clonePlaneBack_" + iIceAtPos.ToString()).transform.position = post;
            }
        }
        // Reset is held while a neighbour is spinning (step 1) or the NPC is spinning its own tile
        // (step 200), and iBoomStep 2 stops it repeating; clearing m_bInitNpc makes the next
        // eligible frame respawn the NPC on a new random tile after a new random delay.
        if (iBoomStep == 1  && iStepNpcMove != 200 && iStepNpcMove != 1)
        {
            ClearHis();
            bHit = true;
            iStepNpcMove = -10;
            m_iStepGlb = -1;
            iBoomStep = 2;
            fYs_Max = Random.Range(0.0f, 1.5f); 
            bFindMain = false;
            m_bInitNpc = false;
        }
        // Hides the NPC every frame and also keeps the whole wander and chase block from running.
        if (bStop)
        {
            this.GetComponent<Renderer>().enabled = false;
        }
        if (Main.iRotateStep == 1 && !bStop )
        {
            // Spawn needs Main.m_bGridSub; it picks a tile in 0 to Main.iAddSubCount - 1, also
            // treats it as the history tile, and hides the NPC during the delay.
            if (!m_bInitNpc&& Main.m_bGridSub)
            {
                m_bInitNpc = true;
                iNPCGrid = UnityEngine.Random.Range(0, Main.iAddSubCount );
                gbNPCGrid = Main.gbGridGroup.transform.Find("GridSub_" + iNPCGrid.ToString()).gameObject;
                iHisNPCGrid = iNPCGrid;
                this.GetComponent<Renderer>().enabled = false;
                iStepNpcMove = 101;
            }
            if (iStepNpcMove == 101)
            {
                fBoomCount += Time.deltaTime * 0.1f; 
                if (fBoomCount > fYs_Max)
                {
                    fBoomCount = 0;
                    this.GetComponent<Renderer>().enabled = true;
                    iStepNpcMove = 100;
                    bHit = false;
                }
            }
            if (iStepNpcMove == 100)
            {
                // Unity's bool test on a destroyed object is false, so a tile removed mid-walk
                // sends the NPC back to spawning and ends this frame's Update early; the same
                // check guards steps 200, 1, 2 and the walk.
                if (!gbNPCGrid)
                {
                    m_bInitNpc = false;
                    iStepNpcMove = -10;
                    return;
                }
                Vector3 vPos = gbNPCGrid.transform.position;
                this.transform.position = vPos;
                iNowAtX = iNPCGrid / Main.iHeight;
                iNowAtY = iNPCGrid - iNowAtX * Main.iHeight;

                m_fRotateCountMain = 0;
                gbNPCGridBack = Main.gbGridGroup.transform.Find("GridSub_" + iNPCGrid).transform.Find("clonePlaneBack_" + iNPCGrid).gameObject;

                iStepNpcMove = 10;
            }
            // Opens every direction that stays inside Main.iWidth × Main.iHeight; at a corner tile
            // only two remain open.
            if (iStepNpcMove == 10)
            {
                for (int i = 0; i < 4; i++)
                {
                    iSzState[i] = 1;
                }
                if (iNowAtY + 1 < Main.iHeight)
                {
                    iSzState[0] = 0;
                }
                if (iNowAtY - 1 >= 0)
                {
                    iSzState[1] = 0;
                }
                if (iNowAtX - 1 >= 0)
                {
                    iSzState[2] = 0;
                }
                if (iNowAtX + 1 < Main.iWidth)
                {
                    iSzState[3] = 0;
                }
                iStepNpcMove = 0;
            }
            if (iStepNpcMove == 0)
            {
                // Picks one open direction at random and closes it, so each is tried at most once
                // per tile; if it leads back to iHisNPCGrid the step stays 0 and another is drawn
                // next frame, and once none remain step 200 takes over.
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
                    int iSel = UnityEngine.Random.Range(0, iNowCount);
                    int iDir = iSzTempState[iSel];
                    switch (iDir)
                    {
                        case 0:
                            // Neighbour index: ±1 moves along the row, ±Main.iHeight moves to the
                            // next or previous column.
                            iNowSelGrid = iNowAtX * Main.iHeight + iNowAtY + 1;
                            iSzState[iDir] = 1;
                            break;
                        case 1:
                            iNowSelGrid = iNowAtX * Main.iHeight + iNowAtY - 1;
                            iSzState[iDir] = 1;
                            break;
                        case 2:
                            iNowSelGrid = (iNowAtX - 1) * Main.iHeight + iNowAtY;
                            iSzState[iDir] = 1;
                            break;
                        case 3:
                            iNowSelGrid = (iNowAtX + 1) * Main.iHeight + iNowAtY;
                            iSzState[iDir] = 1;
                            break;
                    }
                    if (iNowSelGrid != -1)
                    {
                        if (iNowSelGrid == iHisNPCGrid)
                        {
                            iStepNpcMove = 0;
                        }
                        else
                        {
                            m_fRotateCount = 0;
                            iStepNpcMove = 1;
                            gbNowSelGrid = Main.gbGridGroup.transform.Find("GridSub_" + iNowSelGrid.ToString()).gameObject;
                            gbNowSelGridBack = gbNowSelGrid.transform.Find("clonePlaneBack_" + iNowSelGrid.ToString()).gameObject;

                            // A neighbour painted backColorSel is on the highlighted path; its
                            // position i in TouchManager.mListGreen becomes the chase's starting
                            // point.
                            if (gbNowSelGridBack.GetComponent<Renderer>().material.color == TouchManager.backColorSel)
                            {
                                for (int i = 0; i < TouchManager.mListGreen.Count; i++)
                                {
                                    if (TouchManager.mListGreen[i] == iNowSelGrid)
                                    {
                                        ClearHis();
                                        // Path tiles before position i are greyed as already
                                        // passed.
                                        for (int j = 0; j < i; j++)
                                        {
                                            GameObject gbNowSelGridBackClear;
                                             GameObject gbNowSelGridClear = Main.gbGridGroup.transform.Find("GridSub_" + TouchManager.mListGreen[j]).gameObject;
                                             gbNowSelGridBackClear = gbNowSelGridClear.transform.Find("clonePlaneBack_" + TouchManager.mListGreen[j]).gameObject;
                                             gbNowSelGridBackClear.GetComponent<Renderer>().material.color = Color.gray;
                                    }
                                        print("wwwwwwwwwwwww"+i);
                                        iCatchStep =1;
                                        m_iStepGlb = -1;
                                        bFindMain = true;
                                        // Step 2000 has no handler, so wandering stops and
                                        // bFindMain routes later frames to the chase branch;
                                        // iMeetAtOld only ever grows.
                                        iStepNpcMove = 2000;
                                        iCatchCountNow = 0;
                                        mainActor.bFind = true;
                                        iAtGreenIndex = i;
                                        if (TouchManager.iMeetAtOld < i)
                                        {
                                            TouchManager.iMeetAtOld = i;
                                            TouchManager.bUpdateFlash = true;
                                        }
                                        MainArriveBox = false;
                                        break;
                                    }
                                }
                            }
                           
                        }
                    }
                }
                else
                {
                    iStepNpcMove = 200;
                }
            }
            if (!bFindMain && Main.iRotateStep == 1)
            { 
                if (iStepNpcHis == 1)
                {
                    if (gbHisGrid)
                    {
                        // Spins the tile just left by -90 degrees over six frames; when done, or
                        // at once if that tile is gone, the current tile becomes the history tile.
                        m_fRotateCountHis += 15.0f;
                        if (m_fRotateCountHis > 90.0f)
                        {
                            gbHisGrid.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            iStepNpcHis = 0;
                            iHisNPCGrid = iNPCGrid;
                            m_fRotateCountHis = 0;
                        }
                        else
                        {
                            gbHisGrid.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            gbHisGrid.transform.Rotate(new UnityEngine.Vector3(0.0f, 0.0f, -15.0f));
                        }
                    }
                    else
                    { 
                        iStepNpcHis = 0;
                         
                        iHisNPCGrid = iNPCGrid;
                        m_fRotateCountHis = 0;
                    }
                }

               

                if (iStepNpcMove == 200)
                {
                    if (!gbNPCGrid)
                    {
                        m_bInitNpc = false;
                        iStepNpcMove = -10;
                        return;
                    }
                    // Stuck with no open direction: the NPC's own tile spins, and after the
                    // 90-degree spin step 100 re-reads the tile and repeats direction selection
                    // with all four directions reopened.
                    timeHit += Time.deltaTime;
                    if (timeHit > 1)
                    {
                        gbNPCGrid.transform.Rotate(new UnityEngine.Vector3(0.0f, 0.0f, 90.0f));
                        timeHit = 0;
                    }
                    if (iNPCGrid != -1)
                    {
                        m_fRotateCountMain += 15.0f;
                        if (m_fRotateCountMain > 90.0f)
                        {
                            gbNPCGrid = Main.gbGridGroup.transform.Find("GridSub_" + iNPCGrid.ToString()).gameObject;
                            iStepNpcMove = 100;
                            m_iOldIDCount = 0;
                            gbNPCGrid.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        }
                        else
                        {
                            gbNPCGrid.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            gbNPCGrid.transform.Rotate(new UnityEngine.Vector3(0.0f, 0.0f, -15.0f));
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

                    if (!gbNowSelGrid)
                    {
                        m_bInitNpc = false;
                        iStepNpcMove = -10;
                        return;
                    }
                    if (iNowSelGrid != -1)
                    {

                        // Same 15-per-frame spin as the others; once it passes 90, step 2 tests
                        // whether the turned neighbour now connects.
                        m_fRotateCount += 15.0f;
                        if (m_fRotateCount > 90.0f)
                        {
                            iStepNpcMove = 2;
                            gbNowSelGrid.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        }
                        else
                        {
                            gbNowSelGrid.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            gbNowSelGrid.transform.Rotate(new UnityEngine.Vector3(0.0f, 0.0f, -15.0f));
                        }
                    }
                }
                if (iStepNpcMove == 2)
                {

                    if (!gbNPCGrid)
                    {
                        m_bInitNpc = false;
                        iStepNpcMove = -10;
                        return;
                    }
                    if (iNowSelGrid != -1)
                    {
                        // Connection needs the neighbour's plane to still show plain backColor and
                        // some "Cube" child of the current tile within 1.2 of any child of the
                        // neighbour; a match sets the walk target to that child, paints the
                        // neighbour backColorSelNPC and records the index after '_' in the plane's
                        // name, and with several matches the last target wins.
                        bool bJoined = false;
                        // Step 3 has no handler, so from here only m_iStepGlb drives the move or
                        // the retry.
                        iStepNpcMove = 3;
                        m_iIDCount = 0;
                        foreach (Transform childTF in gbNPCGrid.transform)
                        {
                           
                            if (childTF.name == "Cube")
                            {
                                if (gbNowSelGridBack.GetComponent<Renderer>().material.color == TouchManager.backColor)
                                {
                                    foreach (Transform callTf in gbNowSelGrid.transform)
                                    {
                                        if (Vector3.Distance(childTF.position, callTf.position) < 1.2f)
                                        {
                                            bJoined = true;
                                            vPosTarget = callTf.transform.position;
                                            vPosDir = this.transform.position - vPosTarget;
                                            vPosDir.Normalize();
                                            m_bMove = true;
                                            iStepMove = 0;
                                            m_iStepGlb = 1;

                                            iManAtGrid = iNowSelGrid;
                                            gbNowSelGridBack.GetComponent<Renderer>().material.color = TouchManager.backColorSelNPC;
                                            string[] sNameParts = gbNowSelGridBack.name.Split('_');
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
              
                // No connection: after a pause (m_fWaitRt grows 300 per second and passes 10 after
                // about 0.034 s), the neighbour is spun another 90 degrees; on the fifth miss,
                // step 0 draws another direction instead.
                if (m_iStepGlb == 10)
                {
                    m_fWaitRt += Time.deltaTime * 300;
                    if (m_fWaitRt > 10)
                    {
                        m_fWaitRt = 0;
                        m_fRotateCount = 0;
                        iStepNpcMove = 1;
                        m_iStepGlb = 11;
                        iRotateFindCount++;

                        if (iRotateFindCount > 4)
                        {
                            iStepNpcMove = 0;
                            iRotateFindCount = 0;
                        }

                    }
                }

                // Two-leg walk at 8 units per second with height pinned to 2: first to the
                // connecting child, then, after a pause of about 0.01 s, to the target tile's
                // centre at y 0.
                if (m_iStepGlb == 1)
                {
                    if (!gbNowSelGrid)
                    {
                        m_bInitNpc = false;
                        iStepNpcMove = -10;
                        return;
                    }
                    if ((this.transform.position - vPosTarget).magnitude < 0.5f && iStepMove == 0)
                    {
                        vPosTarget_1 = gbNowSelGrid.transform.position;
                        vPosTarget_1.y = 0;
                        vPosDir = this.transform.position - vPosTarget_1;
                        vPosDir.Normalize();
                        iStepMove = 1;
                        m_fWait = 0;
                    }
                    if (iStepMove == 1)
                    {
                        m_fWait += Time.deltaTime * 100;
                        if (m_fWait > 1)
                        {
                            iStepMove = 2;
                        }
                    }
                    // The centre target has y 0 while the NPC stays at y 2, so a distance under
                    // 2.05 means a horizontal gap under 0.45 (0.45² + 2² = 2.05²).
                    if ((this.transform.position - vPosTarget_1).magnitude < 2.05f && iStepMove == 2)
                    {
                        
                        m_bMove = false;
                        m_iStepGlb = 3;
                        m_fRotateCountHis = 0;
                        // On arrival the spin-back of the tile left starts, the new tile becomes
                        // the only recoloured one, iManAtGrid is adopted as the current tile, and
                        // the cycle restarts at step 100.
                        iStepNpcHis = 1;
                        ClearHis();

                        gbNowSelGridBack.GetComponent<Renderer>().material.color = TouchManager.backColorSelNPC;

                        string[] sNameParts = gbNowSelGridBack.name.Split('_');
                        mOldBackClear.Add(int.Parse(sNameParts[1]));
                        gbHisGrid = Main.gbGridGroup.transform.Find("GridSub_" + iHisNPCGrid.ToString()).gameObject;
                        iNPCGrid = iManAtGrid;
                        gbNPCGrid = Main.gbGridGroup.transform.Find("GridSub_" + iNPCGrid.ToString()).gameObject;
                        iStepNpcMove = 100;
                    }
                    // Motion pauses only during the short wait; vPosDir points from the target to
                    // the NPC, hence the subtraction.
                    if (iStepMove != 1)
                    {
                        this.transform.position -= Time.deltaTime * vPosDir * 8;
                        this.transform.position = new Vector3(this.transform.position.x, 2.0f, this.transform.position.z);
                    }
                }
               
            }
            else//找到 man
            {
              
                // Ends the chase: explosion, coin text and the NPC hidden below the grid, with
                // chase and spawn flags cleared; iCatchStep 101 has no handler and idles.
                if (MainArriveBox)
                {
                    MainArriveBox = false;
                    GameObject.Find("boomEffect").transform.position = this.transform.position;
                    GameObject.Find("boomEffect").GetComponent<ParticleSystem>().Play();
                        this.transform.position = new Vector3(this.transform.position.x, -10, this.transform.position.z);
                        ClearHis();
                        iCatchStep = 101;
                        m_fWait = 0;
                        bFindMain = false;
                        m_bInitNpc = false;
                        mainActor.bFind = false;
                        GameObject gbCoins = Object.Instantiate(GameObject.Find("fly_coins_text"));
                        gbCoins.transform.SetParent(GameObject.Find("Canvas").transform);
                        FlyCoins flyCoins = gbCoins.GetComponent<FlyCoins>();
                        flyCoins.vFrom = this.transform.position;
                        flyCoins.fValue = Random.Range(50, 100);
                        flyCoins.istep = 0;
                }

                if (iCatchStep == 1)
                {
                    // If another path tile exists, head for it; otherwise the tiles in
                    // mListGreenOld are repainted backColor and appended back onto mListGreen, the
                    // NPC is hidden, the hero panels slide into view and step 100 waits before
                    // ending the round.
                    if (iAtGreenIndex < TouchManager.mListGreen.Count && TouchManager.mListGreen.Count > 0)
                    {
                        vPosTarget = Main.gbGridGroup.transform.Find("GridSub_" + TouchManager.mListGreen[iAtGreenIndex]).position;
                        
                        vPosDir = this.transform.position - vPosTarget;
                        vPosDir.Normalize();
                        iCatchStep = 2;
                    }
                    else
                    {
                        for (int i = 0; i < TouchManager.mListGreenOld.Count; i++)
                        {
                            GameObject gbNowSelGridClear = Main.gbGridGroup.transform.Find("GridSub_" + TouchManager.mListGreenOld[i]).gameObject;
                            GameObject gbNowSelGridBackClear = gbNowSelGridClear.transform.Find("clonePlaneBack_" + TouchManager.mListGreenOld[i]).gameObject;
                            gbNowSelGridBackClear.GetComponent<Renderer>().material.color = TouchManager.backColor;
                            TouchManager.mListGreen.Add(TouchManager.mListGreenOld[i]);
                        }
                        TouchManager.mListGreenOld.Clear();
                        this.transform.position = new Vector3(this.transform.position.x, -10, this.transform.position.z);
                        ClearHis();
                        iCatchStep = 100;
                        m_fWait = 0;
                        mainActor.bFind = false;
                        GameObject.Find("hero_back_black").GetComponent<RectTransform>().localPosition = new Vector3(-10, 26, 0);
                        GameObject.Find("MeetHeroSel").GetComponent<RectTransform>().localPosition = new Vector3(22, -100, 0);
                    }
                }
                if (iCatchStep == 100)
                {
                    // m_fWait grows 10 per second, so passing 20 takes 2 seconds; setting
                    // Main.iRotateStep to 2 then halts this whole block for every HeroNPC.
                    m_fWait += Time.deltaTime*10;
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
                    // Approaches the path tile at 10 units per second with height pinned to 2.
                    if ((this.transform.position - vPosTarget).magnitude < 1.2f)
                    {

                        // Re-checks the index against the list before using it, falling back to
                        // step 1 if it no longer fits.
                        if (TouchManager.mListGreen.Count > 0 && iAtGreenIndex < TouchManager.mListGreen.Count)
                        {
                            vPosTarget_1 = Main.gbGridGroup.transform.Find("GridSub_" + TouchManager.mListGreen[iAtGreenIndex]).transform.position;
                            iCatchCountNow++;
                            vPosTarget_1.y = 0;
                            vPosDir = this.transform.position - vPosTarget_1;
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

                        this.transform.position -= Time.deltaTime * vPosDir * 10;
                        this.transform.position = new Vector3(this.transform.position.x, 2.0f, this.transform.position.z);
                    }
                }
                if (iCatchStep == 3)
                {
                    // Pause of 0.1 s (1 at 10 per second).
                    m_fWait += Time.deltaTime * 10;
                    if (m_fWait > 1)
                    {
                        m_fWait = 0;
                        iCatchStep = 4;
                    }
                }
                if (iCatchStep == 4)
                {
                    // Same 0.45 horizontal arrival rule as the walk; the reached tile is greyed,
                    // the index advances, iMeetAtOld only grows, and bUpdateFlash is raised for
                    // each tile.
                    if ((this.transform.position - vPosTarget_1).magnitude < 2.05f)
                    {
                        m_bMove = false;

                        Main.gbGridGroup.transform.Find("GridSub_" + TouchManager.mListGreen[iAtGreenIndex]).transform.Find("clonePlaneBack_" + TouchManager.mListGreen[iAtGreenIndex]).GetComponent<Renderer>().material.color = Color.gray;
                        iAtGreenIndex++;
                        if (TouchManager.iMeetAtOld < iAtGreenIndex)
                        {
                            TouchManager.iMeetAtOld = iAtGreenIndex;

                        }
                        TouchManager.bUpdateFlash = true;

                        iCatchStep = 5;
                    }
                    else
                    {
                        this.transform.position -= Time.deltaTime * vPosDir * 10;
                        this.transform.position = new Vector3(this.transform.position.x, 2.0f, this.transform.position.z);
                    }
                }
                if (iCatchStep == 5)
                {
                    // One-second pause (10 at 10 per second) before choosing the next path tile.
                    m_fWait += Time.deltaTime * 10;
                    if (m_fWait > 10)
                    {
                        m_fWait = 0;
                        iCatchStep = 1;
                    }

                }
              

            }


            
        }
        

	}
    
    List<int> mFindGreenPath = new List<int>();
    /// <summary>
    /// Position in TouchManager.mListGreen of the next tile to reach during a chase; Start sets it
    /// to 0.
    /// </summary>
    int iAtGreenIndex = -1;
}
