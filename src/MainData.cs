/*
 * Holds the game's shared state as static fields on a MonoBehaviour, so other scripts can read and
 * write one copy of soldier stats, item text, shop goods, tools, heroes, tips and counters through
 * the class name. The field initializers give first values, and Start then resets counters and
 * allocates and fills the tables. Until Start has run, the class-typed array slots are null. Start
 * also writes to hero_list, tool_list and goods_list. Each frame, Update watches the string sState
 * and, on one value, swaps it to another and resets two fields on Main.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class MainData : MonoBehaviour
{
    /// <summary>
    /// Plain holder of counters and two 10-slot string arrays; one shared instance is kept in
    /// m_jsonInitTemp.
    /// </summary>
    public class jsonInitTemp
    {
        public int numMan = 0;
        public int numManOld = 0;

        public int numCoins = 0;
        public int lv = 0;
        public int lvnum = 0;
        public int numWzp = 0;
        public int numYzp = 0;
        /// <summary>
        /// Both arrays start as 10 null strings; nothing in this class fills them.
        /// </summary>
        public string[] sdNumber = new string[10];
        public string[] bqNumber = new string[10];
    }

    /// <summary>
    /// Static fields without an initializer start at zero (or a zero vector); Start assigns several
    /// of them.
    /// </summary>
    public static Vector3 vPlayMapInitPos;
    public static Vector3 vEnmMapInitPos;
    public static float fAttackBonus;
    public static int iRefreshGoodsNum;
    public static int m_iMaxenmSd;
    public static int m_iMaxenmSdOld;
    public static int iScalNum;
    public static int iScalNumbq;
    public static int iNoRoadTipKind;
    public static int iaddtest;
    public static int iTipMAX;
    public static int tsjfreLoadMax;
    public static int tsjdanyao;

    public static int iSf_Sel_count = 0;
    /// <summary>
    /// Holds an inclusive-looking pair of int bounds plus two names; the constructor zeroes both
    /// bounds, and Start sets both shared instances to 5 and 20.
    /// </summary>
    public class RandFromTo
    {
        public string sKindName;
        public string sTagName;
        public int iFrom;
        public int iTo;
        public RandFromTo()
        {
            iFrom = 0;
            iTo = 0;


        }
    }
    public static RandFromTo taopao_zw = new RandFromTo();
    public static RandFromTo taopao_fl = new RandFromTo();
    /// <summary>
    /// Name, tag and a count for one soldier kind; the count starts at 0 and the strings stay null
    /// until Start assigns them.
    /// </summary>
    public class SoldierKind
    {
        public string sKindName;
        public string sTagName;
        public int iCount;

        public SoldierKind()
        {
            iCount = 0;
        }
    }
    /// <summary>
    /// These initializers run once when the class is first used, but static values outlive a scene,
    /// so Start writes the same numbers again each time a MainData component starts.
    /// </summary>
    public static int iHeroValueMax = 100;
    public static int iBoomMini = 10;
    public static int iBoomMax = 25;
    public static int iLeveUpMax = 25;
    public static int iLeve = 10000;
    public static int iLeveOld = -1;
    public static int iLeveEnm = 1;
    public static int iHpNow = 0;

    public static int iWzpSd = 0;

    public static int iYzpSd = 0;
    public static int numManOld = 0;
    public enum bufftype { speed, fanghu, attack }
    /// <summary>
    /// Three parallel 20-slot arrays indexed together; Start writes sAreaName and iState for slots
    /// 0 to 8.
    /// </summary>
    public class MaskObj
    {
        public string[] sAreaName = new string[20];
        public int[] iIndex = new int[20];
        public int[] iState = new int[20];
    }
    public static bool bTsjUnlock = false;
    public static int iCoinsNumShow = 0;
    public static MaskObj obMaskObj;
    public static bool autoReStartGrid=false;
    
    /// <summary>
    /// Start first computes a mask from obMaskObj and then overwrites this field with 5, so 5 is
    /// the value that remains.
    /// </summary>
    public static int iCombinedmask = 10;

    /// <summary>
    /// Pairs an enemy soldier with a player soldier; isuse starts at -1.
    /// </summary>
    public class killVs
    {
        public Navsoldier_enm enm;
        public Navsoldier play;
        public int isuse;
        public killVs()
        {
            isuse = -1;
        }

    }
    /// <summary>
    /// The 500 slots are null until Start creates a killVs for every one.
    /// </summary>
    public static killVs[] vsKill = new killVs[500];
  
   
    /// <summary>
    /// Update reacts only when this holds "gridbackmainmap_2"; Start sets it to an empty string.
    /// </summary>
    public static string sState = "";
    public static bool bGamePause = false;
    public static  int iCubeManMaxShowTxt = 10;
    public static int iCubeManMax = 1;

    public static int m_iMapid = -1;
    public static int ijsonID = -1;
    public static int iScreenWidth=1080;
    public static int iScreenHeight = 2160;
    public static int iCityOldState = -1;
    public static int iCountTech = 0;
    public static int iCountTechAt = 0;
    public static int map_real_id=0;
    public static int isTech = 0;
    public static float du_speed = 1;

    public static float Boom_speed = 10;
    public static int numzhuanhuan = 0;
    /// <summary>
    /// Start fills slots 0 to 9 with tip text; iTipMAX is set to 9, the highest filled index.
    /// </summary>
    public static string[] m_sInforTip = new string[20];
    /// <summary>
    /// One daily reward line: display text, icon index, amount, and a kind field that Start does
    /// not set.
    /// </summary>
    public class itemString
    {
        public int iKind;

        public string itemStringItem;
        public int iIconIndex;
        public int iNum;


    }
    /// <summary>
    /// Start creates and fills slots 0 to 11; slots 12 to 19 stay null.
    /// </summary>
    public static itemString[] itemString_sub = new itemString[20];
    public static int iScalfac = 60;
    public static int iScalfacbq = 22;
    public static int iCubeManMaxTemp = 1;
    public static int iCubeManMaxTempReal = 1;
    public static int iAdsKind = 1;
    public static int iLevelMax = 0;
    public static int iLevelMax_exc = 0;
    public static int Fight_TimeOut = 0;
    public static int Boom_num = 0;
    public static int iAddPick = 0;
    public static int iYJCountDown = 15;
    public static int iCoinsNum = 0;
    public static int iArrowMax = 5;
    
    public static int iTimeRefreshGoods = 15;
    public static int fDunToGong = 7;
    public static float fHpjc = 1;
    public static float fCaptureflag = 0.0f;
    public static int shootHpMax = 1;
    public static int taoliHpMax = 4;
    
    public static float fUpHpWithEnm = 0.5f;
    
    public static int iGroupMax;
    public class bqKind
    {
        public string sKindName;
       
        public int iCount;

        public bqKind()
        {
            iCount = 0;
        }
    }

    /// <summary>
    /// Start creates all 10 entries but names only slots 0 to 6, so names in 7 to 9 stay null.
    /// </summary>
    public static bqKind[] m_sbqKind = new bqKind[10];

    public static List<int> m_iListGroup_sd = new List<int>();
    public static List<int> m_iListGroup_enmsd = new List<int>();
    public static List<string> m_iListKill = new List<string>();
    public static List<string> m_iListKill_enm = new List<string>();
    /// <summary>
    /// Per-kind soldier stats; the constructor zeroes every number and empties both names, so
    /// unfilled slots read as zero and "".
    /// </summary>
    public class sdKindValue
    {
        public float fAttackRange;
        public float fbulletCountMax;
        public float fbulletSpeed;
        public float fMoveSpeed;
        public float fMeleeAttack;
        public float fHPCountMax;
        public string sKindName;
        public string sTagName;
        public string sTip;
        
       
        public sdKindValue()
        {
            sTagName = "";
            sKindName = "";
            fAttackRange = 0;
            fbulletCountMax = 0;
            fbulletSpeed = 0;
            fMoveSpeed = 0;
            fMeleeAttack = 0;
            fHPCountMax = 0;

        }
    }
    public static int ibqRndFrom = 5;
    public static int ibqRndTo = 20;
    public static int itsjMax = 3;
    /// <summary>
    /// Start fills slots 0 to 5 with stats; slots 6 to 9 keep the constructor's zeros.
    /// </summary>
    public static sdKindValue[] m_sdKindValue = new sdKindValue[10];
    /// <summary>
    /// Start sets slots 0 to 5 to the rising values 10, 25, 50, 90, 150 and 220; slots 6 to 9 stay
    /// 0.
    /// </summary>
    public static int[] iUnLockLvMax = new int[10];
    /// <summary>
    /// Tool entry with name, amount, description and a kind number; Start fills slots 0 to 3.
    /// </summary>
    public class toolDate
    {
        public string sName;
        public int inum;
        public string sInfor;
        public int iKind;

        public toolDate()
        {
            inum = 0;
            iKind = 0;
        }
    }

    /// <summary>
    /// Hero entry; the constructor zeroes level and value, and Start fills slots 0 to 2.
    /// </summary>
    public class heroDate
    {
        public string sName;
        public int iweili;
        public string sjn_infor;
        public int iFangyu;
        public int iValue;
        public int iLevel;
        public int iKindId;
   
        public heroDate()
        {
            iLevel = 0;
            iValue = 0;
        }

    }
    /// <summary>
    /// Shop entry with name, amount, price and a tag; Start fills slots 0 to 6.
    /// </summary>
    public class goodsDate
    {
        public string sName;
        public int inum;
        public int iPrice;
        public string sTagName;

        public goodsDate()
        {
            inum = 0;


        }
    }

    /// <summary>
    /// Each of these arrays holds 10 null slots until the allocation loop in Start runs.
    /// </summary>
    public static toolDate[] m_sToolDate = new toolDate[10];
    public static heroDate[] m_sHeroDate = new heroDate[10];
    public static goodsDate[] m_sGoodsDate = new goodsDate[10];
    public static SoldierKind[] m_sSoldierKind = new SoldierKind[10];
    public static SoldierKind[] m_sSoldierKindOld = new SoldierKind[10];
    public static SoldierKind[] m_sSoldierKindEnm = new SoldierKind[10];

    /// <summary>
    /// These lists are not cleared in Start, so anything Start adds is appended after any entries
    /// already present.
    /// </summary>
    public static List<int> m_iHeroIDList = new List<int>();
    public static List<int> m_iToolIDList = new List<int>();
    public static List<int> m_iGoodsIDList = new List<int>();

    /// <summary>
    /// Shared instance of the holder above; all its ints start at 0.
    /// </summary>
    public static jsonInitTemp m_jsonInitTemp = new jsonInitTemp();
    public static float fbulletCountMax = 0; 
    public static float fShootXuetiao = 30;
    public static float fShootXuetiaoTo = 50;
    public static int m_inumTsj = 0;
    public static int m_iMaxSd = 0;
    public static int m_iMaxSdOld = 0;
    public static int m_iGongjianShootDis = 0;
    public static int iAutofight = 0;
    // Start is called before the first frame update
    void Start()
    {
        // Resets the shared counters and limits so that a restarted scene does not keep values
        // from the last run.
        iNoRoadTipKind = 0;
        sState = "";
        iGroupMax = 50;
        tsjfreLoadMax = 8;
        tsjdanyao = 3;
        iHeroValueMax = 100;
        iBoomMini = 10;
        iBoomMax = 25;
        iLeveUpMax = 25;
        iLeve = 10000;
        iHpNow = 0;
        iWzpSd = 0;
        iYzpSd = 0;
        iaddtest = 0;

        // Overrides the field initializer of 15 with 5.
        iTimeRefreshGoods = 5;
        iRefreshGoodsNum = 7;
        m_iGongjianShootDis = 50;

        iCombinedmask= 10;
        fAttackBonus = 15;

        // Copies the current coin count once; later changes to iCoinsNum are not mirrored here.
        iCoinsNumShow = iCoinsNum;
       
       
        // A new MaskObj replaces any earlier one, so its arrays start empty on each Start.
        obMaskObj = new MaskObj();



        iUnLockLvMax[0] = 10;
        iUnLockLvMax[1] = 25;
        iUnLockLvMax[2] = 50;
        iUnLockLvMax[3] = 90;
        iUnLockLvMax[4] = 150;
        iUnLockLvMax[5] = 220;

        // Tip text indexed 0 to 9, matching iTipMAX below.
        m_sInforTip[0] = "步兵近战威力强大";
        m_sInforTip[1] = "矛兵武器具有长度优势,克制骑兵";
        m_sInforTip[2] = "弓箭手克制矛兵,近战威力小防御弱";
        m_sInforTip[3] = "骑兵移动迅速,适合进攻弓箭手";
        m_sInforTip[4] = "盾兵防御弓箭手,移动缓慢";
        m_sInforTip[5] = "投石机威力强大,射程远,弹药量有限";
        m_sInforTip[6] = "夺旗成功我方所有队伍增加战力";
        m_sInforTip[7] = "夺旗的时不能攻击敌人";
        m_sInforTip[8] = "无路可走的时候可以用转换格子工具";
        m_sInforTip[9] = "格子区域毒圈收缩到最小时自动开启攻城战";

        iTipMAX = 9;

    
        int iMask = 0;
        int iRnd;
        int iFrom;
        int iTo;
        int j;
        // Allocation must come before the name assignments further down, or those writes would hit
        // null slots.
        for (j = 0; j < 10; j++)
        {
            m_sbqKind[j] = new bqKind();
        }

        // Only 12 of the 20 slots are created, which matches the indices 0 to 11 written below.
        for (j = 0; j < 12; j++)
        {
            itemString_sub[j] = new itemString();
        }

        iRnd = 0;
        iFrom = 1;
        iTo = 5;
        // Random.Range with two ints excludes the upper bound, so each roll is 1 to 4; with a roll
        // of 3, the first line reads with 3 and iNum is 3.
        iRnd = Random.Range(iFrom, iTo);

        itemString_sub[0].itemStringItem = "战马 "+iRnd.ToString()+ " 匹/天";
        itemString_sub[0].iIconIndex = 0;
        itemString_sub[0].iNum= iRnd;
        iRnd = Random.Range(iFrom, iTo);
        itemString_sub[1].itemStringItem = "盾牌 " + iRnd.ToString() + " 面/天";
        itemString_sub[1].iIconIndex = 1;
        itemString_sub[1].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        itemString_sub[2].itemStringItem = "士兵 " + iRnd.ToString() + " 名/天";
        itemString_sub[2].iIconIndex = 2;
        itemString_sub[2].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        itemString_sub[3].itemStringItem = "弓箭 " + iRnd.ToString() + " 把/天";
        itemString_sub[3].iIconIndex = 3;
        itemString_sub[3].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        itemString_sub[4].itemStringItem = "格子转化 " + iRnd.ToString() + " 个/天";
        itemString_sub[4].iIconIndex = 4;
        itemString_sub[4].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        itemString_sub[5].itemStringItem = "长矛 " + iRnd.ToString() + " 支/天";
        itemString_sub[5].iIconIndex = 5;
        itemString_sub[5].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        itemString_sub[6].itemStringItem = "大刀 " + iRnd.ToString() + " 把/天";
        itemString_sub[6].iIconIndex = 6;
        itemString_sub[6].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        // The text shows ten times the roll while iNum keeps the raw roll; a roll of 4 shows 40
        // but stores 4.
        itemString_sub[7].itemStringItem = "金币 " + (iRnd * 10).ToString() + " 枚/天";
        itemString_sub[7].iIconIndex = 7;
        itemString_sub[7].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        // Slots 8 to 11 repeat icon indexes 2, 4, 0 and 7 from earlier entries, each with its own
        // fresh roll.
        itemString_sub[8].itemStringItem = "士兵 " + iRnd.ToString() + " 名/天";
        itemString_sub[8].iIconIndex = 2;
        itemString_sub[8].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        itemString_sub[9].itemStringItem = "格子转化 " + iRnd.ToString() + " 个/天";
        itemString_sub[9].iIconIndex = 4;
        itemString_sub[9].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        itemString_sub[10].itemStringItem = "战马 " + iRnd.ToString() + " 匹/天";
        itemString_sub[10].iIconIndex = 0;
        itemString_sub[10].iNum = iRnd;
        iRnd = Random.Range(iFrom, iTo);
        itemString_sub[11].itemStringItem = "金币 " + (iRnd * 10).ToString() + " 枚/天";
        itemString_sub[11].iIconIndex = 7;
        itemString_sub[11].iNum = iRnd;




        // Only these seven names are set.
        m_sbqKind[0].sKindName = "大刀";
        m_sbqKind[1].sKindName = "长矛";
        m_sbqKind[2].sKindName = "弓箭";
        m_sbqKind[3].sKindName = "战马";
        m_sbqKind[4].sKindName = "盾牌";
        m_sbqKind[5].sKindName = "投石机";
        m_sbqKind[6].sKindName = "平民";

        // Pairs each navigation area name with a state, 1 for entries 0 and 2 and 0 for the rest.
        obMaskObj.sAreaName[0] = "Walkable";
        obMaskObj.iState[0] = 1;
        obMaskObj.sAreaName[1] = "Not walkable";
        obMaskObj.iState[1] = 0;
        obMaskObj.sAreaName[2] = "Jump";
        obMaskObj.iState[2] = 1;
        obMaskObj.sAreaName[3] = "wall0";
        obMaskObj.iState[3] = 0;
        obMaskObj.sAreaName[4] = "wall1";
        obMaskObj.iState[4] = 0;
        obMaskObj.sAreaName[5] = "wall2";
        obMaskObj.iState[5] = 0;
        obMaskObj.sAreaName[6] = "wall3";
        obMaskObj.iState[6] = 0;
        obMaskObj.sAreaName[7] = "wall4";
        obMaskObj.iState[7] = 0;
        obMaskObj.sAreaName[8] = "wall5";
        obMaskObj.iState[8] = 0;
        // Only slots 0 to 7 are summed. Each state is shifted to the bit of its area index, so
        // with Unity's built-in areas Walkable at 0 and Jump at 2 the sum is 1 plus 4, or 5.
        // Entries with state 0 add nothing, whatever index their name resolves to.
        for (int i = 0; i < 8; i++)
            iMask += obMaskObj.iState[i] << UnityEngine.AI.NavMesh.GetAreaFromName(obMaskObj.sAreaName[i]);

        iCombinedmask = iMask;
        // Logs the computed mask before it is replaced.
        print("MainData.iCombinedmask" + iCombinedmask);
        // The fixed value 5 sets bits 0 and 2, the same result as the example above when the
        // built-in area indices apply.
        iCombinedmask = 5;

        // Allocates all 10 slots of every per-kind table in one pass; these must exist before the
        // field writes that follow.
        for (j = 0; j < 10; j++)
        {
            m_sSoldierKindOld[j] = new SoldierKind();
            m_sSoldierKind[j] = new SoldierKind();
            m_sSoldierKindEnm[j] = new SoldierKind();
      
            m_sHeroDate[j]= new heroDate();
            m_sToolDate[j] = new toolDate();
            m_sGoodsDate[j] = new goodsDate();
            m_sdKindValue[j] = new sdKindValue();
         
        }
        // Fills every killVs slot, so each starts with isuse at -1.
        for (j = 0; j < 500; j++)
        {
            vsKill[j] = new killVs();
        }

        // Stats for kinds 0 to 5; kind 5 keeps every number at 0 and differs only by its names and
        // tip.
        m_sdKindValue[0].sKindName = "步兵";
        m_sdKindValue[0].fAttackRange = 0;
        m_sdKindValue[0].fbulletCountMax = 0;
        m_sdKindValue[0].fbulletSpeed = 0;
        m_sdKindValue[0].fMoveSpeed = 25;
        m_sdKindValue[0].fMeleeAttack = 35;
        m_sdKindValue[0].fHPCountMax = 20;
        m_sdKindValue[0].sTagName = "bubing";
        m_sdKindValue[0].sTip = "近战威力大";
        m_sdKindValue[1].sKindName = "矛兵";
        m_sdKindValue[1].fAttackRange = 0;
        m_sdKindValue[1].fbulletCountMax = 0;
        m_sdKindValue[1].fbulletSpeed = 0;
        m_sdKindValue[1].fMoveSpeed = 10;
        m_sdKindValue[1].fMeleeAttack = 15;
        m_sdKindValue[1].fHPCountMax = 15;
        m_sdKindValue[1].sTagName = "maobing";
        m_sdKindValue[1].sTip = "克制骑兵";
        m_sdKindValue[2].sKindName = "弓箭";
        m_sdKindValue[2].fAttackRange = 0;
        m_sdKindValue[2].fbulletCountMax = 0;
        m_sdKindValue[2].fbulletSpeed = 0;
        m_sdKindValue[2].fMoveSpeed = 15;
        m_sdKindValue[2].fMeleeAttack = 5;
        m_sdKindValue[2].fHPCountMax = 20;
        m_sdKindValue[2].sTagName = "gongjian";
        m_sdKindValue[2].sTip = "克制矛兵";
        m_sdKindValue[3].sKindName = "骑兵";
        m_sdKindValue[3].fAttackRange = 0;
        m_sdKindValue[3].fbulletCountMax = 0;
        m_sdKindValue[3].fbulletSpeed = 0;
        m_sdKindValue[3].fMoveSpeed = 30;
        m_sdKindValue[3].fMeleeAttack = 15;
        m_sdKindValue[3].fHPCountMax = 25;
        m_sdKindValue[3].sTagName = "qibing";
        m_sdKindValue[3].sTip = "克制弓箭手";
        m_sdKindValue[4].sKindName = "盾兵";
        m_sdKindValue[4].fAttackRange = 0;
        m_sdKindValue[4].fbulletCountMax = 0;
        m_sdKindValue[4].fbulletSpeed = 0;
        m_sdKindValue[4].fMoveSpeed = 5;
        m_sdKindValue[4].fMeleeAttack = 10;
        m_sdKindValue[4].fHPCountMax = 30;
        m_sdKindValue[4].sTagName = "dunbing";
        m_sdKindValue[4].sTip = "防御弓箭手";
        m_sdKindValue[5].sKindName = "投石车";
        m_sdKindValue[5].fAttackRange = 0;
        m_sdKindValue[5].fbulletCountMax = 0;
        m_sdKindValue[5].fbulletSpeed = 0;
        m_sdKindValue[5].fMoveSpeed = 0;
        m_sdKindValue[5].fMeleeAttack = 0;
        m_sdKindValue[5].fHPCountMax = 0;
        m_sdKindValue[5].sTagName = "toushiji";
        m_sdKindValue[5].sTip = "威力大弹量少";

        // Both range holders get the same bounds, 5 and 20.
        taopao_zw.iFrom = 5;
        taopao_zw.iTo = 20;
        taopao_fl.iFrom = 5;
        taopao_fl.iTo = 20;
        m_iMaxSd = 0;

        // Player kinds 0 to 5 get names and tags; the tags match the sTagName values in
        // m_sdKindValue.
        m_sSoldierKind[0].sKindName = "步兵";
        m_sSoldierKind[1].sKindName = "矛兵";
        m_sSoldierKind[2].sKindName = "弓箭";
        m_sSoldierKind[3].sKindName = "骑兵";
        m_sSoldierKind[4].sKindName = "盾兵";
        m_sSoldierKind[5].sKindName = "投石车";
        m_sSoldierKind[0].sTagName = "bubing";
        m_sSoldierKind[1].sTagName = "maobing";
        m_sSoldierKind[2].sTagName = "gongjian";
        m_sSoldierKind[3].sTagName = "qibing";
        m_sSoldierKind[4].sTagName = "dunbing";
        m_sSoldierKind[5].sTagName = "toushiji";

        // Enemy kinds cover only 0 to 4, and each tag is the player tag with an "enm_" prefix.
        m_sSoldierKindEnm[0].sKindName = "步兵";
        m_sSoldierKindEnm[1].sKindName = "矛兵";
        m_sSoldierKindEnm[2].sKindName = "弓箭";
        m_sSoldierKindEnm[3].sKindName = "骑兵";
        m_sSoldierKindEnm[4].sKindName = "盾兵";
        m_sSoldierKindEnm[0].sTagName = "enm_bubing";
        m_sSoldierKindEnm[1].sTagName = "enm_maobing";
        m_sSoldierKindEnm[2].sTagName = "enm_gongjian";
        m_sSoldierKindEnm[3].sTagName = "enm_qibing";
        m_sSoldierKindEnm[4].sTagName = "enm_dunbing";

        
        // Three hero entries with defense, level, value and power numbers.
        m_sHeroDate[0].sName = "绿灯侠";
        m_sHeroDate[0].iFangyu = 60;
        m_sHeroDate[0].iLevel = 1;
        m_sHeroDate[0].iValue = 2600;
        m_sHeroDate[0].iweili = 35;
        m_sHeroDate[0].sjn_infor = "魔丽戒指";
        m_sHeroDate[1].sName = "超人";
        m_sHeroDate[1].iFangyu = 70;
        m_sHeroDate[1].iLevel = 1;
        m_sHeroDate[1].iValue = 3200;
        m_sHeroDate[1].iweili = 55;
        m_sHeroDate[1].sjn_infor = "自由飞翔";
        m_sHeroDate[2].sName = "蝙蝠侠";
        m_sHeroDate[2].iFangyu = 40;
        m_sHeroDate[2].iLevel = 2;
        m_sHeroDate[2].iValue = 3600;
        m_sHeroDate[2].iweili = 90;
        m_sHeroDate[2].sjn_infor = "蝙蝠战车";

        // These flags are set after the hero data but before the tool data below, and both writes
        // happen within this same Start.
        hero_list.m_bUpdateList = true;
        tool_list.m_bUpdateList = true;
       
        // Four tools, each with an amount, a description and a distinct kind number from 1 to 4.
        m_sToolDate[0].sName = "方块切换";
        m_sToolDate[0].inum = 100;
        m_sToolDate[0].sInfor = "选择后在地图上点击 更改格子";
        m_sToolDate[0].iKind = 4;
        m_sToolDate[1].sName = "冰封炮";
        m_sToolDate[1].inum = 100;
        m_sToolDate[1].sInfor = "冰封炸弹和英雄,也会封住宝箱";
        m_sToolDate[1].iKind = 3;
        m_sToolDate[2].sName = "火炮";
        m_sToolDate[2].inum = 200;
        m_sToolDate[2].sInfor = "射击英雄,击爆炸弹";
        m_sToolDate[2].iKind = 1;
        m_sToolDate[3].sName = "抓钩";
        m_sToolDate[3].inum = 500;
        m_sToolDate[3].sInfor = "抓取宝盒,也会抓到炸弹和英雄";
        m_sToolDate[3].iKind = 2;

        // Adds IDs 0 to 3, one for each tool slot filled above.
        m_iToolIDList.Add(0);
        m_iToolIDList.Add(1);
        m_iToolIDList.Add(2);
        m_iToolIDList.Add(3);

        // Seven goods; tags for slots 0 to 5 match the soldier kind tags, and slot 6 uses its own
        // tag.
        m_sGoodsDate[0].sName = "大刀";
        m_sGoodsDate[0].inum = 2;
        m_sGoodsDate[0].iPrice = 120;
        m_sGoodsDate[0].sTagName = "bubing";
        m_sGoodsDate[1].sName = "长矛";
        m_sGoodsDate[1].inum = 2;
        m_sGoodsDate[1].iPrice = 150;
        m_sGoodsDate[1].sTagName = "maobing";
        m_sGoodsDate[2].sName = "弓箭";
        m_sGoodsDate[2].inum = 2;
        m_sGoodsDate[2].iPrice = 180;
        m_sGoodsDate[2].sTagName = "gongjian";
        m_sGoodsDate[3].sName = "战马";
        m_sGoodsDate[3].inum = 2;
        m_sGoodsDate[3].iPrice = 150;
        m_sGoodsDate[3].sTagName = "qibing";
        m_sGoodsDate[4].sName = "盾牌";
        m_sGoodsDate[4].inum = 2;
        m_sGoodsDate[4].iPrice = 100;
        m_sGoodsDate[4].sTagName = "dunbing";
        m_sGoodsDate[5].sName = "投石机";
        m_sGoodsDate[5].inum = 2;
        m_sGoodsDate[5].iPrice = 100;
        m_sGoodsDate[5].sTagName = "toushiji";
        m_sGoodsDate[6].sName = "平民";
        m_sGoodsDate[6].inum = 2;
        m_sGoodsDate[6].iPrice = 220;
        m_sGoodsDate[6].sTagName = "pingmin";
        // Set only after every goods entry is written.
        goods_list.m_bUpdateList = true;
    }

    // Update is called once per frame
    void Update()
    {
       
            // Changing sState to "gridinit" inside the block means this branch runs once for each
            // time sState is set to "gridbackmainmap_2", not on every frame.
            if (sState == "gridbackmainmap_2")
            {
                 sState = "gridinit";
                // Both fields are set to -1, which no count of zero or more equals.
                Main.iOldcubeNum = -1;
                Main.iOldcubeyzp = -1;
                // SendMessage calls any method named BackGroundControl on the components of that
                // GameObject and passes false.
                Main.back_ter.SendMessage("BackGroundControl", false);
            }
    
    }
    float fCountVs = 0;
 
}
