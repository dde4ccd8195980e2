/*
 * A pickup box for the fight map. Once the map is loaded, it reads rectangles from
 * InitFightMap.randBoxAreaGroup. After every 22 seconds of unpaused play it jumps to a random
 * point inside one of them. When a player soldier touches it, it grants one random reward: a group
 * buff, extra fight time, or a new batch of soldiers. New soldiers, the hidden group center, the
 * flag icon and the audio are written into op_soldier.sGroupState at slot op_soldier.iAddAllGroup,
 * which then advances. All shared state lives in static fields of MainData, InitFightMap and
 * op_soldier.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class randBox_fight : MonoBehaviour
{
    /// <summary>
    /// Axis-aligned rectangle on the ground plane, stored as (x, z) pairs. The corners are kept in
    /// walking order: p1 (minX,minZ), p2 (minX,maxZ), p3 (maxX,maxZ), p4 (maxX,minZ).
    /// IsPointInMatrix depends on that order to pair opposite edges.
    /// </summary>
    public class RandArea
    {
        public Vector2 p1;
        public Vector2 p2;
        public Vector2 p3;
        public Vector2 p4;
    }

    /// <summary>
    /// Default grid size only; createsd overwrites both values with the same square side before
    /// laying out soldiers.
    /// </summary>
    int iFormationWidth = 5;
    int iFormationHeight = 8;
    string sd_name = "";
    private AudioSource m_AudioSource;

    public static int iStep = 7;
    public static bool bCreatNext = false;
    public static int m_CreatCount = -1;
    public static string m_sNowTag = "-1";
    List<RandArea> m_RandArea = new List<RandArea>();
    GameObject add_on_tool;
    /// <summary>
    /// Set on the first qualifying touch and blocks further rewards until the 22-second respawn
    /// clears it.
    /// </summary>
    public bool bPick = false;

    /// <summary>
    /// Scene effect found by name once in Awake; each pickup moves it above the box and replays it.
    /// </summary>
    GameObject MagicPillarBlastBlue;

    void Start()
    {

    }

    /// <summary>
    /// Awake caches scene objects before any Update. Parking the box at y -100 keeps it out of play
    /// until its first initPos, which comes 22 seconds after fighting starts.
    /// </summary>
    private void Awake()
    {
        m_AudioSource = GetComponent<AudioSource>();

        add_on_tool = GameObject.Find("add_on_tool");

        MagicPillarBlastBlue = GameObject.Find("MagicPillarBlastBlue");
        transform.position = new Vector3(0, -100, 0);
    }
    GameObject gbParent;
    Vector3 vPos_randBox;
    GameObject randBoxAreaGroup;
    /// <summary>
    /// Seconds accumulated only on frames that pass the pause, finish and load checks, so paused
    /// time does not count toward the 22-second respawn.
    /// </summary>
    float fShowBox=0;
    /// <summary>
    /// Counts rectangle tests across the recursive retries of initPos; it grows by the number of
    /// areas per attempt, not by one.
    /// </summary>
    int iAddCount;
    /// <summary>
    /// Lets initArea run exactly once, on the first frame the map is loaded, because the area group
    /// is only usable after loading.
    /// </summary>
    bool bInitArea = false;
    void Update()
    {
        if (MainData.bGamePause)
        {
            return;
        }
        if (InitFightMap.bFinishFight)
        {
            return;
        }
        if (!InitFightMap.bLoadOk)
        {
            return;
        }

        if (!bInitArea)
        {
            bInitArea = true;
            initArea();
        }

        // Every 22 seconds: clear the pick flag, hide the selection marker, show the shadow, and
        // relocate. Each respawn makes the box collectable again.
        fShowBox += Time.deltaTime;
        if (fShowBox > 22)
        {
            fShowBox = 0;
            bPick = false;
            transform.Find("selsd").GetComponent<Renderer>().enabled = false;
            transform.Find("shadows").GetComponent<Renderer>().enabled = true;
            initPos();
        }
    }

    /// <summary>
    /// Builds one RandArea per child of the area group from its position and renderer bounds.
    /// Example: center (10,20) with size 4x6 gives p1 (8,17), p2 (8,23), p3 (12,23), p4 (12,17).
    /// Each child is deactivated after its bounds are read, so the marker objects are no longer
    /// shown.
    /// </summary>
    void initArea()
    {
        foreach (Transform tr in InitFightMap.randBoxAreaGroup.transform)
        {
            Vector2 p = new Vector2();
            p.x = tr.position.x;
            p.y = tr.position.z;

            float fWidth = tr.GetComponent<Renderer>().bounds.size.x;
            float fHeight = tr.GetComponent<Renderer>().bounds.size.z;

            RandArea sRandArea = new RandArea();
            sRandArea.p1 = new Vector2(p.x - fWidth / 2, p.y - fHeight / 2);
            sRandArea.p2 = new Vector2(p.x - fWidth / 2, p.y + fHeight / 2);
            sRandArea.p3 = new Vector2(p.x + fWidth / 2, p.y + fHeight / 2);
            sRandArea.p4 = new Vector2(p.x + fWidth / 2, p.y - fHeight / 2);

            m_RandArea.Add(sRandArea);

            tr.gameObject.SetActive(false);
        }
    }

    void initPos()
    {
        bool bInRandArea = false;
        // Integer Range overloads exclude the max, so x falls in -75..74 and z in -70..69; y is
        // fixed at 2.2.
        Vector3 vNew = new Vector3(UnityEngine.Random.Range(-75, 75), 2.2f, UnityEngine.Random.Range(-70, 70));
        for (int i = 0; i < m_RandArea.Count; i++)
        {
            Vector2 v = new Vector2();
            v.x = vNew.x;
            v.y = vNew.z;
            iAddCount += 1;
            // A hit on any rectangle is enough. The loop still goes on, and iAddCount still grows
            // once per rectangle.
            if (IsPointInMatrix(m_RandArea[i].p1, m_RandArea[i].p2, m_RandArea[i].p3, m_RandArea[i].p4, v))
            {
                vPos_randBox = transform.position; vPos_randBox.y = 2;
                bInRandArea = true;
            }
        }
        // On a miss, the method calls itself with a fresh random point until 100 rectangle tests
        // have been made. With 4 areas, that allows 25 candidate points.
        if ((!bInRandArea) && (iAddCount < 100))
        {
            initPos();
        }
        else
        {
            if (bInRandArea)
            {
                transform.position = vNew;
                print("aaaaaaaaaaaaooooooooooook");
            }
            else
            {
                // Fallback when no candidate landed in an area within the test budget.
                transform.position = new Vector3(0, 2, 0);
                print("100次");
            }
        }
        // Each recursion level resets the counter on return, so the next respawn starts its budget
        // from zero.
        iAddCount = 0;
    }

    //2D向量叉乘：  vector1 X vector2 = |vector1|*|vector2|*sin˚
    //三点p1,p2,p,叉乘计算得到：p在p1,p2的顺时针或逆时针方向,sin值越大,夹角越大,越靠近垂直的方向。

    //定义：两点p1和p2,组成向量L12(向量：起点是p1,终点是p2),p是L12外的一个点
    //1,原理：(p2.x - p1.x) * (p.y - p1.y) - (p.x - p1.x) * (p2.y - p1.y)
    //1,>0:L12的(左边/顺时针),<0:L12的(右边/逆时针),=0:p点在L12上

    /// <summary>
    /// 叉乘计算原理：(p2.x - p1.x) * (p.y - p1.y) - (p.x - p1.x) * (p2.y - p1.y)
    /// 因为矩形的对边平行，所以只需求两点形成的向量与矩阵的两个邻接点形成的两个向量的叉积
    /// 结果scale >0:顺时针，<0:逆时针，=0:点在直线上
    /// </summary>
    private float GetCross(Vector2 p1, Vector2 p2, Vector2 p)
    {
        // 2D cross product of p1→p2 with p1→p. Its sign tells which side of the line p lies on.
        // Example: p1 (0,0), p2 (0,10), p (5,5) gives 0*5 - 5*10 = -50.
        return (p2.x - p1.x) * (p.y - p1.y) - (p.x - p1.x) * (p2.y - p1.y);
    }

    /// <summary>
    /// 判断该点是否在矩形内部
    /// mn×np>=0 && pq×qm>=0
    /// 说明：矩形是平行的,只需计算两对不平行的边对应的两个向量是否在同一侧即可(顺时针/逆时针)
    /// </summary>
    /// <param name="p1">矩形一角</param>
    /// <param name="p2">矩形一角</param>
    /// <param name="p3">矩形一角</param>
    /// <param name="p4">矩形一角</param>
    /// <param name="p">是否在矩形内的点</param>
    private bool IsPointInMatrix(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, Vector2 p)
    {
        // Edges p1→p2 and p3→p4 run in opposite directions, so a point between them gets the same
        // sign from both and a non-negative product. The same holds for the other edge pair. A
        // zero cross counts as inside, so points on the border pass. Example with the 8..12 by
        // 17..23 rectangle: (10,20) gives (-12)*(-12) ≥ 0 for both pairs and is inside. (14,20)
        // gives (-36)*12 < 0 and is outside.
        return GetCross(p1, p2, p) * GetCross(p3, p4, p) >= 0 && GetCross(p2, p3, p) * GetCross(p4, p1, p) >= 0;
    }

    /// <summary>
    /// Applies the layer to the object and, recursively, to every descendant; a null object stops
    /// that branch.
    /// </summary>
    void SetLayer(GameObject obj, int layer)
    {
        if (obj == null)
            return;

        obj.layer = layer;
        Transform transform = obj.transform;
        for (int i = 0; i < transform.childCount; i++)
        {
            SetLayer(transform.GetChild(i).gameObject, layer);
        }
    }


    GameObject gbCenter;
    /// <summary>
    /// Adds iCount soldiers of kind iSoKind. It first updates the totals, saved data and head-count
    /// text, then spawns them in a square grid around the box. Finally it builds the group's hidden
    /// center object, flag icon and audio in the current op_soldier group slot.
    /// </summary>
    void createsd(int iSoKind, int iCount)
    {
        MainData.m_sSoldierKind[iSoKind].iCount += iCount;
        MainData.m_iMaxSd += iCount;
        MainData.m_iMaxSdOld += iCount;
        MainData.m_jsonInitTemp.sdNumber[iSoKind] = MainData.m_sSoldierKind[iSoKind].iCount.ToString();
        Main.donotdes.SendMessage("SaveDatabq_sd");
        InitFightMap.HpBack_renshu.GetComponent<Text>().text = MainData.m_iMaxSd.ToString();

        string sTag = MainData.m_sSoldierKind[iSoKind].sTagName;
        sd_name = MainData.m_sSoldierKind[iSoKind].sKindName;
        Color mcolor = new Color(0x11 / 255.0f, 0xe7 / 255.0f, 0xba / 255.0f);

        gbParent = InitFightMap.gbCubeCenterGroup;
        string[] stagList = new string[10];
        Color[] colorList = new Color[10];
        string[] s = op_soldier.sPlaysdTag.Split('|');
        for (int i = 0; i < s.Length; i++)
        {
            stagList[i] = s[i];
            colorList[i] = mcolor;
        }

        float fSpan_wid = 1.5f;
        float fSpan_hei = 1.5f;
        // Square side is floor(sqrt(iCount)) + 1, so the grid always has more cells than soldiers.
        // Example: 20 gives side 5, i.e. 25 cells, and the loops stop at index 20.
        int iMaxSdAdd = (int)Mathf.Sqrt(iCount) + 1;
        iFormationWidth = iMaxSdAdd;
        iFormationHeight = iMaxSdAdd;

        op_soldier.sGroupState[op_soldier.iAddAllGroup].sGroupName = sTag;

        op_soldier.sGroupState[op_soldier.iAddAllGroup].isFormation = false;

        int index = 0;
        // Template flag under CanvasFlag for this kind; it is cloned further down for this group's
        // icon.
        GameObject baseflag = InitFightMap.CanvasFlag.transform.Find("flagNew_" + sTag).gameObject;
        bool bReturn = false;
        for (int i = 0; i < iFormationWidth; ++i)
        {
            for (int j = 0; j < iFormationHeight; ++j)
            {
                // Ends both loops once iCount soldiers exist. The bReturn flag carries the break
                // out of the outer loop.
                if ((iCount != -1) && (index >= iCount))
                {
                    bReturn = true;
                    break;
                }
                // Only the five listed tags pick a prefab.
                GameObject sdPrefab = null;
                if (sTag == "bubing")
                    sdPrefab = Instantiate(InitFightMap.gbCubeSoldier);
                if (sTag == "maobing")
                    sdPrefab = Instantiate(InitFightMap.gbSphereSoldier);
                if (sTag == "gongjian")
                    sdPrefab = Instantiate(InitFightMap.gbCapsuleSoldier);
                if (sTag == "qibing")
                    sdPrefab = Instantiate(InitFightMap.gbCylinderSoldier);
                if (sTag == "dunbing")
                    sdPrefab = Instantiate(InitFightMap.gbdunbing);


                sdPrefab.name = "Soldier" + op_soldier.iSoldierCount;
                // Each soldier takes the group's next list slot, because isdCount is incremented
                // after placement.
                op_soldier.sGroupState[op_soldier.iAddAllGroup].m_gbList[op_soldier.sGroupState[op_soldier.iAddAllGroup].isdCount] = sdPrefab;

                sdPrefab.SetActive(true);
                Navsoldier baseNav = sdPrefab.GetComponent<Navsoldier>();

                op_soldier.sGroupState[op_soldier.iAddAllGroup].m_Navsoldier[op_soldier.sGroupState[op_soldier.iAddAllGroup].isdCount] = baseNav;

                baseNav.iGroupIndex = op_soldier.iAddAllGroup;


                baseNav.StrStatus = "wait";
                // Per-kind stats. fsBonusTo names the enemy tag that the MainData.fAttackBonus
                // applies against for that kind.
                if (sTag == "bubing")
                {
                    baseNav.fAttackRange = 10f;
                    baseNav.fbulletCountMax = 20;
                    baseNav.fbulletSpeed = 20;

                    baseNav.fMoveSpeed = 4;
                    baseNav.fMeleeAttack = 10;
                    baseNav.fHPCountMax = 20;
                }
                if (sTag == "maobing")
                {
                    baseNav.fAttackRange = 10f;
                    baseNav.fbulletCountMax = 20;
                    baseNav.fbulletSpeed = 20;

                    baseNav.fMoveSpeed = 4;
                    baseNav.fMeleeAttack = 8;

                    baseNav.fsBonusTo = "enm_qibing";
                    baseNav.fAttackBonus = MainData.fAttackBonus;

                    baseNav.fHPCountMax = 20;
                }

                if (sTag == "qibing")
                {
                    baseNav.fAttackRange = 10f;
                    baseNav.fbulletCountMax = 20;
                    baseNav.fbulletSpeed = 20;
                    baseNav.fMoveSpeed = 10;
                    baseNav.fsBonusTo = "enm_gongjian";
                    baseNav.fAttackBonus = MainData.fAttackBonus;
                    baseNav.fMeleeAttack = 8;
                    baseNav.fHPCountMax = 20;
                }
                if (sTag == "dunbing")
                {
                    baseNav.fAttackRange = 10f;
                    baseNav.fbulletCountMax = 20;
                    baseNav.fbulletSpeed = 20;
                    baseNav.fMoveSpeed = 3;
                    
                    baseNav.fMeleeAttack = 4;
                    baseNav.fHPCountMax = 20;
                }
                if (sTag == "gongjian")
                {
                    baseNav.fAttackRange = 10f;
                    baseNav.fbulletCountMax = 20;
                    baseNav.fbulletSpeed = 20;
                    baseNav.fMoveSpeed = 6;

                    baseNav.fsBonusTo = "enm_maobing";
                    baseNav.fAttackBonus = MainData.fAttackBonus;
                    baseNav.fMeleeAttack = 0.5f;
                    baseNav.fHPCountMax = 2;
                }
                

                SetLayer(sdPrefab, LayerMask.NameToLayer("player"));
                sdPrefab.tag = sTag;
                foreach (Transform ch in sdPrefab.transform)
                {
                    if (ch.name == "selsd")
                        ch.gameObject.GetComponent<Renderer>().enabled = false;
                }


                sdPrefab.transform.SetParent(gbParent.transform, true);
                // Reading .material gives this renderer its own material instance, so the color
                // does not change the shared prefab material.
                sdPrefab.GetComponent<Renderer>().material.color = mcolor;
                sdPrefab.transform.localRotation = Quaternion.Euler(0, 90, 0);

                Vector3 vPos = transform.position; vPos.y = 2;
                // iFormationWidth / 2 is integer division. With side 5 the offset is 2*1.5 = 3, so
                // columns sit at x = box.x - 2.6, -1.1, 0.4, 1.9, 3.4. Rows follow the same
                // pattern in z with +0.5.
                sdPrefab.transform.position = new Vector3(j * fSpan_wid - iFormationWidth / 2 * fSpan_wid + vPos.x + 0.4f, 4.5f,
                    i * fSpan_hei - iFormationHeight / 2 * fSpan_hei + vPos.z + 0.5f);

                op_soldier.iSoldierCount += 1;
                op_soldier.sGroupState[op_soldier.iAddAllGroup].isdCount += 1;
                op_soldier.sGroupState[op_soldier.iAddAllGroup].iAliveCount += 1;

                op_soldier.m_iSdCount += 1;
                index++;
                op_soldier.iSceneSDCount += 1;
            }
            if (bReturn)
                break;
        }
        //下面再创建一个base 隐藏起来 出现buff提示名字
        GameObject AllSoldierGroup;
        // An invisible clone of the cube soldier serves as the group center, gbCenter. Its
        // renderer is off and its children are deactivated, but it keeps a Navsoldier whose move
        // speed matches the kind.
        AllSoldierGroup = Instantiate(InitFightMap.gbCubeSoldier);
        op_soldier.sGroupState[op_soldier.iAddAllGroup].gbCenter = AllSoldierGroup;

        AllSoldierGroup.transform.SetParent(gbParent.transform, true);
        AllSoldierGroup.GetComponent<Renderer>().material.color = mcolor;

        AllSoldierGroup.transform.localRotation = Quaternion.Euler(0, 90, 0);
        AllSoldierGroup.GetComponent<Renderer>().enabled = false;
        AllSoldierGroup.SetActive(true);
        Navsoldier navCenter = AllSoldierGroup.GetComponent<Navsoldier>();

        if (sTag == "bubing")
        {
            navCenter.fMoveSpeed = 4;
        }
        if (sTag == "maobing")
        {
            navCenter.fMoveSpeed = 4;
        }
        if (sTag == "qibing")
        {
            navCenter.fMoveSpeed = 10;
        }
        if (sTag == "dunbing")
        {
            navCenter.fMoveSpeed = 3;
        }
        if (sTag == "gongjian")
        {
            navCenter.fMoveSpeed = 6;
        }

        if (sTag == "gongjian")
        {
            op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowMax = MainData.iArrowMax;
            // Arrow stock scales with the archers actually created. Example: 20 archers with
            // iArrowMax 10 gives 200, truncated to int.
            op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowCountMax = (int)(index * op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowMax);
            op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowCountMaxDef = (int)(index * op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowMax);

        }
        Vector3 vPos1 = transform.position;
        // Placed at grid cell (0,0) of the formation, slightly lower (y 3.6) and with a larger z
        // offset than the soldiers.
        AllSoldierGroup.transform.position = new Vector3(0 * fSpan_wid - iFormationWidth / 2 * fSpan_wid + vPos1.x + 0.4f, 3.6f,
            0 * fSpan_hei - iFormationHeight / 2 * fSpan_hei + vPos1.z + 1.1f);

        //再创旗帜--------------------------------------------------------------

        GameObject flag_icon = Instantiate(baseflag);
        op_soldier.sGroupState[op_soldier.iAddAllGroup].gbflag_Icon_Process = flag_icon.transform.Find("mask").transform.Find("blood_center").gameObject;
        // The float cast avoids integer division. Example: 20 soldiers with iGroupMax 40 fills the
        // flag's blood bar to 0.5.
        float fPro = (float)index / MainData.iGroupMax;
        op_soldier.sGroupState[op_soldier.iAddAllGroup].gbflag_Icon_Process.GetComponent<Image>().fillAmount = fPro;
        op_soldier.sGroupState[op_soldier.iAddAllGroup].gbflag_Icon = flag_icon;
        flag_icon.name = "flag_Icon_" + op_soldier.iAddAllGroup;
        flag_icon.transform.SetParent(baseflag.transform.parent);
        flag_icon.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        // Moves the cir_attch part to x 10000, far outside the screen area.
        flag_icon.transform.Find("cir_attch").GetComponent<RectTransform>().position = new Vector3(1000.0f * 10, -1.3f, 0);
        op_soldier.sGroupState[op_soldier.iAddAllGroup].bFlagMove = true;

        AllSoldierGroup.name = sTag + "Center_" + op_soldier.iAddAllGroup;

        //add audio
        AllSoldierGroup.AddComponent<AudioSource>().spatialBlend = 1;
        AllSoldierGroup.GetComponent<AudioSource>().volume = 0.5f;
        // GroupAudio is told the group slot so it can look up this group in
        // op_soldier.sGroupState.
        AllSoldierGroup.AddComponent<GroupAudio>();
        AllSoldierGroup.GetComponent<GroupAudio>().iGroupIndex = op_soldier.iAddAllGroup;


        foreach (Transform transform in AllSoldierGroup.transform)
        {
            transform.gameObject.SetActive(false);
        }
        op_soldier.sGroupState[op_soldier.iAddAllGroup].sStrStatus = "wait";
        // Must come after every sGroupState write above; the next createsd call or other group
        // creation then gets a fresh slot.
        op_soldier.iAddAllGroup += 1;
    }

    /// <summary>
    /// Rewards are handed out only when the touching object's name contains "Soldier" but not
    /// "enm", and only while the box is not already picked.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if ((other.gameObject.name.IndexOf("Soldier") != -1)
            && (other.gameObject.name.IndexOf("enm") == -1)
            && (!bPick)
            )
        {
            // The touching soldier's group receives any buff, whatever group its own kind belongs
            // to.
            int index_gouzi = other.GetComponent<Navsoldier>().iGroupIndex;

            transform.Find("selsd").GetComponent<Renderer>().enabled = false;
            transform.Find("shadows").GetComponent<Renderer>().enabled = false;
            bPick = true;

            effectCut ef = this.gameObject.AddComponent<effectCut>();
            ef.m_iEffectStep = 12;
            ef.sCutName = "tree";
            ef.m_iIndex = 0;

            // The int overload gives 0..4 with equal weight; each value maps to one reward case
            // below.
            int iRandType = UnityEngine.Random.Range(0, 5);
            string sTip = "";
            int index = -1;
            
            switch (iRandType)
            {
                case 0:
                    sTip = "速度增加!";
                    index = (int)MainData.bufftype.speed;
                    break;
                case 1:
                    // Random kind 0..4 and a count of 10..29, spawned immediately around the box's
                    // current position.
                    int iRandSD = UnityEngine.Random.Range(0, 5);
                    int iRandSDNum = UnityEngine.Random.Range(10, 30);
                    sTip = "奖励" + MainData.m_sSoldierKind[iRandSD].sKindName + " " + iRandSDNum + " 名!";

                    //奖励创建士兵
                    createsd(iRandSD, iRandSDNum);

                    break;
                case 2:
                    sTip = "战力增加!";
                    index = (int)MainData.bufftype.attack;
                    break;
                case 3:
                    // Adds 15..29 seconds to the fight timer directly; no group buff is involved.
                    int iTime = UnityEngine.Random.Range(15, 30);
                    sTip = "时间延长" + iTime + "秒!";
                    MainData.Fight_TimeOut += iTime;

                    break;
                case 4:
                    index = (int)MainData.bufftype.fanghu;
                    sTip = "防护增加!";
                    break;
            }
            Vector3 v = transform.position; v.y = 5;
            MagicPillarBlastBlue.transform.position = v;
            MagicPillarBlastBlue.GetComponent<ParticleSystem>().Play();
            // index stays -1 for the soldier and time rewards, so only the three buff cases reach
            // this block.
            if (index != -1)
            {
                int iToolCount = op_soldier.sGroupState[index_gouzi].iToolList.Count;
                // A group can hold at most five buff icons. At five, the buff is neither applied
                // nor shown, but the tip text still appears.
                if (iToolCount < 5)
                {
                    for (int i = 0; i < op_soldier.sGroupState[index_gouzi].isdCount; i++)
                    {
                        // Unity's object truthiness skips destroyed or empty slots, so only living
                        // soldiers get the bonus.
                        if (op_soldier.sGroupState[index_gouzi].m_gbList[i])
                        {
                            Navsoldier navsdstatus = op_soldier.sGroupState[index_gouzi].m_Navsoldier[i];
                            // Matches on the enum's integer value: 0 raises move speed, 1 raises
                            // fAttackFH, 2 raises melee attack.
                            switch (index)
                            {
                                case 0:
                                    navsdstatus.fMoveSpeed += 10f;
                                    break;
                                case 1:
                                    navsdstatus.fAttackFH += 5f;
                                    break;
                                case 2:
                                    navsdstatus.fMeleeAttack += 5f;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    GameObject gb = Instantiate(add_on_tool);
                    gb.transform.SetParent(op_soldier.sGroupState[index_gouzi].gbflag_Icon.transform.Find("add"));
                    // Icons line up left to right 38 units apart: slot 0 at x 30, slot 4 at x 182.
                    gb.GetComponent<RectTransform>().anchoredPosition = new Vector3(iToolCount * 38 + 30, 19.7f, 0);
                    gb.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                    gb.name = "add_" + iToolCount;
                    // The sprite path uses the buff's enum value, so each buff type has its own
                    // image file.
                    Sprite currentSprite = Resources.Load("image/add/add_" + index, typeof(Sprite)) as Sprite;
                    gb.GetComponent<Image>().sprite = currentSprite;
                    op_soldier.sGroupState[index_gouzi].iToolList.Add(index);
                }
            }

            // Floating tip showing the reward text, positioned on op_soldier's canvas and animated
            // by TextMovedByDOTween.
            GameObject textObj = Instantiate(op_soldier.fly_tip_text);
            textObj.transform.SetParent(op_soldier.canvas.transform);
            textObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(27, 0, 0);
            textObj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            textObj.GetComponent<Text>().text = sTip;
            TextMovedByDOTween textMoved = textObj.GetComponent<TextMovedByDOTween>();
            textMoved.fcount = 1;
            textMoved.fShowTime = 2;
        }
    }
}
