/*
 * Runs the AI for one side's soldier groups against the opposing groups held in op_soldier. All of
 * its state sits in the static GroupState table and the center list m_gbCenterEnm. On each
 * unpaused frame Update moves the flag icons, then pairs every "wait" group with the nearest
 * opposing group and writes the attack targets on both sides. Depending on how many of its
 * soldiers are attacking, a group either chases the densest cluster of the foe (UpdateTargetPos)
 * or holds a spot behind the meeting point (UpdateTargetPosWait). Both paths end in
 * UpdateFormation, which steers the group's NavMeshAgent center and hands each soldier a slot,
 * from a grid or from DrawLine's drawn points.
 */
using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharp;
using System.Runtime.InteropServices;
using UnityEngine.AI;

/// <summary>
/// Most fields are static and Start resets them, so enabling a second instance reinitialises the
/// group table and counters that every instance shares.
/// </summary>
public class enm_Ctl_AI : MonoBehaviour {

    #region 弓兵射箭类
    /// <summary>
    /// One record per group. It holds up to 110 soldier slots, and a slot can be null once its
    /// soldier is gone, so every loop checks each entry up to isdCount.
    /// </summary>
    public 	class GroupState
    {
        /// <summary>
        /// Parallel to m_Navsoldier_enm: the same index refers to the same soldier in both arrays.
        /// </summary>
        public GameObject[] m_gbList = new GameObject[110];
        public Navsoldier_enm[] m_Navsoldier_enm = new Navsoldier_enm[110];
        public string sGroupName;
        public bool     isFormation;
        public Vector3  vPosStart;
        public Vector3  vPosFlag;
        public int      isdCount;
        /// <summary>
        /// Destination set by UpdateTargetPos or UpdateTargetPosWait and passed to UpdateFormation;
        /// UpdateIconPos also compares the flag against it to stop the icon.
        /// </summary>
        public Vector3  vTargetPos;

        //攻击相关
        public int iAttackCount;
        public int iFindGroupIndex;
        /// <summary>
        /// Number of soldiers in "attack" status (6 by default) at which Update stops chasing and
        /// switches the group to holding a position.
        /// </summary>
        public int iAttackCountMax;
        public Vector3 vAttackMoveDir;

        public bool bCanAddAttack;
        /// <summary>
        /// Opposing group index as a string, or "" for none; UpdateFormation reads it for
        /// "enm_gongjian" groups to decide whether the center may move.
        /// </summary>
        public string attackGroupIndex;

        /// <summary>
        /// While true, UpdateIconPos keeps repositioning the flag icon; it is cleared once the flag
        /// anchor comes within 0.2 of the target offset.
        /// </summary>
        public bool     bFlagMove;
        public bool     bAdjustGroup;
        /// <summary>
        /// Set by UpdateTargetPos when it picks a target. Update then runs UpdateFormation once, no
        /// sooner than 1.5 s after the last adjustment, and clears the flag.
        /// </summary>
        public bool     bMoveToTarget;
        public float    iArrowCountMax;
        public float    iArrowCountMaxDef;
        public int      iArrowUseCount;
        public int      iArrowMax;

        public float fHPCount;
        public float fHPCountMax;

        public int iGroupIndex;
        /// <summary>
        /// Time.fixedTime of the last formation adjustment. Starting at -5000 lets the first 1.5 s
        /// throttle check pass at once.
        /// </summary>
        public float fdeltaAdjust;

        /// <summary>
        /// An x of -1000 is the sentinel for "not computed"; Update writes it back when no soldier
        /// is attacking.
        /// </summary>
        public Vector3 vMeetPos;
        /// <summary>
        /// Unit direction from vSelfPos toward vMeetPos. While x is -1000, UpdateTargetPosWait
        /// recomputes it before placing the group.
        /// </summary>
        public Vector3 vMeetPosDir;
        /// <summary>
        /// Written by UpdateSelfPos: the position of the sampled own soldier with the most same-tag
        /// neighbours within 4 units.
        /// </summary>
        public Vector3 vSelfPos;

        /// <summary>
        /// Accumulates deltaTime while the group is at its attack maximum and is compared with
        /// fListspeedWait. The constructor leaves fListspeedWait at 0, so at that default the wait
        /// fires on the first accumulated frame.
        /// </summary>
        public float fAdjustCount;
        public float fListspeedWait;

        /// <summary>
        /// When true, Update calls UpdateTargetPosWait on the next scan regardless of the attack
        /// count, then clears the flag.
        /// </summary>
        public bool bInitMeetPos;
        /// <summary>
        /// Set while chasing. It enables retargeting at 1.5 s intervals until the attack count
        /// reaches iAttackCountMax.
        /// </summary>
        public bool bCheckMeet;

        public int iAliveCount = 0;

        /// <summary>
        /// Object carrying the group's NavMeshAgent. UpdateFormation steers it, and Update skips
        /// icon work for groups where it is null.
        /// </summary>
        public GameObject gbCenter;
        public GameObject gbflag_Icon;
        public GameObject gbflag_Icon_Process;

        /// <summary>
        /// The engagement scan only pairs groups whose status is exactly "wait".
        /// </summary>
        public string sStrStatus;

        /// <summary>
        /// A value above 0 starts a timer; after 3 s the "cir_attch" marker is hidden by moving it
        /// far off screen and the timer returns to 0.
        /// </summary>
        public float fcountIconAtk;
        public GroupState()
        {
            fcountIconAtk = 0;
            iArrowMax = 0;
            iAttackCount = 0;
            attackGroupIndex = "";
            bCanAddAttack = true;
            
            bFlagMove = false;
            bAdjustGroup = false;
            bMoveToTarget = false;

            //攻击相关
           
            iAttackCountMax = 6;
            iArrowUseCount = 0;
            fHPCountMax = 10;

            fdeltaAdjust = -5000;
            iFindGroupIndex = -1;

            vMeetPos.x = -1000;
            vMeetPosDir.x = -1000;
            bInitMeetPos = false;
            bCheckMeet = false;

            gbCenter = null;
            gbflag_Icon = null;
            gbflag_Icon_Process = null;
            sStrStatus = "";
        }

    };
    #endregion

    /// <summary>
    /// Pairs a soldier with its distance to the formation target so UpdateFormation can order
    /// soldiers nearest-first.
    /// </summary>
    struct MoveObjTemp
    {
        public float fdis;
        public GameObject obj;
    }

    // Use this for initialization
    void Start()
    {
        
        // Fills all 50 slots of the static table, so any group index used later must stay below
        // 50.
        for (int a = 0; a < 50; a++)
        {
            sGroupState[a] = new GroupState();
             
        }


        iCountcenter = 0;
        fCheckTimeCount = 0.1f;
        // Canvas whose size maps screen positions to icon coordinates; UpdateIconPos looks it up
        // again if it is missing.
        canvas = GameObject.Find("CanvasFlag");
        fUpdateIcon = 0;
        fUpdateIconPro = 0;

        
        iCheckGroupIndex = -1;
        iSceneSDCount = 0;
        m_iSdenmCount = 0;
        iGroupCount = 10;
        iAddAllGroup = 0;
        attackGroupIndex = "";
        fckCount = 0;
        iCountcenter = 0;
        m_bUpdateCenter = false;
        m_sUpdateManlTarget = "";
        // This later assignment overrides the 0.1 set above. With an interval of 0, fckCount
        // exceeds it on every frame that has elapsed time, so the engagement scan runs each
        // unpaused frame.
        fCheckTimeCount = 0;
        m_iSdKillCount = 0;
        m_iMaxenmSd = 500;
        iSoldierCount = 0;
    }
    /// <summary>
    /// Indexed by center index b: the distance to the opposing group that b has currently claimed,
    /// or 10000 when it has none.
    /// </summary>
    float[] disPlayer = new float[100];
    /// <summary>
    /// Indexed by center index b: the opposing group index claimed by b, or -1 when it has none.
    /// </summary>
    int[] disEnmGroup = new int[100];
    /// <summary>
    /// True when b's claimed group lies within distestFight; only such pairs set attackGroupIndex.
    /// </summary>
    bool[] bNearFight = new bool[100];
    float[] disEnmMin = new float[5];
    int[] disEnmMinID = new int[5];
    // Update is called once per frame
    void Update()
    {
        // While paused, neither icons nor AI advance.
        if (MainData.bGamePause)
        {
            return;
        }
        // The icon refresh fires when deltaTime×80 accumulates past 1. At 60 fps (dt≈0.0167) that
        // gives 1.33, so it runs every frame; at 200 fps (dt=0.005) it gives 0.4 per frame, so it
        // runs every third frame.
        fUpdateIcon += Time.deltaTime * 80;
        if (fUpdateIcon > 1)
        {
            fUpdateIcon = 0;
            // The icon pass runs before the finish and load checks below, so flags keep tracking
            // even after the fight ends.
            for (int a = 0; a < iAddAllGroup; a++)
            {
                if (sGroupState[a].gbCenter!=null)
                {
                    UpdateIconPos(a);
                    if (sGroupState[a].bMoveToTarget == true)
                    {
                        if (InitFightMap.bFinishFight == false)
                        {
                            // Throttles formation changes to one per 1.5 s of fixed time per
                            // group. The formation update here consumes the bMoveToTarget request.
                            if ((Time.fixedTime - sGroupState[a].fdeltaAdjust) > 1.5f)
                            {
                                sGroupState[a].bMoveToTarget = false;
                                // The group index goes in as a string because UpdateFormation
                                // takes a '|'-separated list of indices.
                                UpdateFormation(a + "", sGroupState[a].vTargetPos, true);
                                sGroupState[a].fdeltaAdjust = Time.fixedTime;

                            }
                        }
                    }

                }
            }
        }
        // Once the fight is finished, or before the map has loaded, only the icon pass above runs.
        if (InitFightMap.bFinishFight)
        {
			return;
        }
        if (InitFightMap.bLoadOk == false)
        {
            return;
        }
        fckCount += Time.deltaTime;
        if (fckCount > fCheckTimeCount)
        {
            fckCount = 0;
            if (true)
            {
                #region 检查射箭敌人范围
                // Clears the pairing tables for all 100 slots before every scan, so pairings never
                // carry over between scans.
                for (int i = 0; i < 100; i++)
                {
                    disPlayer[i] = 10000;
                    disEnmGroup[i] = -1;
                    bNearFight[i] = false;
                }
                bool bFind = false;
                // The outer loop runs over the opposing groups; the inner loop over this side's
                // centers. A group a is handed to progressively closer centers as b advances.
                for (int a = 0; a < op_soldier.iAddAllGroup; a++)
                {
                    // Closest center distance found so far for opposing group a. A later center b
                    // must beat it, or sampling for that b stops.
                    float fmin = 10000;
                    // Both limits are 30, so any contact within check range also counts as a near
                    // fight.
                    float maxCheckDis = 30;
                    float distestFight = 30;
                    if (true)
                    {
                        for (int b = 0; b < iCountcenter; b++)
                        {
                            if (m_gbCenterEnm[b] != null)
                            {
                                if (sGroupState[b].sStrStatus == "wait")
                                {
                                    float fdis = 0;
                                    int iCenterIndex = int.Parse(m_gbCenterEnm[b].name.Split('_')[2]);
                                    // Opposing group a is only considered while its center object,
                                    // named sGroupName+"Center_"+a under gbCubeCenterGroup,
                                    // exists.
                                    Transform trPlayerCenter =
                                    InitFightMap.gbCubeCenterGroup.transform.Find(op_soldier.sGroupState[a].sGroupName + "Center_" + a);
                                    if (trPlayerCenter)
                                    {
                                        {
                                            int ids = 0;
                                            // Samples at most the first five live soldiers of the
                                            // opposing group to bound the cost of the scan.
                                            for (int cs = 0; cs < op_soldier.sGroupState[a].isdCount; cs++)
                                            {

                                                GameObject gbSdTemp = op_soldier.sGroupState[a].m_gbList[cs];
                                                if (gbSdTemp)
                                                {
                                                    ids++;
                                                    if (ids > 5)
                                                    {
                                                        break;
                                                    }
                                                    fdis = Vector3.Distance(m_gbCenterEnm[b].transform.position, gbSdTemp.transform.position);
                                                    // The first sampled soldier within 30 decides the
                                                    // distance for this b; the break at the end of the
                                                    // block stops further sampling.
                                                    if (fdis < maxCheckDis)
                                                    {
                                                        if (fdis >= fmin)
                                                        {
                                                            break;
                                                        }
                                                        bFind = true;
                                                        bool bGrab = false;
                                                        // Stealing a target: if another center find already
                                                        // holds group a at a greater distance, that claim is
                                                        // dropped and b takes a. For example, if center 0
                                                        // holds group 2 at 20 and center 3 sees group 2 at
                                                        // 12, then disEnmGroup[0] becomes -1 and
                                                        // disEnmGroup[3] becomes 2.
                                                        for (int find = 0; find < iCountcenter; find++)
                                                        {
                                                            if (disEnmGroup[find] == a && fdis < disPlayer[find])
                                                            {
                                                                //抢夺目标

                                                                bNearFight[b] = false;
                                                                disEnmGroup[find] = -1;
                                                                if (fdis < distestFight)
                                                                {
                                                                    bNearFight[b] = true;
                                                                }
                                                                disPlayer[b] = fdis;
                                                                disEnmGroup[b] = a;
                                                                bGrab = true;

                                                            }
                                                        }
                                                        // Without a steal, b switches to a only when a is
                                                        // closer than whatever b already holds.
                                                        if (bGrab == false)
                                                        {
                                                            if (fdis < disPlayer[b])
                                                            {
                                                                if (fdis < distestFight)
                                                                {
                                                                    bNearFight[b] = true;
                                                                }
                                                                disPlayer[b] = fdis;
                                                                disEnmGroup[b] = a;
                                                            }
                                                        }

                                                        // Raises the bar for group a, so later centers must
                                                        // come even closer to claim it.
                                                        fmin = fdis;

                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    continue;
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                // Applies the pairings. Centers left at -1 get no targeting or movement this scan.
                for (int b = 0; b < iCountcenter; b++)
                {
                    if (disEnmGroup[b] != -1)
                    {
                        if (bNearFight[b])
                        {
                            sGroupState[b].attackGroupIndex = "" + disEnmGroup[b];
                            // The opposing group is pointed back at b only if it is not attacking
                            // a wall and its status is not "movenull", "movetarget" or "robFlag";
                            // its front target is cleared at the same time.
                            if (op_soldier.sGroupState[disEnmGroup[b]].attackWallIndex == "")
                            {
                                if (op_soldier.sGroupState[disEnmGroup[b]].sStrStatus != "movenull" &&
                                    op_soldier.sGroupState[disEnmGroup[b]].sStrStatus != "movetarget" &&
                                    op_soldier.sGroupState[disEnmGroup[b]].sStrStatus != "robFlag")
                                {
                                    op_soldier.sGroupState[disEnmGroup[b]].attackGroupIndex = "" + b;
                                    op_soldier.sGroupState[disEnmGroup[b]].attackFrontIndex = "";
                                }
                            }

                        }

                        //统计攻击人员数量
                        int iAttck = 0;
                        // Counts this group's soldiers whose Navsoldier_enm status is "attack";
                        // null slots and null components are skipped.
                        for (int a = 0; a < sGroupState[b].isdCount; a++)
                        {
                            if (sGroupState[b].m_gbList[a] != null)
                            {
                                Navsoldier_enm nv = sGroupState[b].m_Navsoldier_enm[a];
                                if (nv != null)
                                {
                                    if (nv.StrStatus == "attack")
                                    {
                                        iAttck++;
                                    }
                                }
                            }
                        }
                        sGroupState[b].iAttackCount = iAttck;
                        //统计战斗中人数
                        if (sGroupState[b].iAttackCount >= sGroupState[b].iAttackCountMax || sGroupState[b].bInitMeetPos == true)
                        {
                            sGroupState[b].fAdjustCount += Time.deltaTime;
                            if (sGroupState[b].fAdjustCount > sGroupState[b].fListspeedWait || sGroupState[b].bInitMeetPos == true)
                            {
                                sGroupState[b].bInitMeetPos = false;
                                sGroupState[b].fAdjustCount = 0;
                                UpdateTargetPosWait(disEnmGroup[b] + "", b);
                            }
                        }
                        else
                        {
                            //强制重新计算冲锋方向
                            if (sGroupState[b].iAttackCount <= 0)
                            {

                                sGroupState[b].vMeetPosDir.x = -1000;
                                sGroupState[b].vMeetPos.x = -1000;
                            }
                            sGroupState[b].bCheckMeet = true;
                            // Chasing branch: aims at the densest spot of the opposing group.
                            // UpdateTargetPos only sets bMoveToTarget and moves nothing itself.
                            UpdateTargetPos(disEnmGroup[b] + "", b);

                        }
                        if (sGroupState[b].bCheckMeet == true)
                        {
                            // While bCheckMeet is set, the chase target and formation are
                            // refreshed at most every 1.5 s.
                            if ((Time.fixedTime - sGroupState[b].fdeltaAdjust) > 1.5f)
                            {
                                UpdateTargetPos(sGroupState[b].attackGroupIndex, b);
                                UpdateFormation(b + "", sGroupState[b].vTargetPos, true);
                                sGroupState[b].fdeltaAdjust = Time.fixedTime;

                            }
                            //摆好位置，停止更新
                            if (sGroupState[b].iAttackCount >= sGroupState[b].iAttackCountMax)
                            {
                                sGroupState[b].bCheckMeet = false;
                                UpdateTargetPosWait(sGroupState[b].attackGroupIndex, b);
                            }
                        }


                    }
                }
                #endregion
            }
        }
    }
    /// <summary>
    /// Follows the first live soldier with the group's flag icon, converting its world position
    /// into canvas-local coordinates. Does nothing unless bFlagMove is set.
    /// </summary>
    void UpdateIconPos(int iGroupIndex)
    {
        if (sGroupState[iGroupIndex].bFlagMove)
        {
            Vector3 vpos = Vector3.zero;
            string sTagOrg = sGroupState[iGroupIndex].sGroupName;//tag，当前1队
            GameObject gbTest = null;
            // The first non-null slot serves as the anchor; with no live soldier the icon is left
            // where it is.
            for (int a = 0; a < sGroupState[iGroupIndex].isdCount; a++)
            {
                GameObject gbFind = sGroupState[iGroupIndex].m_gbList[a];
                if (gbFind != null)
                {
                    gbTest = gbFind;
                    break;
                }
            }
            if (gbTest != null)
            {
                if (sGroupState[iGroupIndex].fcountIconAtk > 0)
                {
                    sGroupState[iGroupIndex].fcountIconAtk += Time.deltaTime;
                    if (sGroupState[iGroupIndex].fcountIconAtk > 3)
                    {
                        sGroupState[iGroupIndex].fcountIconAtk = 0;
                        // Hides the attack circle by parking it at x=10000 instead of disabling
                        // it.
                        RectTransform rtAtk = sGroupState[iGroupIndex].gbflag_Icon.
                        transform.Find("cir_attch").GetComponent<RectTransform>();
                        rtAtk.position = new Vector3(10000, 0, 0);

                    }
                }
                vpos = gbTest.transform.position;
                Vector3 vflagPro = new Vector3(-1, 0, 0);
                // Tags containing "enm" place the flag offset at (3,0,3) from the target, other
                // tags at (-3,0,0).
                if (sTagOrg.IndexOf("enm") != -1)
                {
                    vflagPro = new Vector3(1, 0, 1);
                }


                Vector3 vDescPos = sGroupState[iGroupIndex].vTargetPos + vflagPro * 3;
                // vPosFlag keeps the anchor's real height for projection; only the distance check
                // below uses y=5.
                sGroupState[iGroupIndex].vPosFlag = vpos;

                vpos.y = 5;
                float fDis = Vector3.Distance(vDescPos, vpos);
                if (fDis < 0.2f)
                {
                    sGroupState[iGroupIndex].bFlagMove = false;
                }



                if (canvas == null)
                {
                    canvas = GameObject.Find("CanvasFlag");
                }

                // Maps screen pixels to canvas units around the centre. With a 1920×1080 screen, a
                // 1600×900 canvas and the point projected to (1440,540): centred (480,0), scaled
                // (400,0), and the icon lands at (350,120) after the fixed offset.
                Vector2 offsetSize = canvas.GetComponent<RectTransform>().sizeDelta;

                Vector2 ScreenPos = Camera.main.WorldToScreenPoint(sGroupState[iGroupIndex].vPosFlag);
                Vector2 cntrPos;

                cntrPos.x = ScreenPos.x - Screen.width / 2;
                cntrPos.y = ScreenPos.y - Screen.height / 2;


                Vector2 scrPos;
                scrPos.x = (cntrPos.x / Screen.width) * offsetSize.x;
                scrPos.y = (cntrPos.y / Screen.height) * offsetSize.y;

                GameObject gbIcon = sGroupState[iGroupIndex].gbflag_Icon;
                if (gbIcon)
                {
                    gbIcon.transform.localPosition = new Vector3(scrPos.x - 50, scrPos.y + 120, 0);
                }
            }
        }

    }
    /// <summary>
    /// Places the group 5 units short of vMeetPos along its approach direction, at flag height 5,
    /// then reforms there. For example, vMeetPos (10,0,0) and vSelfPos (0,0,0) give a direction of
    /// (1,0,0) and a target of (5,5,0).
    /// </summary>
    void UpdateTargetPosWait(string sTargetTag, int iIndexPlayer)
    {
        //如果有目标位置，则寻找自己所占据敌人的方向。
        if (sGroupState[iIndexPlayer].vMeetPosDir.x == -1000)
        {
            UpdateSelfPos(iIndexPlayer);
            // The direction is computed only once per engagement, from the position UpdateSelfPos
            // picked; it stays fixed until Update resets the sentinel.
            sGroupState[iIndexPlayer].vMeetPosDir = sGroupState[iIndexPlayer].vMeetPos - sGroupState[iIndexPlayer].vSelfPos;
            sGroupState[iIndexPlayer].vMeetPosDir.Normalize();
        }

        Vector3 vDescPos = sGroupState[iIndexPlayer].vMeetPos - sGroupState[iIndexPlayer].vMeetPosDir * 5;
        Vector3 vFlag = new Vector3(vDescPos.x, 5, vDescPos.z);
        sGroupState[iIndexPlayer].vTargetPos = vFlag;

        UpdateFormation(iIndexPlayer + "", sGroupState[iIndexPlayer].vTargetPos, true);
    }
    /// <summary>
    /// Picks the opposing group's densest point. It samples up to five live soldiers, counts
    /// same-tag colliders on the "player" layer within 10 units of each, and takes the position of
    /// the soldier with the highest count; on a tie the earlier soldier is kept.
    /// </summary>
    void UpdateTargetPos(string sTargetTag, int iIndexPlayer)
    {
        int iIndex = int.Parse(sTargetTag);
        float minfdis = 10;
        int ifind = -100;
        int ids = 0;
        //优化算法，先找到近距离聚集的目标
        for (int a = 0; a < op_soldier.sGroupState[iIndex].isdCount; a++)
        {
            GameObject gbTemp = op_soldier.sGroupState[iIndex].m_gbList[a];

            if (gbTemp)
            {
                ids++;
                if (ids > 5)
                {
                    break;
                }
                Collider[] besideTargets =
             Physics.OverlapSphere(
              gbTemp.transform.position, minfdis, 1 << (LayerMask.NameToLayer("player")));
                int iSameC = 0;
                foreach (var b in besideTargets)
                {
                    if (b.CompareTag(op_soldier.sGroupState[iIndex].sGroupName))
                    {
                        iSameC++;
                    }

                }

                // Since ifind starts at -100 and any count is at least 0, the first sampled
                // soldier always sets a target. ifind therefore stays -100 only when the group has
                // no live soldier.
                if (iSameC > ifind)
                {
                    ifind = iSameC;
                    sGroupState[iIndexPlayer].vTargetPos = gbTemp.transform.position;
                }
            }
        }
        // Only a found target requests movement; an empty group leaves vTargetPos and
        // bMoveToTarget unchanged.
        if (ifind != -100)
        {
            sGroupState[iIndexPlayer].bMoveToTarget = true;
            return;
        }

    }
    /// <summary>
    /// Same density search as UpdateTargetPos, run on this side's group with a 4-unit radius on the
    /// "enemy" layer. The result goes into vSelfPos, which is left unchanged when no soldier is
    /// alive.
    /// </summary>
    void UpdateSelfPos(int iIndex)
    {
        float minfdis = 4;
        int ifind = -100;
        int ids = 0;
        for (int a = 0; a < sGroupState[iIndex].isdCount; a++)
        {
            GameObject gbTemp = sGroupState[iIndex].m_gbList[a];

            if (gbTemp)
            {
                ids++;
                if (ids > 5)
                {
                    break;
                }
                Collider[] besideTargets =
             Physics.OverlapSphere(
              gbTemp.transform.position, minfdis, 1 << (LayerMask.NameToLayer("enemy")));

                int iSameC = 0;
                foreach (var b in besideTargets)
                {
                    if (b.CompareTag(sGroupState[iIndex].sGroupName))
                    {
                        iSameC++;
                    }


                }

                if (iSameC > ifind)
                {
                    ifind = iSameC;
                    sGroupState[iIndex].vSelfPos = gbTemp.transform.position;
                }
            }
        }
    }
    //调整位置方向
    void UpdateFormation(string sGroupIndex, Vector3 vDescPos, bool bAutoFind)
    {

        // Moves one or more groups, given as '|'-separated indices, toward vDescPos. It steers the
        // center agent, sorts soldiers by distance to vDescPos, builds one slot per soldier, then
        // pairs soldiers with slots. A partial path for the center aborts the whole call before
        // any soldier is moved.
        MoveObjTemp[] objMove = new MoveObjTemp[500];

        // Spacing between grid slots along x and z.
        float fsub = 1.2f;
        float fsubUp = 1.2f;

        int disCount = 0;
        GameObject[] gbSelected = new GameObject[500];
        int moveCount = 0;
        string sTagTemp = "";
        string[] sGroups = sGroupIndex.Split('|');
        float fSideStep = 0;
        float fSpread;
        // Center offset scale: 2 for a single group ("3"), otherwise the group count (3 for
        // "1|4|7").
        if (sGroups.Length == 1)
        {
            fSpread = sGroups.Length * 2;
        }
        else
            fSpread = sGroups.Length;
        foreach (var aa in sGroups)
        {
            // Default offset direction for the center; groups whose tag contains "enm" use
            // (0.5,0,1) instead.
            Vector3 vSpreadDir = new Vector3(-1.4f, 0, 1.8f);
            Vector3 vSideOffset = new Vector3(1, 0, 0);
            // Each successive group is shifted further along x: 0 for the first, 1.3 for the
            // second, 2.6 for the third.
            vSideOffset *= fSideStep;
            fSideStep += 1.3f;
            int iGroup = int.Parse(aa);
            string sTagGroup = sGroupState[iGroup].sGroupName;
            for (int a = 0; a < sGroupState[iGroup].isdCount; a++)
            {
                GameObject gbsd = sGroupState[iGroup].m_gbList[a];
                if (gbsd != null)
                {
                    if (sTagTemp == "")
                    {
                        sTagTemp = sTagGroup;
                        if (sTagGroup.IndexOf("enm") != -1)
                        {
                            vSpreadDir = new Vector3(0.5f, 0, 1f);
                        }
                    }
                    else
                    {

                        if (sTagTemp != sTagGroup)
                        {
                            if (sTagGroup.IndexOf("enm") != -1)
                            {
                                vSpreadDir = new Vector3(0.5f, 0, 1f);
                            }

                        }
                        sTagTemp = sTagGroup;
                    }
                    gbSelected[disCount] = gbsd;
                    disCount++;
                }

            }

            bool bAdd = true;
            // An "enm_gongjian" group that already has an attack target keeps its center where it
            // is; its soldiers are still collected and assigned slots.
            if (sTagGroup == "enm_gongjian")
            {
                if (
                sGroupState[iGroup].attackGroupIndex == ""
                )
                {
                    //可用
                    bAdd = true;
                }
                else
                {
                    bAdd = false;
                }

            }
            if (bAdd)
            {
                // For a single "enm" group the center heads to vDescPos+(1,0,2), that is
                // (0.5,0,1)×2 with no side step.
                GameObject gbDest = sGroupState[int.Parse(sGroupIndex)].gbCenter;
                if (gbDest)
                {
                    NavMeshAgent nav = gbDest.GetComponent<NavMeshAgent>();
                    nav.areaMask = MainData.iCombinedmask;

                    NavMeshPath p = new NavMeshPath();
                    nav.CalculatePath(vDescPos + vSpreadDir * fSpread + vSideOffset, p);
                    // CalculatePath tests reachability first; only a complete or invalid path
                    // leads to SetDestination.
                    if (p.status != NavMeshPathStatus.PathPartial)
                    {
                        nav.SetDestination(vDescPos + vSpreadDir * fSpread + vSideOffset);
                    }
                    else
                    {
                        return;
                    }

                }
            }
        }

        #region 找到离dispos近的单位列表
        // Distances are sorted and then matched back to soldiers by equal value. The name check
        // handles equal distances: if two soldiers are both at 4.0, the second match skips the
        // soldier already taken.
        List<float> disSort = new List<float>();

        for (int a = 0; a < disCount; a++)
        {
            objMove[moveCount].fdis = Vector3.Distance(gbSelected[moveCount].transform.position, vDescPos);
            objMove[moveCount].obj = gbSelected[moveCount];
            disSort.Add(objMove[moveCount].fdis);
            moveCount++;

        }
        disSort.Sort();

        GameObject[] gbMove = new GameObject[500];
        int iFind = 0;
        for (int a = 0; a < disSort.Count; a++)
        {
            for (int b = 0; b < moveCount; b++)
            {
                if (disSort[a] == objMove[b].fdis)
                {
                    //检查是否已经找到
                    bool bFound = false;
                    for (int aa = 0; aa < iFind; aa++)
                    {
                        if (gbMove[aa].name == objMove[b].obj.name)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (bFound == false)
                    {
                        gbMove[iFind] = objMove[b].obj;
                        iFind++;
                        break;
                    }


                }
            }
        }
        #endregion

        #region 找到路线最接近的位置盒
        bool bGetDir = false;


        Vector3[] vFindPos = new Vector3[500];
        Vector3[] vFindPosList = new Vector3[500];

        //存放单位到此点的距离
        List<float> disObjsort = new List<float>();
        float[] fdisObjTemp = new float[500];


        bool bFull = false;
        moveCount = 0;  //要移动的人数
        // Fewer than three drawn line points means slots come from a square grid around vDescPos;
        // otherwise the drawn points are used.
        if (DrawLine.iCountTp < 3)
        {

            //验证大概位置
            if (bGetDir == false)
            {
                // The grid side is floor(sqrt(n))+1. For n=10 the side is 4, and offsets run from
                // -2.4 to 1.2 in steps of 1.2 on both axes; slots fill row by row until ten exist.
                for (int b = (int)(Mathf.Sqrt(disCount)) + 1, a = 0; a < b; a++)
                {
                    for (int a1 = 0; a1 < b; a1++)
                    {
                        if (moveCount >= disCount)
                        {
                            bFull = true;
                            break;
                        }


                        vFindPos[moveCount] = vDescPos + new Vector3(a * fsub - b / 2 * fsub, 0, a1 * fsubUp - b / 2 * fsubUp);
                        // Slot height is forced to 4 whatever vDescPos.y is.
                        vFindPos[moveCount].y = 4;

                        // Slot distances are measured from objMove[0], the first soldier
                        // collected, since objMove keeps collection order rather than sorted
                        // order.
                        disObjsort.Add(
                            Vector3.Distance(
                            objMove[0].obj.transform.position, vFindPos[moveCount]));
                        fdisObjTemp[moveCount] = disObjsort[moveCount];
                        moveCount++;

                    }
                    if (bFull)
                    {
                        break;
                    }

                }
            }
            //二type
            else
            {
                Vector3 vFrom = vDescPos;
                float isAngle = transform.eulerAngles.y;
                float angle, angleMin, angleMax;
                float subAngle;
                angle = anglefov;
                angleMin = isAngle - angle;
                angleMax = isAngle + angle;
                subAngle = (angleMax - angleMin) / quality;
                float angeinc;
                angeinc = angleMax;
                subAngle = 20;
                int typeMax = 2;
                int areaNum = disCount / typeMax + 1;
                dist_min = 5;       
                //添加每排队伍个数
                anglefov = 30; 
                bFull = false;
                for (int index = 0; index < typeMax; index++)
                {
                    angeinc = angleMax;
                    for (int a = 0; a < areaNum; a++)
                    {
                        if (moveCount >= disCount)
                        {
                            bFull = true;
                            break;
                        }


                        Vector3 dirObj;
                        {
                            dirObj = new Vector3();
                            dirObj.z = Mathf.Cos(Mathf.Deg2Rad * (angeinc));
                            dirObj.x = Mathf.Sin(Mathf.Deg2Rad * (angeinc));
                        }
                        vFindPos[moveCount] = vFrom + dirObj * (index * 1.5f + dist_min);

                        vFindPos[moveCount].y = 4;

                        disObjsort.Add(
                            Vector3.Distance(
                            objMove[0].obj.transform.position, vFindPos[moveCount]));
                        fdisObjTemp[moveCount] = disObjsort[moveCount];
                        moveCount++;

                        angeinc -= subAngle + index * 3;
                    }
                    if (bFull)
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            int iLineMax = (int)Mathf.Sqrt(disCount);
            int iLinedrwMax = 0;
            {
                // Uses at most one drawn point per soldier: 8 points and 5 soldiers use the first
                // 5 points.
                if (DrawLine.iCountTp > disCount)
                {
                    iLinedrwMax = disCount;
                }
                else
                {
                    iLinedrwMax = DrawLine.iCountTp;
                }
            }
            for (int a1 = 0; a1 < iLinedrwMax; a1++)
            {

                vFindPos[moveCount] = DrawLine.szVerTp[a1];
                vFindPos[moveCount].y = 3.6f;
                disObjsort.Add(
                    Vector3.Distance(
                    objMove[0].obj.transform.position, vFindPos[moveCount]));
                fdisObjTemp[moveCount] = disObjsort[moveCount];
                moveCount++;
            }
            // Consumes the drawn line: the count is reset and a clear is requested, so the next
            // call falls back to the grid unless a new line is drawn.
            DrawLine.iCountTp = 0;
            DrawLine.bclearLine = true;


        }
        //根据距离大小排序
        //排序后对比，距离，找到目标移动Pos
        disObjsort.Sort();

        int iFindTemp = 0;

        // Rebuilds the slot list in ascending distance from the reference soldier. Equal distances
        // map to the first matching slot, so such slots can repeat.
        for (int a = 0; a < disObjsort.Count; a++)
        {
            for (int b = 0; b < moveCount; b++)
            {
                if (disObjsort[a] == fdisObjTemp[b])
                {
                    vFindPosList[iFindTemp] = vFindPos[b];
                    iFindTemp++;
                    break;
                }
            }
        }
        #endregion




        // The a-th nearest soldier gets slot iFindTemp-a-1. With 3 slots, the nearest soldier
        // takes the slot farthest from the reference soldier and the farthest soldier takes the
        // closest one.
        for (int a = 0; a < iFindTemp; a++)
        {
            Navsoldier_enm nv =
                gbMove[a].GetComponent<Navsoldier_enm>();
            if (nv != null)
            {

                if (bAutoFind == true)
                {
                    // In auto mode, soldiers already fighting keep their target; the others switch
                    // to "auto_move_target" with update kind 1.
                    if (nv.StrStatus != "attack" && nv.StrOtherStatus != "attack")
                    {
                        nv.m_bUpdatePos = true;
                        nv.m_iUpdatePosKind = 1;
                        nv.vPosTarget = vFindPosList[iFindTemp - a - 1];
                        nv.StrStatus = "auto_move_target";
                    }
                }
                else
                {
                    // Manual mode reads the static attackGroupIndex: kind 2 when the soldier's
                    // current Attackobj tag matches it, kind 0 otherwise or when it is "".
                    if (attackGroupIndex == "")
                    {
                        nv.m_iUpdatePosKind = 0;
                    }
                    else
                    {
                        if (nv.Attackobj)
                        {
                            if (attackGroupIndex == nv.Attackobj.tag)
                            {
                                //在移动转换为攻击状态
                                nv.m_iUpdatePosKind = 2;
                            }
                            else
                            {
                                nv.m_iUpdatePosKind = 0;
                            }
                        }
                        else
                        {
                            nv.m_iUpdatePosKind = 0;
                        }
                    }
                    nv.m_bUpdatePos = true;
                    nv.vPosTarget = vFindPosList[iFindTemp - a - 1];
                }
            }
        }
    }



    #region 成员变量
    /// <summary>
    /// Accumulator for the icon refresh in Update, reset whenever it passes 1.
    /// </summary>
    float fUpdateIcon;
    float fUpdateIconPro;
    /// <summary>
    /// Time accumulated since the last engagement scan, compared against fCheckTimeCount.
    /// </summary>
    float fckCount;
    float fCheckTimeCount;


    GameObject canvas;


    public int[] triangles;

    public Vector2[] uvs;

    public Vector3[] vertices;
    public Vector3[] normals;//法线
    public static string sEnmyNPCTag = "enm_bubing|enm_maobing|enm_dunbing|enm_gongjian|enm_qibing";
    /// <summary>
    /// Shared by every instance and by callers through the static reference; Start creates all 50
    /// entries.
    /// </summary>
    public static GroupState[] sGroupState = new GroupState[50];


    //射箭场景分兵种存储的总数
    public static int iSoldierCount = 0;
    //最晚一个出现的兵种编码
    public static int iCheckGroupIndex = -1;

    //射箭场景中敌军的总兵种
    public static int iSceneSDCount = 0;
    //改成敌军的兵种
    public static int m_iSdenmCount = 0;
    public static int iGroupCount = 10;
    /// <summary>
    /// Number of populated group slots that the icon pass in Update walks through.
    /// </summary>
    public static int iAddAllGroup = 0;

    /// <summary>
    /// Static and separate from GroupState.attackGroupIndex; only the non-auto branch of
    /// UpdateFormation reads it.
    /// </summary>
    public static string attackGroupIndex = "";
    public float anglefov = 100;
    public int quality = 20;
    public float dist_min = 0.8f;
    public float dist_max = 1f;

    /// <summary>
    /// Count of valid entries in m_gbCenterEnm. The scan uses the same index b for m_gbCenterEnm,
    /// sGroupState and the per-scan arrays, so it must stay within sGroupState's 50 entries.
    /// </summary>
    public static int iCountcenter = 0;
    /// <summary>
    /// Center objects for this side's groups; the engagement scan skips null entries.
    /// </summary>
    public static GameObject[] m_gbCenterEnm = new GameObject[200];
    public static bool m_bUpdateCenter = false;
    public static string m_sUpdateManlTarget = "";
    public static int m_iSdKillCount = 0;
    public static int m_iMaxenmSd = 500;
    #endregion
}
