/*
 * Controls one player-side battle unit, driven by Unity's per-frame Update. Each frame it handles
 * pause, a delayed self-destruction once bBoomTodie is set, melee damage while in "attack", and
 * hits on a wall while in "attackwall". On timers it runs doMove and the enemy and wall scans.
 * Coordination with the rest of the battle goes through shared static tables:
 * op_soldier.sGroupState, indexed by iGroupIndex, for this side's groups and
 * enm_Ctl_AI.sGroupState for enemy groups, which hold status strings, attack counts, member lists
 * and UI objects. CheckEnemy engages the nearest free enemy within 2 units and mirrors the
 * engagement onto that enemy's Navsoldier_enm. Units tagged "gongjian" instead pick a random live
 * member of an enemy group in checkCanShoot and launch a Trajectory projectile, and damage lands
 * when that projectile reports a hit. updateBloodPro applies all damage and, once the enemy's
 * "xuetiao" bar is empty, destroys the enemy and updates the group bookkeeping, effects and
 * sounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;    //使用导航库 这个和普通的库稍有不同
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;
public class Navsoldier : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start from the same GameObject; doMove sets its speed, area mask and path, and
    /// Update stops and resumes it around a pause.
    /// </summary>
    NavMeshAgent agent;
    /// <summary>
    /// Radius of the OverlapSphere in CheckEnemy; an enemy found in it is only engaged if it is
    /// also closer than 2 units.
    /// </summary>
    public float fAttackRange = 2.5f;
    public float fAttackFH;
    /// <summary>
    /// Grows by ten times deltaTime, so it passes 1 about every 0.1 s; each pass runs the enemy,
    /// reload and wall checks and then resets it.
    /// </summary>
    float fCheckEnemyCount;
    /// <summary>
    /// Current enemy: set by CheckEnemy or checkCanShoot and read by every damage path; a destroyed
    /// target compares as null in Unity, which the attack state uses to fall back to "wait".
    /// </summary>
    public GameObject target;
    public GameObject targetShoot;
    /// <summary>
    /// Written by CheckEnemy: reset at each scan and set true once a candidate enemy is chosen.
    /// </summary>
    bool bFindtarget;
    public float fbulletSpeed = 1000;
    public float fMoveSpeed = 20;
    float fTargetDisVpos = 1f;
    int ballIndex; //投射标记
    float fbulletCount;
    public float fbulletCountMax = 5;
    /// <summary>
    /// Damage for one melee tick; UpdateDamageValue recomputes it before each subBlood call in the
    /// attack state.
    /// </summary>
    float fMeleeSubXuetiao = 1;//近战一次掉血量
    /// <summary>
    /// Timer used by subBlood; it is reset each time it passes the interval passed in, so damage
    /// comes in steps and not every frame.
    /// </summary>
    float fbooldcount = 0.01f; //扣血时间点
    List<GameObject> objBall;//投射物
    //各剑士状态
    public int m_iUpdatePosKind = -1;//1攻击，2，破阵，3普通
    /// <summary>
    /// Main state string. This file compares it with "wait", "attack", "attackwall", "shooting",
    /// "shooting_ept", "movetarget", "cmd_move_null", "auto_move_target", "cmd_move_target" and
    /// "robFlag".
    /// </summary>
    public string StrStatus = "wait";
    float fattackMove;
    /// <summary>
    /// Destination used when m_bUpdatePos is handled; for the move states, arriving within 0.8
    /// units of it switches the unit to "wait".
    /// </summary>
    public Vector3 vPosTarget;
    public Vector3 vPosTarget_Attack;
    /// <summary>
    /// Second status flag: set to "attack" on engagement and back to "wait" on a kill. While it is
    /// "attack" no new enemy scan runs, and enemies read it through GetOther.
    /// </summary>
    public string StrOtherStatus = "wait";
    /// <summary>
    /// Row of this unit's group in op_soldier.sGroupState; while it is -1 Update skips the timed
    /// enemy, reload and wall checks.
    /// </summary>
    public int iGroupIndex = -1;
    /// <summary>
    /// Enemy group row in enm_Ctl_AI.sGroupState. doMove fills it from the target only while it is
    /// -1, CheckEnemy overwrites it on engagement, and after a melee kill it becomes the first half
    /// of op_soldier.attackGroupIndex.
    /// </summary>
    int iGroupIndexEnmy = -1;
    /// <summary>
    /// Enemy group picked by the last checkCanShoot; an archer's kill falls back to it when
    /// iGroupIndexEnmy is still -1.
    /// </summary>
    int iGroupIndexEnmyOld = -1;
    float fCountBloodMax = 20;
    /// <summary>
    /// Tag of the enemy against which melee units get the extra fAttackBonus; an empty string turns
    /// the bonus off.
    /// </summary>
    public string fsBonusTo = "";
    public string attackMode = "melee";
    public string attackTag = "";
    /// <summary>
    /// Starts at 100, so the first reload check already passes; it grows by ten times deltaTime,
    /// just as fCheckEnemyCount does.
    /// </summary>
    public float fReloadTimeCount = 100;
    /// <summary>
    /// Base reload in tenth-second units; each auto shot sets fReloadTimeMax to this plus a random
    /// 0 to 20.
    /// </summary>
    public float fReloadTimeDef = 2;
    public int iCheckGroupMax = 50;

    bool bClear;
    /// <summary>
    /// One-shot repath request: doMove clears it at once and then computes a path to vPosTarget.
    /// </summary>
    public bool m_bUpdatePos;
    /// <summary>
    /// Countdown for self-destruction; Update checks it every 0.2 s once bBoomTodie is set.
    /// </summary>
    float fCountBoomTodie;
    /// <summary>
    /// White tint that flashAndMove swaps with oldColor.
    /// </summary>
    Color sColorYL = new Color(1, 1, 1);
    public GameObject Attackobj;
    public bool Startattack;
    /// <summary>
    /// Toggled by flashAndMove to choose which of the two colors to apply next.
    /// </summary>
    bool battackdir;
    public bool bMoveSlowForAttack;//是否降低移动速度
    public Vector3 vAttackMoveDir; //飞出的方向
    public Vector3 vattackDir;//普通攻击方向
    Vector3 vHomePos;
    float fchaseTimeCount;//追赶时间

    bool bUpdateWhenattck;
    public float fMeleeAttack;
    public float fAttackBonus;
    /// <summary>
    /// Enemy position taken when a shot is chosen; it is copied into the projectile's vShootTarget.
    /// </summary>
    public Vector3 vShootTarget;
    /// <summary>
    /// This archer's projectile instance: cloned in Start and parked below the ground, replaced by
    /// a fresh clone on every auto shot, and destroyed when the unit dies.
    /// </summary>
    public GameObject gbbullet;
    /// <summary>
    /// Scene object named "bullet" that each projectile is cloned from.
    /// </summary>
    GameObject gbbullet_P;
    public GameObject gbAttackBy;
    /// <summary>
    /// Set true by the first auto shot; from then on Update checks bulletsc every frame for a
    /// reported hit.
    /// </summary>
    public bool bCanShot;//弓箭手
    float freLoadMax = 4;
    /// <summary>
    /// Reload threshold compared with fReloadTimeCount. It starts at 0, so every 0.1 s check passes
    /// until the first shot. After that, a value of 2 to 22 means 0.2 to 2.2 s, because the counter
    /// grows 10 per second.
    /// </summary>
    public float fReloadTimeMax;//弓箭重发时间
    public float fHPCount;
    float fTargetHPCountMax;//目标的HP总数
    float fTargetfHPCount;
    public float fHPCountMax;
    /// <summary>
    /// Shots fired by this unit; once it reaches the group's iArrowMax, checkCanShoot only sets
    /// "shooting_ept".
    /// </summary>
    public int iArrowCount;
    /// <summary>
    /// While true, Update runs nothing but the death countdown.
    /// </summary>
    public bool bBoomTodie;
    public NavMeshPath path_Center;
    float fSpeedMoveOld;
    /// <summary>
    /// Zero means idle; a shot sets it to 1, and once it passes 2.2, about 1.2 s later, the idle
    /// clip is played again and it returns to 0.
    /// </summary>
    float fcountAnim;
    int iMovePath;
    /// <summary>
    /// Status at the last successful repath, or "attack" once fighting; doMove uses it to choose
    /// the animation state for moving.
    /// </summary>
    string oldStatus;
    /// <summary>
    /// Renderer color captured in Start, restored after a kill and used by flashAndMove.
    /// </summary>
    Color oldColor;
    Color oldColorTarget;
    Animator anim;
    /// <summary>
    /// Trajectory of the current projectile. An iShootStep of 3 lets an auto shot go ahead, and a
    /// non-empty sHitTarget means a hit that Update must apply.
    /// </summary>
    Trajectory bulletsc;
    /// <summary>
    /// Scene object "enmHpCenter", used in Start to reach its "renshu_enm" child.
    /// </summary>
    GameObject gbtp;
    /// <summary>
    /// Containers for death bodies; each child is looked up by group name (sGroupName) and cloned,
    /// enemies from the first container and this side from the second.
    /// </summary>
    GameObject dieAnima_enm;
    GameObject dieAnima;
    /// <summary>
    /// doMove runs each time this passes 0.5 s.
    /// </summary>
    float fMoveCount;
    /// <summary>
    /// Forwarded to the dieBody spawned when this unit self-destructs.
    /// </summary>
    public Vector3 m_vBoomPos;

    /// <summary>
    /// Paces hits on a wall to one per second.
    /// </summary>
    float fAttackwallcount;
    /// <summary>
    /// fightWall of the group's target wall, stored by CheckWall; when it is destroyed the unit
    /// leaves "attackwall".
    /// </summary>
    fightWall gbfightWall;
    GameObject gbrenshu;
    float freLoadCount;
    bool breLoadok;
    /// <summary>
    /// Archer range flag, set in doMove while the target is within shooting distance and cleared on
    /// each repath; auto shots fire only while it is true.
    /// </summary>
    bool bNearDis;
    int iupcount;
    public string name_1;
    /// <summary>
    /// 1 while a pause has been applied, so agent.isStopped is written once when the pause starts
    /// and once when it ends, not every frame.
    /// </summary>
    int iPause;
    AudioSource m_AudioSource;
    /// <summary>
    /// Caches components and scene lookups. It needs a child "Character" with an Animator, plus a
    /// Renderer, NavMeshAgent and AudioSource on this object, and the scene objects "enmHpCenter",
    /// "dieAnima_enm" and "dieAnima" (and "bullet" for archers).
    /// </summary>
    void Start()
    {        
        Debug.Log("##########Navsoldier");
        path_Center = new NavMeshPath();
        m_AudioSource = GetComponent<AudioSource>();
        anim = transform.Find("Character").gameObject.GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        objBall = new List<GameObject>();
        vHomePos = transform.position;
        fSpeedMoveOld = fMoveSpeed;
        bUpdateWhenattck = false;
        bHitWall = false;
        oldStatus = "";
        // Only archers get a projectile and bulletsc. It is cloned from the template and placed at
        // y -5 until the first shot repositions it; checkCanShoot reads bulletsc, so it relies on
        // this setup.
        if (CompareTag("gongjian"))
        {
            gbbullet_P = GameObject.Find("bullet");
            gbbullet = GameObject.Instantiate(gbbullet_P);
            Vector3 vs = transform.position;
            vs.y = -5;
            gbbullet.transform.position = vs;
            bulletsc = gbbullet.GetComponent<Trajectory>();
        }
        // Kept so the flash effect and the kill path can restore the original tint.
        oldColor = gameObject.GetComponent<Renderer>().material.color;
        gbtp = GameObject.Find("enmHpCenter");
        dieAnima_enm = GameObject.Find("dieAnima_enm");
        dieAnima = GameObject.Find("dieAnima");
        gbrenshu = gbtp.transform.Find("renshu_enm").gameObject;
        iMovePath = 0;
        freLoadMax = 4;
        name_1 = name;
    }
    /// <summary>
    /// 仅第一次敌人时拿所在部队编号
    /// </summary>
    /// <returns></returns>
    int iGetGroupIndex()
    {
        Navsoldier_enm sc = target.GetComponent<Navsoldier_enm>();
        if (!sc)
        {
            return -1;
        }
        return sc.iGroupIndex;
    }   
    
    /// <summary>
    /// 移动
    /// </summary>
    void doMove()
    {
        if (target != null)
        {
            // Filled only while still -1, so the first target's group sticks until CheckEnemy
            // overwrites it.
            if (iGroupIndexEnmy == -1)
            {
                iGroupIndexEnmy = iGetGroupIndex();
            }
        }
        if (StrStatus == "movetarget" || StrStatus== "cmd_move_null" || StrStatus == "auto_move_target")
        {                        
            // Arrival tolerance is 0.8 units. The group status "movenull" becomes "wait", the idle
            // state 2 is mirrored into the group's iAnimaInt, and the agent's path is cleared.
            if (Vector3.Distance(vPosTarget, transform.position) < 0.8f)
            {
                if (op_soldier.sGroupState[iGroupIndex].sStrStatus == "movenull")
                {
                    op_soldier.sGroupState[iGroupIndex].sStrStatus = "wait";
                }
                op_soldier.sGroupState[iGroupIndex].iAnimaInt = 2;
                anim.SetInteger("state", 2);
                StrStatus = "wait";
                agent.isStopped = true;
                agent.ResetPath();
            }
        }
        // Archers that are waiting or under cmd_move_target measure the distance to their target
        // to decide whether they may shoot.
        if (CompareTag("gongjian") && target)
        {
            if (StrStatus == "cmd_move_target" || StrStatus == "wait")
            {
                float fdis = Vector3.Distance(transform.position, target.transform.position);
                // Within the shooting distance, the first archer of the group to arrive records
                // its position in vTargetPos and raises the group's iUpdateGongjianPos flag.
                if (fdis < MainData.m_iGongjianShootDis)
                {
                    if (op_soldier.sGroupState[iGroupIndex].iUpdateGongjianPos == 0)
                    {
                        op_soldier.sGroupState[iGroupIndex].iUpdateGongjianPos = 1 ;
                        op_soldier.sGroupState[iGroupIndex].vTargetPos = transform.position;
                    }                                        
                    bNearDis = true;
                }
                // Once that group flag is set, the range grows by 8 units; with a shooting
                // distance of 30, an archer at 35 still counts as in range.
                if (fdis < MainData.m_iGongjianShootDis + 8&& op_soldier.sGroupState[iGroupIndex].iUpdateGongjianPos!=0)
                {
                    bNearDis = true;
                }
            }
        }
        
        // The repath request is taken once and cleared even if no agent is present.
        if (m_bUpdatePos)
        {
            m_bUpdatePos = false;
            if (agent != null)
            {
                // Moving archers drop the range flag; checkCanShoot(false) only picks a new target
                // and never fires.
                if (CompareTag("gongjian"))
                {
                    bNearDis = false;
                    checkCanShoot(false);
                }
                
                agent.speed = fMoveSpeed;
                bool bCanMove = false;
                agent.areaMask = MainData.iCombinedmask;
                // Against a wall, the destination is set directly. Otherwise the path is computed
                // first, and a partial path is rejected for non-archers, which leaves the agent on
                // its old path with no change of animation.
                if (op_soldier.sGroupState[iGroupIndex].attackWallIndex != "")
                {
                    bCanMove = true;
                    agent.SetDestination(vPosTarget);
                }
                else
                {
                    NavMeshPath path_Center = new NavMeshPath();
                    agent.CalculatePath(vPosTarget, path_Center);
                    if (path_Center.status != NavMeshPathStatus.PathPartial||CompareTag("gongjian"))
                    {
                        bCanMove = true;
                        agent.SetPath(path_Center);
                    }
                }
                if (bCanMove)
                {
                    if (CompareTag("gongjian"))
                    {
                        // State 6 is written as 7 and then 1 in the same call, so the Animator
                        // ends at 1. An archer leaving state 3 moves with state 4.
                        if (anim.GetInteger("state") == 6)
                        {
                            anim.SetInteger("state", 7);
                            anim.SetInteger("state", 1);
                        }
                        else if (anim.GetInteger("state") == 3)
                        {
                            anim.SetInteger("state", 4);
                        }
                        else
                        {
                            anim.SetInteger("state", 1);
                            op_soldier.sGroupState[iGroupIndex].iAnimaInt = 1;
                        }
                    }
                    else
                    {
                        // Melee units that were fighting move with state 4, others with 1; the
                        // group's iAnimaInt is kept in step so the group shares the state.
                        if (oldStatus == "attack")
                        {
                            anim.SetInteger("state", 4);
                            op_soldier.sGroupState[iGroupIndex].iAnimaInt = 4;
                        }
                        else
                        {
                            anim.SetInteger("state", 1);
                            op_soldier.sGroupState[iGroupIndex].iAnimaInt = 1;
                        }                        
                    }
                    iMovePath = 0;
                    // Recorded only when the move was accepted.
                    oldStatus = StrStatus;
                }
            }
        }
    }
    /// <summary>
    /// Returns "-1" for a missing object or one without Navsoldier_enm; CheckEnemy uses that value
    /// to skip colliders that are not enemy soldiers.
    /// </summary>
    string GetOther(GameObject gb)
    {
        if (gb)
        {
            Navsoldier_enm sc = gb.GetComponent<Navsoldier_enm>();
            if (sc)
            {
                return sc.StrOtherStatus;
            }
        }
        return "-1";
    }

    void SetOthersdState(GameObject gb, string sStates)
    {
        if (gb)
        {
            Navsoldier_enm sc = gb.GetComponent<Navsoldier_enm>();
            sc.StrOtherStatus = sStates;
        }
    }

    /// <summary>
    /// Same lookup as GetOther but for the enemy's StrStatus; it also yields "-1" when there is no
    /// object or no Navsoldier_enm component.
    /// </summary>
    string Getsd(GameObject gb)
    {
        if (gb)
        {
            Navsoldier_enm sc = gb.GetComponent<Navsoldier_enm>();
            if (sc)
            {
                return sc.StrStatus;
            }
        }
        return "-1";
    }

    void SetsdState(GameObject gb, string sStates)
    {
        if (gb)
        {
            Navsoldier_enm sc = gb.GetComponent<Navsoldier_enm>();
            sc.StrStatus = sStates;
        }
    }
    /// <summary>
    /// 设置伤害
    /// </summary>
    void UpdateDamageValue()
    {
        if (!target)
        {
            return;
        }
        fMeleeSubXuetiao = fMeleeAttack;
        float fAddValue = MainData.fCaptureflag / 100.0f;
        fMeleeSubXuetiao += fMeleeSubXuetiao* fAddValue;
        if (fsBonusTo != "" && !gameObject.CompareTag("gongjian") && fsBonusTo == target.tag)
        {
            fMeleeSubXuetiao += fAttackBonus;
        }        
    }
    /// <summary>
    /// Order matters: pause and fight-end return first, then self-destruction, then the attack and
    /// wall states, the 0.5 s move tick, the 0.1 s scan, reload and wall checks, and finally
    /// applying a projectile hit.
    /// </summary>
    void Update()
    {
        // Returning early freezes all timers and states while the game is paused.
        if (MainData.bGamePause)
        {
            if (iPause == 0)
            {
                iPause = 1;
                agent.isStopped = true;
            }
            return;
        }
        else
        {
            if (iPause == 1)
            {
                iPause = 0;
                agent.isStopped = false;
            }
        }
        if (InitFightMap.bFinishFight)
        {
            return;
        }
        // The unit is removed only once its height is below 3. If it is still higher, the timer
        // resets and the check runs again 0.2 s later.
        if (bBoomTodie)
        {
            fCountBoomTodie += Time.deltaTime;
            if (fCountBoomTodie > 0.2f)
            {
                fCountBoomTodie = 0;
                if (transform.position.y < 3)
                {
                    Vector3 mondest;
                    // Integer Random.Range excludes its maximum, so the floating text is offset by
                    // -2 to 1 units on x and z.
                    GameObject gb_2 = Instantiate(InitFightMap.sp_text_man);
                    gb_2.transform.SetParent(op_soldier.canvas_0.transform);
                    flyText_fight hp_2 = gb_2.GetComponent<flyText_fight>();
                    mondest = transform.position;
                    mondest.x += UnityEngine.Random.Range(-2, 2);
                    mondest.z += UnityEngine.Random.Range(-2, 2);
                    hp_2.vFrom = mondest;
                    hp_2.fValue = -1;
                    hp_2.istep = 0;
                    hp_2.sKillKind = tag;
                    hp_2.renshu = InitFightMap.HpBack_renshu;

                    // The death body prefab is the child of dieAnima named after this group's
                    // sGroupName.
                    GameObject gb_3 = Instantiate(dieAnima.transform.Find(op_soldier.sGroupState[iGroupIndex].sGroupName).gameObject);
                    dieBody die = gb_3.GetComponent<dieBody>();
                    die.m_vBoomPos = m_vBoomPos;
                    die.istepHide = 3;

                    gb_3.transform.position = transform.position;
                    bool bAll = false;
                    int iDeadCount = 0;
                    // Members are matched by GameObject name: this unit's entry is set to null,
                    // and every other non-null entry is counted as still alive. Example: with 3
                    // others alive, the group bar shows 3 / MainData.iGroupMax. Units of one group
                    // therefore need distinct names.
                    for (int i = 0; i < op_soldier.sGroupState[iGroupIndex].isdCount; i++)
                    {
                        GameObject gbtt = op_soldier.sGroupState[iGroupIndex].m_gbList[i];
                        if (gbtt)
                        {
                            if (gbtt.name == name)
                            {
                                op_soldier.sGroupState[iGroupIndex].m_gbList[i] = null;
                            }
                            else
                            {
                                bAll = true;
                                iDeadCount++;
                            }
                        }
                    }

                    updateUIGroupBlood(op_soldier.sGroupState[iGroupIndex].gbflag_Icon_Process,
                        op_soldier.sGroupState[iGroupIndex].isdCount, iDeadCount, -1);
                    if (gbbullet)
                    {
                        // Children and the unit itself are also destroyed immediately; afterwards
                        // only static state and fields are used.
                        DestroyImmediate(gbbullet);
                    }

                    for (int i = transform.childCount - 1; i >= 0; i--)
                    {
                        DestroyImmediate(transform.GetChild(i).gameObject);
                    }
                    DestroyImmediate(transform.gameObject);
                    
                    // With no other members left, the group's flag icon is moved off-screen to x
                    // 20000, its center object is destroyed, and any enemy group that was
                    // attacking this group is reset to "wait".
                    if (!bAll)
                    {
                        op_soldier.sGroupState[iGroupIndex].iPlayAdIndex = 0;
                        op_soldier.sGroupState[iGroupIndex].gbflag_Icon.transform.position = new Vector3(20000, 0, 0);
                        GameObject gb = op_soldier.sGroupState[iGroupIndex].gbCenter;
                        if (gb)
                        {
                            gb.SetActive(false);
                            for (int i = gb.transform.childCount - 1; i >= 0; i--)
                            {
                                DestroyImmediate(gb.transform.GetChild(i).gameObject);
                            }
                            DestroyImmediate(gb);
                            op_soldier.sGroupState[iGroupIndex].gbCenter = null;
                            for (int i = 0; i < enm_Ctl_AI.iAddAllGroup; i++)
                            {
                                if (enm_Ctl_AI.sGroupState[i].attackGroupIndex == iGroupIndex.ToString())
                                {
                                    enm_Ctl_AI.sGroupState[i].attackGroupIndex = "";
                                    enm_Ctl_AI.sGroupState[i].sStrStatus = "wait";
                                }
                            }
                        }
                    }
                }
            }
            return;
        }
        if (fcountAnim > 0)
        {
            fcountAnim += Time.deltaTime;
            if (fcountAnim > 2.2f)
            {
                fcountAnim = 0;
                anim.Play("archer_01_idle");
            }
        }
        // While engaged, a destroyed target returns the unit to "wait" with state 7. Otherwise the
        // attack animation is held, damage is recomputed each frame and applied through subBlood
        // about every 0.1 s.
        if (StrStatus == "attack")
        {
            if (!target)
            {
                StrStatus = "wait";
                StrOtherStatus = "wait";
                anim.SetInteger("state", 7);
                return;
            }
            op_soldier.sGroupState[iGroupIndex].iAnimaInt = 3;
            anim.SetInteger("state", 3);
            
            oldStatus = "attack";
            op_soldier.sGroupState[iGroupIndex].iPlayAdIndex = 2;
            UpdateDamageValue();
            subBlood(false, 0.1f);
        }
        // Once per second the wall's fightWall is checked: if it is gone the unit waits, otherwise
        // 0.2 damage is sent to the group's gbAttackWall through SendMessage "SubHp".
        if (StrStatus == "attackwall")
        {            
            fAttackwallcount += Time.deltaTime;
            if (fAttackwallcount > 1f)
            {
                fAttackwallcount = 0;
                if (!gbfightWall)
                {
                    anim.SetInteger("state", 2);
                    StrStatus = "wait";
                }
                else
                {
                    op_soldier.sGroupState[iGroupIndex].iAnimaInt = 6;
                    anim.SetInteger("state", 6);
                    oldStatus = "attack";
                    op_soldier.sGroupState[iGroupIndex].gbAttackWall.SendMessage("SubHp", 0.2f);
                }
            }            
        }
        if (bMoveSlowForAttack)
        {
            bMoveSlowForAttack = false;
        }
        fMoveCount += Time.deltaTime;
        if (fMoveCount > 0.5f)
        {
            fMoveCount = 0;
            doMove();
        }

        if (iGroupIndex != -1)
        {
            // Both counters grow at ten units per second, so checks run about every 0.1 s, while
            // the reload uses the same scale against fReloadTimeMax.
            fReloadTimeCount += Time.deltaTime * 10;
            fCheckEnemyCount += Time.deltaTime * 10;            
            if (fCheckEnemyCount > 1f )
            {
                bool bCanMove = false;
                // A new enemy is sought only while the group has fewer active fights than
                // iAttackCountMax and this unit is not attacking, robbing the flag, under a
                // "cmd_move_null" order or already marked busy by an enemy.
                if (op_soldier.sGroupState[iGroupIndex].iAttackCount < op_soldier.sGroupState[iGroupIndex].iAttackCountMax
                    && StrStatus!="attack" && StrStatus!= "robFlag"
                    && StrStatus != "cmd_move_null" && StrOtherStatus!="attack")
                {
                    CheckEnemy();
                }

                // After each reload period, an archer that is in range tries an auto shot.
                if (fReloadTimeCount > fReloadTimeMax)
                {
                    fReloadTimeCount = 0;
                    if (!bCanMove && CompareTag("gongjian"))
                    {
                        if (bNearDis)
                        {
                            checkCanShoot(true);
                        }
                    }
                }
                // Units of a group assigned to a wall look for it unless they are already hitting
                // it.
                if (op_soldier.sGroupState[iGroupIndex].attackWallIndex != "" && StrStatus != "attackwall")
                {
                    CheckWall();
                }
                fCheckEnemyCount = 0;
            }            
        }
        if (bCanShot)
        {
            if (bulletsc)
            {
                // A hit reported by the projectile is applied once and then cleared. Damage is a
                // random float between fShootXuetiao and fShootXuetiaoTo, both times iLeve / 2.
                // Example: 4 and 8 at level 3 give 6 to 12; "enm_dunbing" divides it by
                // fDunToGong, and "enm_maobing" adds fAttackBonus.
                if (bulletsc.sHitTarget != "")
                {
                    if (target)
                    {
                        float fxt = 0;
                        float ffxt = UnityEngine.Random.Range(MainData.fShootXuetiao * (MainData.iLeve / 2f), MainData.fShootXuetiaoTo * (MainData.iLeve / 2f));
                        if (target.CompareTag("enm_dunbing"))
                        {
                            fxt = (ffxt / MainData.fDunToGong);
                        }
                        else if (target.CompareTag("enm_maobing"))
                        {
                            fxt = ffxt + fAttackBonus;
                        }
                        else
                        {
                            fxt = ffxt;
                        }
                        updateBloodPro(fxt, true);
                    }
                    bulletsc.sHitTarget = "";
                }
            }
        }
    }
    public bool bHitWall;
    /// <summary>
    /// 攻击城墙
    /// </summary>
    void CheckWall()
    {
        float fMaxDis = 7;
        GameObject gb = op_soldier.sGroupState[iGroupIndex].gbAttackWall;
        if (gb )
        {
            float fcDis = Vector3.Distance(gb.transform.position, transform.position);
            if (fcDis < fMaxDis)
            {
                gbfightWall = gb.GetComponent<fightWall>();
                gbfightWall.iGroupIndex = iGroupIndex;
                StrStatus = "attackwall";
            }
        }
    }
    /// <summary>
    /// 持续扣血
    /// </summary>
    /// <param name="bBoom"></param>
    /// <param name="fsubSpeed"></param>
    void subBlood(bool bBoom, float fsubSpeed)
    {
        fbooldcount += Time.deltaTime;
        if (fbooldcount > fsubSpeed)
        {
            fbooldcount = 0;
            updateBloodPro(fMeleeSubXuetiao, false, bBoom);
        }
    }
    //闪烁效果
    void flashAndMove(bool bMove)
    {
        fattackMove += Time.deltaTime * 5;
        if (fattackMove > 0.16f)
        {
            if (battackdir)
            {
                gameObject.GetComponent<Renderer>().material.color = oldColor;
            }
            else
            {
                gameObject.GetComponent<Renderer>().material.color = sColorYL;
            }
            fattackMove = 0;
            battackdir = !battackdir;
        }
    }
    /// <summary>
    /// 弓箭手发射
    /// </summary>
    /// <param name="bAuto"></param>
    /// <returns></returns>
    bool checkCanShoot(bool bAuto)
    {
        // The arrow limit comes from the group row, so all archers of a group share one iArrowMax.
        if (iArrowCount >= op_soldier.sGroupState[iGroupIndex].iArrowMax)
        {
            StrStatus = "shooting_ept";
            return true;
        }
        // An auto shot waits until the previous projectile reports step 3; manual retargeting
        // ignores that step.
        if (bulletsc.iShootStep == 3 || !bAuto)
        {
            string sMinDisGroupIndex = "";

            // The group's assigned enemy group comes first; a manual call without one stops here.
            if (op_soldier.sGroupState[iGroupIndex].attackGroupIndex != "")
            {
                sMinDisGroupIndex = op_soldier.sGroupState[iGroupIndex].attackGroupIndex;
            }
            else
            {
                if (!bAuto)
                {
                    return true;
                }
            }
            // An auto shot without a group target takes the nearest enemy group center within 40
            // units; enemy groups whose center is gone are skipped.
            if (sMinDisGroupIndex == "")
            {
                float fMinDis = 40;
                for (int i = 0; i < enm_Ctl_AI.iAddAllGroup; i++)
                {
                    if (enm_Ctl_AI.sGroupState[i].gbCenter)
                    {
                        GameObject gb = enm_Ctl_AI.sGroupState[i].gbCenter;
                        if (gb)
                        {
                            float fc = Vector3.Distance(gb.transform.position, transform.position);
                            if (fc < fMinDis)
                            {
                                fMinDis = fc;
                                sMinDisGroupIndex = i.ToString();
                            }
                        }
                    }
                }
            }            
            // If the chosen group's center is closer than 20 units, no target is taken and nothing
            // is fired.
            if (sMinDisGroupIndex != "")
            {
                float fDis = 20;
                GameObject gb1 = enm_Ctl_AI.sGroupState[int.Parse(sMinDisGroupIndex)].gbCenter;
                if (gb1)
                {
                    if (Vector3.Distance(gb1.transform.position, transform.position) < fDis)
                    {
                        return true;
                    }
                }
                int icount = 0;
                // The buffer holds 500 entries, so at most 500 live members of one group can be
                // collected here.
                GameObject[] gbAlive = new GameObject[500];
                for (int i = 0; i < enm_Ctl_AI.sGroupState[int.Parse(sMinDisGroupIndex)].isdCount; i++)
                {
                    GameObject gb = enm_Ctl_AI.sGroupState[int.Parse(sMinDisGroupIndex)].m_gbList[i];
                    if (gb && gb.activeInHierarchy)
                    {
                        gbAlive[icount] = gb;
                        icount++;
                    }
                }
                if (icount > 0)
                {
                    iGroupIndexEnmyOld = int.Parse(sMinDisGroupIndex);
                    // Integer Range excludes its maximum, so the index runs from 0 to icount - 1.
                    int j = UnityEngine.Random.Range(0, icount);
                    if (gbAlive[j])
                    {
                        target = gbAlive[j];
                        targetShoot = gbAlive[j];
                        vShootTarget = gbAlive[j].transform.position;
                        if (bAuto)
                        {
                            // The old projectile is replaced by a new clone. Its launch point is
                            // this position at height 3, and its step is reset to 0 so the next
                            // auto shot waits for it to finish.
                            DestroyImmediate(gbbullet);
                            gbbullet = GameObject.Instantiate(gbbullet_P);
                            gbbullet.transform.position = transform.position;
                            bulletsc = gbbullet.GetComponent<Trajectory>();

                            bulletsc.vShootFrom = transform.position;
                            bulletsc.vShootFrom.y = 3;
                            gbbullet.transform.position = transform.position;
                            bulletsc.vShootTarget = vShootTarget;                            
                            fcountAnim = 1;
                            anim.Play("archer_04_attack_A");
                            // With fReloadTimeDef 2, the next shot comes after 2 to 22 counter
                            // units, that is 0.2 to 2.2 s.
                            fReloadTimeMax = fReloadTimeDef + UnityEngine.Random.Range(0f, 20f);
                            StrStatus = "shooting";
                            m_AudioSource.volume = 0.25f;
                            m_AudioSource.clip = (AudioClip)Resources.Load("audio/shoot_arrow_3", typeof(AudioClip));
                            m_AudioSource.Play();
                            op_soldier.sGroupState[iGroupIndex].iPlayAdIndex = 4;
                            bulletsc.iShootStep = 0;
                            bCanShot = true;
                            iArrowCount += 1;
                            // Each shot also draws one arrow from the group's shared
                            // iArrowCountMax pool.
                            op_soldier.sGroupState[iGroupIndex].iArrowCountMax -= 1;
                            breLoadok = false;
                        }
                        return false;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Splits str2 on '|' and looks for an exact match: "b" matches "a|b", but "a" does not match
    /// "ab|c".
    /// </summary>
    bool isInSplit(string str1, string str2)
    {   
        for (int i = 0; i < str2.Split('|').Length; i++)
        {
            if (str1 == str2.Split('|')[i])
            {
                return true;
            }
        }
        return false;
    }

    bool isSdTag(string str)
    {       
        return false;
    }
    /// <summary>
    /// True when tg1 is in the enemy NPC tag list and tg2 is not, or when tg1 is in the player tag
    /// list and tg2 is not.
    /// </summary>
    bool isEnemyTag(string tg1, string tg2)
    {
        if (isInSplit(tg1,enm_Ctl_AI.sEnmyNPCTag))
        {
            if (!isInSplit(tg2, enm_Ctl_AI.sEnmyNPCTag))
            {
                return true;
            }
        }
        if (isInSplit(tg1, op_soldier.sPlaysdTag))
        {
            if (!isInSplit(tg2, op_soldier.sPlaysdTag))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 靠近敌人
    /// </summary>
    public void CheckEnemy()
    {
        float fMindis = 100000;
        Collider[] enemyList = Physics.OverlapSphere(transform.position,
            fAttackRange, 1 << LayerMask.NameToLayer("enemy"));
        bFindtarget = false;
        int iNearerCount = 0;
        if (enemyList.Length != 0)
        {
            GameObject minobj = null;
            bool bfind = false;
            foreach (Collider enemy in enemyList)
            {
                // A candidate needs a Navsoldier_enm component (neither lookup returns "-1") and
                // must not be in "attack" or "TransVel" by either status.
                if (GetOther(enemy.gameObject) != "attack" && Getsd(enemy.gameObject) != "attack"
                    && GetOther(enemy.gameObject) != "-1" && Getsd(enemy.gameObject) != "-1" && Getsd(enemy.gameObject) != "TransVel")
                {
                    bfind = true;
                    float fdis = Vector3.Distance(transform.position, enemy.transform.position);
                    // iNearerCount counts improvements to the nearest distance, not candidates;
                    // after the sixth improvement the loop stops and the remaining colliders are
                    // not checked.
                    if (fdis < fMindis)
                    {
                        fMindis = fdis;
                        minobj = enemy.gameObject;
                        iNearerCount++;
                    }
                }
                if (iNearerCount > 5)
                {
                    break;
                }
            }
            if (bfind)
            {
                Attackobj = minobj;
                target = minobj;
                bFindtarget = true;

                if (Vector3.Distance(target.transform.position, transform.position) < 2f)
                {
                    Navsoldier_enm sc_1 = target.GetComponent<Navsoldier_enm>();
                    iGroupIndexEnmy = sc_1.iGroupIndex;
                    // An x of -1000 marks a group without a meeting point. The point is only
                    // recorded when the group has no enemy group or is already fighting this one,
                    // and it is written to both groups.
                    if (op_soldier.sGroupState[iGroupIndex].vMeetPos.x == -1000)
                    {
                        if (op_soldier.sGroupState[iGroupIndex].attackGroupIndex == ""
                       || op_soldier.sGroupState[iGroupIndex].attackGroupIndex == iGroupIndexEnmy.ToString())
                        {
                            op_soldier.sGroupState[iGroupIndex].attackFrontIndex = "";
                            op_soldier.sGroupState[iGroupIndex].attackGroupIndex = iGroupIndexEnmy.ToString();
                            op_soldier.sGroupState[iGroupIndex].bInitMeetPos = true;
                            op_soldier.sGroupState[iGroupIndex].vMeetPos = transform.position;
                            enm_Ctl_AI.sGroupState[iGroupIndexEnmy].vMeetPos = transform.position;
                        }
                    }
                    m_iUpdatePosKind = -1;
                    // Both groups' iAttackCount rise here; only a melee kill in updateBloodPro
                    // lowers this side's count.
                    op_soldier.sGroupState[iGroupIndex].iAttackCount++;
                    StrStatus = "attack";
                    op_soldier.iCheckGroupIndex = iGroupIndex;
                    StrOtherStatus = "attack";

                    vattackDir = target.transform.position - transform.position;
                    vattackDir.Normalize();
                    m_bUpdatePos = true;
                    vPosTarget = target.transform.position;
                    // The enemy is mirrored into the fight: it targets this unit, repaths to this
                    // position and takes over the attack direction and color.
                    sc_1.StrStatus = "attack";
                    sc_1.target = transform.gameObject;
                    enm_Ctl_AI.sGroupState[iGroupIndexEnmy].iAttackCount++;
                    sc_1.vattackDir = vattackDir;
                    sc_1.m_bUpdatePos = true;
                    sc_1.StrOtherStatus = "attack";
                    sc_1.vPosTarget = transform.position;
                    sc_1.oldColorTarget = GetComponent<Renderer>().material.color;
                    sc_1.iGroupIndexEnmy = iGroupIndex;
                }
                else
                {
                    target = null;
                }
            }
        }
    }    
    /// <summary>
    /// 更新头顶血量
    /// </summary>
    /// <param name="gb"></param>
    /// <param name="inumFm"></param>
    /// <param name="iNumFz"></param>
    public void updateUIGroupBlood(GameObject gb, int inumFm, int iNumFz, int iGrpIndex)
    {
        if (iGrpIndex != -1)
        {
            enm_Ctl_AI.sGroupState[iGrpIndex].gbflag_Icon.transform.Find("num_sd").GetComponent<Text>().text = iNumFz.ToString();
            enm_Ctl_AI.sGroupState[iGrpIndex].gbflag_Icon.SendMessage("StartEffect");
        }

        float fgxsz = (float)iNumFz / MainData.iGroupMax;
        if (gb)
        {
            gb.GetComponent<Image>().fillAmount = fgxsz;
        }
    }
    /// <summary>
    /// 开始扣血
    /// </summary>
    /// <param name="fxt"></param>
    public void updateBloodPro(float fxt, bool bShoot, bool bBoom = false)
    {
        fxt = fxt + MainData.iLeve * MainData.fHpjc;
        GameObject gb = target;
        if (!gb)
        {
            return;
        }        
        if (gb.transform)
        {
            foreach (Transform child in gb.transform)
            {
                if (child.name == "xuetiao")
                {
                    Vector3 fxsize = child.gameObject.transform.localScale;
                    // The kill test runs before new damage is applied: the hit that drives the
                    // scale to zero or below only shrinks the bar, and the next call removes the
                    // enemy.
                    if (fxsize.x <= 0)
                    {
                        StrStatus = "wait";
                        StrOtherStatus = "wait";
                        anim.SetInteger("state", 7);
                        gameObject.GetComponent<Renderer>().material.color = oldColor;                        
                        Navsoldier_enm sc_1 = gb.GetComponent<Navsoldier_enm>();                        
                        // The enemy scene count falls and this side's kill count rises once per
                        // kill.
                        enm_Ctl_AI.iSceneSDCount--;
                        op_soldier.m_iSdKillCount++;    //计算杀的敌人数
                        int igroupIndex1 = sc_1.iGroupIndex;
                        int igroupIndex_my = iGroupIndexEnmy;
                        GameObject gb_1 = Instantiate(dieAnima_enm.transform.Find(
                            enm_Ctl_AI.sGroupState[igroupIndex1].sGroupName).gameObject);
                        dieBody die1 = gb_1.GetComponent<dieBody>();
                        die1.istepHide = 1;
                        GameObject gb_d = Instantiate(op_soldier.gbKillText);
                        Vector3 posSd;
                        // Archers show the kill text at the enemy, melee units at their own
                        // position.
                        if (CompareTag("gongjian"))
                        {
                            posSd= target.transform.position;
                        }
                        else
                        {
                            posSd = transform.position;
                        }                        
                        gb_d.transform.SetParent(op_soldier.canvas.transform);
                        killTextEffect hp_c = gb_d.GetComponent<killTextEffect>();
                        hp_c.vFrom = posSd;
                        hp_c.iShowOkStep = 10;
                        gb_d = null;
                        // The effect is chosen by the enemy's tag, with VenomSpell[4] used for any
                        // other tag.
                        if (target.CompareTag("enm_bubing"))
                        {
                            gb_d = Instantiate(op_soldier.VenomSpell[0]);
                        }
                        if (target.CompareTag("enm_maobing"))
                        {
                            gb_d = Instantiate(op_soldier.VenomSpell[1]);
                        }
                        if (target.CompareTag("enm_qibing"))
                        {
                            gb_d = Instantiate(op_soldier.VenomSpell[2]);
                        }
                        if (target.CompareTag("enm_dunbing"))
                        {
                            gb_d = Instantiate(op_soldier.VenomSpell[3]);
                        }
                        if (target.CompareTag("enm_gongjian"))
                        {
                            gb_d = Instantiate(op_soldier.VenomSpell[4]);
                        }
                        if (!gb_d)
                        {
                            gb_d = Instantiate(op_soldier.VenomSpell[4]);
                        }
                        gb_d.name = "VenomSpell";
                        gb_d.transform.position = posSd;
                        gb_d.GetComponents<ParticleSystem>()[0].Play();
                        gb_d.GetComponent<destroyMe>().del = 1;

                        m_AudioSource.volume = 1;
                        m_AudioSource.clip = (AudioClip)Resources.Load("audio/kill_2", typeof(AudioClip));
                        m_AudioSource.Play();
                        // The integer roll runs from 0 to 99, so values of 81 to 99 shake the
                        // camera, about 19% of kills.
                        if (UnityEngine.Random.Range(0,100)>80)
                        {
                            ShakeCamera.statShake = true;
                        }
                        gb_1.transform.position = gb.transform.position;
                        gb_1.transform.rotation = gb.transform.rotation;

                        GameObject gbFlyText = Instantiate(InitFightMap.sp_text_man);
                        gbFlyText.transform.SetParent(op_soldier.canvas_0.transform);

                        flyText_fight hp_2 = gbFlyText.GetComponent<flyText_fight>();
                        hp_2.vFrom = gb.transform.position;
                        hp_2.fValue = -1;
                        hp_2.istep = 0;
                        hp_2.renshu = InitFightMap.enmHpBack_renshu;
                        hp_2.sKillKind = gb.tag;

                        bool bAll = false;
                        int iDeadCount = 0;
                        // Same bookkeeping as self-destruction: entries are matched by name, and
                        // the others still present set the enemy group's bar and count text.
                        for (int i = 0; i < enm_Ctl_AI.sGroupState[igroupIndex1].isdCount; i++)
                        {
                            GameObject gbtt = enm_Ctl_AI.sGroupState[igroupIndex1].m_gbList[i];
                            if (gbtt)
                            {
                                if (gbtt.name == gb.name)
                                {
                                    enm_Ctl_AI.sGroupState[igroupIndex1].m_gbList[i] = null;
                                }
                                else
                                {
                                    bAll = true;
                                    iDeadCount++;
                                }
                            }
                        }

                        updateUIGroupBlood(enm_Ctl_AI.sGroupState[igroupIndex1].gbflag_Icon_Process,
                            enm_Ctl_AI.sGroupState[igroupIndex1].isdCount, iDeadCount, igroupIndex1);

                        Navsoldier_enm enm_sd= gb.GetComponent<Navsoldier_enm>();
                        if (enm_sd.gbbullet)
                        {
                            DestroyImmediate(enm_sd.gbbullet);
                        }

                        for (int i = gb.transform.childCount - 1; i >= 0; i--)
                        {
                            DestroyImmediate(gb.transform.GetChild(i).gameObject);
                        }

                        // After the enemy is destroyed the method always returns, so no later
                        // child of gb is visited.
                        DestroyImmediate(gb);
                        // With no enemy member left, the group's icon is moved off-screen and its
                        // center destroyed. Player groups targeting it return to "wait" with state
                        // 7, and the team-kill image, text, effect and sound play.
                        if (!bAll)
                        {
                            enm_Ctl_AI.sGroupState[igroupIndex1].gbflag_Icon.transform.position = new Vector3(20000, 0, 0);
                            GameObject gb1 = enm_Ctl_AI.sGroupState[igroupIndex1].gbCenter;
                            if (gb1)
                            {
                                gb1.SetActive(false);
                                for (int i = gb1.transform.childCount - 1; i >= 0; i--)
                                {
                                    DestroyImmediate(gb1.transform.GetChild(i).gameObject);
                                }
                                DestroyImmediate(gb1);
                                enm_Ctl_AI.sGroupState[igroupIndex1].gbCenter = null;
                                for (int i = 0; i < op_soldier.iAddAllGroup; i++)
                                {
                                    if (op_soldier.sGroupState[i].attackGroupIndex == igroupIndex1.ToString())
                                    {
                                        op_soldier.sGroupState[i].attackGroupIndex = "";
                                        op_soldier.sGroupState[i].sStrStatus = "wait";
                                        op_soldier.sGroupState[i].iAnimaInt = 7;
                                    }
                                }
                                op_soldier.sGroupState[iGroupIndex].iPlayAdIndex = 0;
                                anim.SetInteger("state", 7);
                                StrStatus = "wait";
                                GameObject gb_ss1 = Instantiate(op_soldier.TeamKillImage);
                                gb_ss1.transform.SetParent(op_soldier.canvas.transform);
                                gb_ss1.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                TeamkillEffectImage hp_e = gb_ss1.GetComponent<TeamkillEffectImage>();
                                hp_e.vFrom = posSd;
                                hp_e.iShowOkStep = 10;
                                GameObject gb_ss3 = Instantiate(op_soldier.TeamKillText);
                                gb_ss3.transform.SetParent(op_soldier.canvas.transform);
                                gb_ss3.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                TeamkillEffect hp_f = gb_ss3.GetComponent<TeamkillEffect>();
                                hp_f.vFrom = posSd;
                                hp_f.iShowOkStep = 10;
                                GameObject gb_ss2 = Instantiate(op_soldier.BlueSpellMain);
                                gb_ss2.name = "BlueSpell";
                                gb_ss2.transform.position = posSd;
                                gb_ss2.GetComponents<ParticleSystem>()[0].Play();

                                m_AudioSource.volume = 1;
                                m_AudioSource.clip = (AudioClip)Resources.Load("audio/team_kill_0", typeof(AudioClip));
                                m_AudioSource.Play();

                                ShakeCamera.statShake = true;

                                UI_soldierButton.TeamSelIcon.SendMessage("checkButtonEbl");
                            }
                        }                       
                        op_soldier.iCheckGroupIndex = iGroupIndex; 
                        // An archer whose enemy group was never set reports the group of its last
                        // shot instead.
                        if (bShoot)
                        {
                            if (iGroupIndexEnmy == -1)
                            {
                                igroupIndex_my = iGroupIndexEnmyOld;
                            }
                        }
                        // Only melee kills lower this side's iAttackCount and publish
                        // "enemyGroup|ownGroup", for example "2|0" for enemy group 2 and own group
                        // 0.
                        if (!(bShoot || bBoom))
                        {
                            op_soldier.sGroupState[iGroupIndex].iAttackCount -= 1;
                            op_soldier.attackGroupIndex = igroupIndex_my + "|" + iGroupIndex;
                        }
                        return;
                    }
                    else
                    {
                        // Damage accumulates on the enemy's fHPCount, so the bar shows the
                        // fraction of fbulletCountMax already taken.
                        Navsoldier_enm sc_1 = target.GetComponent<Navsoldier_enm>();
                        sc_1.fHPCount += fxt;
                        float fsizexx = sc_1.fHPCount / MainData.fbulletCountMax;
                        fxsize.x = 1 - fsizexx;
                        child.gameObject.transform.localScale = fxsize;
                    }
                }
            }
        }
    }
}
