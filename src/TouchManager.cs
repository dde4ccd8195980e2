/*
 * Drives the grid-rotation puzzle turn by turn from Update. A tap, raycast against the
 * clonePlaneBack layer, picks a grid cell. The cell is then either handed to Main for conversion
 * or spun a quarter turn over several frames, with m_iKindStop as the state (1 spinning, 5 just
 * finished, 1000 settled). After a spin, the green path in mListGreen is trimmed back to the spun
 * cell and DocheckGreen regrows it through neighbours whose cubes touch. Each newly reached cell
 * may spawn Civilian and Coins children, fire a bullet, or reach a box that ShowBox reports.
 * Update then eases MainActor toward the last reached cell. Most state is held in static fields
 * that Main, UIChangeFk, CubeMan and other scripts read and write, so their values carry across
 * frames and scripts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TouchManager : MonoBehaviour
{
    private string m_FPS;
    /// <summary>
    /// Length of every per-grid and per-path array below, so grid indices, path counts and stored
    /// instance IDs must all stay under 2000.
    /// </summary>
    public const int MAX_VALUE = 2000;

    /// <summary>
    /// Set to Camera.main in Start; Update and UpdateIconFlag call Camera.main directly rather than
    /// reading this field.
    /// </summary>
    public Camera cam;

    /// <summary>
    /// Seconds since the last tap that reached the raycast; a new tap is read only after 0.2 s have
    /// passed.
    /// </summary>
    private float timeHit;
    private bool bNewPos;
    private Vector3 vPosTarget;
    /// <summary>
    /// World point MainActor walks toward; its y is forced to 0 before every distance check, so
    /// only the horizontal gap counts.
    /// </summary>
    public static Vector3 vPosTargetMain;
    private GameObject m_tempCkobj;
    public static GameObject renshu;
    public static GameObject num_p_wz;
    public static GameObject num_p_by_wz;
    public static GameObject gbCubeMan;
    public static GameObject CubeManGroup;
    public static GameObject coin_num;
    public static GameObject bingqiText;
    public static GameObject bingyingText;
    public static GameObject bingqi_button;
    /// <summary>
    /// Set by ShowBox when a box is reached and cleared in Start.
    /// </summary>
    public static bool bBooming;
    public static GameObject coin_top;
    public static GameObject num_sd_icon;
    private float fCountRot;
    /// <summary>
    /// While false, DocheckGreen keeps recursing from each cell it adds, and the shoot icon is not
    /// moved; the settle step (state 5) sets it false before each rebuild.
    /// </summary>
    public static bool bShoot;
    /// <summary>
    /// Number of valid entries in m_iSzOldID; ShowBox resets it to 0.
    /// </summary>
    private int m_iOldIDCount;
    /// <summary>
    /// Position of the second Cube inside the cell most recently added to the path, taken as that
    /// cell's exit. The box-proximity test and the straight-line test for chained rotation both use
    /// it.
    /// </summary>
    private Vector3 m_vGridOther;
    /// <summary>
    /// Grid index of the path's far end; chained rotation looks for its next cell around this
    /// index.
    /// </summary>
    private int iNewLast;
    public static GameObject m_NowAtGridobj;
    /// <summary>
    /// Grid index MainActor is heading to; each newly spawned CubeMan copies the path only up to
    /// and including this cell.
    /// </summary>
    public static int m_iSelSub;
    /// <summary>
    /// Grid index of the last cell DocheckGreen appended.
    /// </summary>
    public static int iNowAtGrid_Real;
    /// <summary>
    /// Toggles the flashing cells between backColorSel and sColorFIndYL on each flash tick.
    /// </summary>
    private bool m_FlashChange;
    /// <summary>
    /// Number of path cells, from iMeetAtOld to the end, gathered into m_gbBeFind; it sets the
    /// flash and heartbeat speed.
    /// </summary>
    private int iBeFindCount;

    /// <summary>
    /// Movement phase: 0 means pick the next target from mMoveListGreen, 1 means MainActor is
    /// walking. ShowBox puts it back to 0.
    /// </summary>
    private int m_iStepGlb;
    public float fcheckArrive;
    public static AudioSource m_AudioSource;
    public AudioSource m_AudioSource1;
    public static AudioSource m_AudioSource2;
    public AudioClip[] a1;
    /// <summary>
    /// Cleared whenever DocheckGreen adds a cell and set by ShowBox.
    /// </summary>
    public static bool MainArriveBox;
    /// <summary>
    /// Count of filled BoxRand slots (9 after Start); every box-proximity loop stops here, so empty
    /// slots are never read.
    /// </summary>
    private int iBoxRandCount;
    public static GameObject MainActor;
    public static GameObject fly_bq_text;
    public static GameObject HP_back;
    public static GameObject hp_num_sub;
    public static GameObject Lv_num_dt;
    public static GameObject HP;
    public static GameObject txtBackbingying;
    public static GameObject txtBackbingqi;
    public static GameObject Camera2D;
    /// <summary>
    /// Accumulator for the flash colour toggle; it fires and resets once it passes 5.
    /// </summary>
    private float fFindFlashCount;
    /// <summary>
    /// Accumulator for the heartbeat sound; it fires and resets once it passes 10.
    /// </summary>
    private float fFindxintiaoSound;
    public static GameObject gbGridGroup;

    /// <summary>
    /// Moved to x = -2000 every time a cell joins the path.
    /// </summary>
    private GameObject gbwudiTime;

    /// <summary>
    /// Lowered each spin frame and reset to 0.75 when the spin ends.
    /// </summary>
    private float fScaleCount_side;
    /// <summary>
    /// Uniform scale applied to the spinning cell; it runs 1 → 0.8 → 1.5 → 1 as iScalStep goes from
    /// 0 to 3.
    /// </summary>
    private float fScaleCount;
    /// <summary>
    /// Phase of the spin scale pulse: 0 shrink, 1 grow, 2 settle, 3 hold.
    /// </summary>
    private int iScalStep;
    private GameObject gbCivilianMain;
    private GameObject gbCubeCoins;

    /// <summary>
    /// MainActor height recorded when a spin or re-spin starts.
    /// </summary>
    private float fPosMainActor_Y;

    /// <summary>
    /// Tick accumulator for the shake animation; the shake advances one step each time it passes
    /// 0.1.
    /// </summary>
    private float fUpdateShake;
    private float fShakeScale;
    /// <summary>
    /// Shake phase for gbNowShake: 0 idle or take the next queued cell, 1 shrink, 2 grow, 3 settle
    /// back to 1.
    /// </summary>
    private int iUpdateShakeStep;
    private GameObject gbNowShake;

    public static GameObject gbLeftBoomNum;

    public static GameObject man_num_center;

    public static GameObject CenterRound;

    public static GameObject RightRound;

    public static GameObject RoundText;

    public static AudioSource m_AudioMainActorGD;

    public static AudioSource m_AudioMainActorMan;

    public static GameObject Defeat;

    public static GameObject Maps;

    public static GameObject sp_main_icon;

    public static GameObject Canvas;

    public static GameObject fly_coins_text;

    public static GameObject fly_coins_text_big;

    public static GameObject starList;

    public static GameObject yzp_num;

    public static GameObject num_wzp_ask;

    public static GameObject num_enm_ask;

    public static GameObject df_num;

    public static GameObject fly_hp_text;

    public GameObject bullet_Fire;

    public GameObject bullet_Ice;

    public GameObject bullet_Gouzi;
    /// <summary>
    /// All 20 slots get a BoxRand object in Start, but only the first iBoxRandCount slots are given
    /// a box.
    /// </summary>
    public BoxRand[] sBoxRand = new BoxRand[20];

    /// <summary>
    /// Queued plays of the coin pickup sound; Update plays one whenever the source is idle.
    /// </summary>
    private int soundGdCount;

    /// <summary>
    /// Queued plays of the civilian pickup sound, drained the same way as soundGdCount.
    /// </summary>
    private int soundManCount;

    public static GameObject gbLeftBoomPlane;

    /// <summary>
    /// True once DocheckGreen has added at least one cell since the settle step last reset it. It
    /// decides between re-spinning the same cell and chaining to a neighbour.
    /// </summary>
    private bool bMeetGreen;

    /// <summary>
    /// While true, Civilian children on cells collected through a box are left untouched.
    /// </summary>
    public static bool bBagfull;

    /// <summary>
    /// How many automatic re-spins the same cell has had because no cell was added; a re-spin
    /// happens only while this is below 2.
    /// </summary>
    private int iCountReRoate;

    /// <summary>
    /// Frames spent in the current spin; reset when a spin starts.
    /// </summary>
    private int iCountRot;

    /// <summary>
    /// Per-grid spin accumulator lives in m_fRotateCount; these arrays are indexed by path position
    /// or by grid index as noted at each use.
    /// </summary>
    private Vector3[] vPosTarget_1 = new Vector3[MAX_VALUE];

    private Vector3[] vPosDir = new Vector3[MAX_VALUE];

    private bool[] m_bMove = new bool[MAX_VALUE];

    private int[] iStepMove = new int[MAX_VALUE];

    /// <summary>
    /// Instance IDs of path cubes gathered in earlier rebuilds, holding m_iOldIDCount entries; new
    /// IDs from m_iSzID are appended after duplicates are dropped.
    /// </summary>
    private int[] m_iSzOldID = new int[MAX_VALUE];

    /// <summary>
    /// Instance ID of the touching cube in each cell added during the current rebuild, indexed by
    /// path position.
    /// </summary>
    private int[] m_iSzID = new int[MAX_VALUE];

    /// <summary>
    /// Index into mMoveListGreen of the last movement target; DocheckGreen resets it to -1.
    /// </summary>
    private int iManAtGrid = -1;

    private float[] m_fWait = new float[MAX_VALUE];

    /// <summary>
    /// Name of the plane at m_iFindselGrid, recorded each time a cell joins the path.
    /// </summary>
    private string m_soldSel = "";

    /// <summary>
    /// Grid index from the last tap. When DocheckGreen reaches this cell, or any GridKind_1 cell,
    /// it may fire a bullet.
    /// </summary>
    public int m_iFindselClick = 1;

    /// <summary>
    /// Degrees turned so far by each grid during its current spin; the spin ends when the value
    /// reaches 102.
    /// </summary>
    private float[] m_fRotateCount = new float[MAX_VALUE];

    /// <summary>
    /// Path cells' clonePlaneBack children that flash while mainActor.bFind is set, filled up to
    /// iBeFindCount.
    /// </summary>
    private GameObject[] m_gbBeFind = new GameObject[MAX_VALUE];

    /// <summary>
    /// Ticks per second for the flash and heartbeat; recomputed as 150 / iBeFindCount, so longer
    /// paths flash more slowly.
    /// </summary>
    private float fFindFlashspeed = 10f;

    private Color oldColor = new Color(0.007843138f, 0.654902f, 0.58431375f);

    /// <summary>
    /// While true and m_iStepGlb is 1, Update walks MainActor toward vPosTargetMain.
    /// </summary>
    public static bool m_bMoveMainActor = false;

    /// <summary>
    /// Set to the spun grid when a spin completes.
    /// </summary>
    public static int iNowAtGrid = -1;

    /// <summary>
    /// Grid GameObject for m_iSelSub; new CubeMen spawn at its position when it is set.
    /// </summary>
    public static GameObject m_gbSelSub = null;

    /// <summary>
    /// Request to rebuild m_gbBeFind on the next Update; it is consumed and cleared there.
    /// </summary>
    public static bool bUpdateFlash = false;

    /// <summary>
    /// Grid index where the path starts. Spinning this cell clears the whole path, and chained
    /// rotation never picks it.
    /// </summary>
    public static int iINitGrid = -1;

    /// <summary>
    /// 1 while a tapped cell is spinning, 0 once it settles.
    /// </summary>
    public static int iRotateDir = 0;

    /// <summary>
    /// Grid index being spun. Chained rotation moves it to the next cell, and it drops to -1 when
    /// the chain ends.
    /// </summary>
    public static int m_iFindselGrid = 1;

    /// <summary>
    /// Spin state shared with other scripts: 1 while spinning (taps are ignored), 5 for the single
    /// settle frame, and 1000 afterwards.
    /// </summary>
    public static int m_iKindStop = -1;

    /// <summary>
    /// Colour of a path cell; it also serves as one of the two flash colours.
    /// </summary>
    public static Color backColorSel = new Color(0.49411765f, 0.78431374f, 0f);

    /// <summary>
    /// Colour of a free cell. DocheckGreen and the tap handler only accept neighbours whose plane
    /// has exactly this colour, so a cell already on the path is never added twice.
    /// </summary>
    public static Color backColor = new Color(0.21568628f, 0.4509804f, 0.49803922f);

    private Color sColorFIndYL = new Color(0.99215686f, 0.69411767f, 0f);

    public static Color backColorSelNPC = new Color(0.99215686f, 0.69411767f, 0f);

    public static int iCivilianAdd = 0;

    /// <summary>
    /// Incremented once for every Coins object DocheckGreen spawns.
    /// </summary>
    public static int iCoinsAdd = 0;

    /// <summary>
    /// Plane positions and grid indices of cells added in the current rebuild, valid up to
    /// iPathCount. If a cell already appears there, the path count is cut back to that entry.
    /// </summary>
    public static Vector3[] szPosPath = new Vector3[MAX_VALUE];

    public static int[] sziSelID = new int[MAX_VALUE];

    /// <summary>
    /// When not -1, the next Update calls ShowBox with this BoxRand index and resets it.
    /// </summary>
    public static int iMeetzhuagou = -1;

    public static int iPathCount = 0;

    public static int iArriveCount = 0;

    /// <summary>
    /// Grid indices of the current green path, in walking order, starting after iINitGrid;
    /// listMoveTarget must stay the same length because both are trimmed with the same ranges.
    /// </summary>
    public static List<int> mListGreen = new List<int>();

    public static List<int> mListGreenOld = new List<int>();

    /// <summary>
    /// Cells added during the current rebuild; the movement step targets the last entry, and the
    /// settle step empties the list.
    /// </summary>
    public static List<int> mMoveListGreen = new List<int>();
    /// <summary>
    /// Cells waiting for the shake animation, played one at a time from the front.
    /// </summary>
    public List<int> mListShake = new List<int>();

    /// <summary>
    /// Cells whose coin roll failed, so they never roll coins again.
    /// </summary>
    public static List<int> mHasNoConis = new List<int>();

    /// <summary>
    /// Cells whose civilian roll failed, so they never roll civilians again.
    /// </summary>
    public static List<int> mHasNoCivilian = new List<int>();

    /// <summary>
    /// Plane position of each cell in mListGreen, at the same index.
    /// </summary>
    public static List<Vector3> listMoveTarget = new List<Vector3>();

    /// <summary>
    /// Path length after the previous settle; a shorter path now triggers the CubeMan recall.
    /// </summary>
    public static int iCountOldListGreen = 0;

    /// <summary>
    /// First index into mListGreen that the flash rebuild considers.
    /// </summary>
    public static int iMeetAtOld = 0;

    public static int iBoomFindCount = 0;

    public static int iBoomFontMaxSize = 25;

    /// <summary>
    /// Free neighbours of the tapped cell, rebuilt on every accepted spin tap; gb_EffectRotate_pl
    /// holds their planes at matching indices.
    /// </summary>
    public static List<GameObject> gb_EffectRotate = new List<GameObject>();

    public static List<GameObject> gb_EffectRotate_pl = new List<GameObject>();

    /// <summary>
    /// Up to two Dir_show children of the cell added last. They are hidden and lose their
    /// flashEffect before the new cell's markers are shown, so only the newest cell's markers
    /// flash.
    /// </summary>
    public static GameObject[] Dir_show = new GameObject[2];

    /// <summary>
    /// BoxRand index the path reached during this tap's chain of spins, or -1 when none was
    /// reached.
    /// </summary>
    private int iMeetBox = -1;
    /// <summary>
    /// Path length when the tap happened. When a box is reached, every cell from this index onward
    /// is collected, across all chained spins.
    /// </summary>
    private int iMeetBoxGreenCount = -1;

    /// <summary>
    /// One box placed on the board: a name tag, its scene object, and the kind value ShowBox passes
    /// to UIEffect.
    /// </summary>
    public class BoxRand
    {
        public string sBoxName = "";
        public GameObject gbBox = null;
        public int iKind;
    }

    /// <summary>
    /// Runs before any Start in the scene, so these two HUD objects are already found when other
    /// scripts start.
    /// </summary>
    private void Awake()
    {
        TouchManager.renshu = GameObject.Find("numwzp_top");
        TouchManager.coin_num = GameObject.Find("coin_num");
    }

    /// <summary>
    /// Caches scene objects by name into static fields for the other scripts. GameObject.Find skips
    /// inactive objects, so every name here must belong to an active object when Start runs.
    /// </summary>
    private void Start()
    {
        bBooming = false;
        TouchManager.df_num = GameObject.Find("df_num");
        TouchManager.starList = GameObject.Find("starList");
        TouchManager.Lv_num_dt = GameObject.Find("Lv_num_dt");
        TouchManager.fly_coins_text_big = GameObject.Find("fly_coins_text_big");
        TouchManager.HP = GameObject.Find("HP");
        TouchManager.hp_num_sub = GameObject.Find("hp_num_sub");
        TouchManager.HP_back = GameObject.Find("HP_back");
        TouchManager.fly_bq_text = GameObject.Find("fly_bq_text");
        TouchManager.Maps = GameObject.Find("Maps");
        // Places the Maps panel at a fixed anchored offset.
        TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition = new Vector3(10f, 0f, 0f);
        TouchManager.fly_coins_text = GameObject.Find("fly_coins_text");
        TouchManager.fly_hp_text = GameObject.Find("fly_hp_text");
        TouchManager.sp_main_icon = GameObject.Find("sp_main_icon");
        TouchManager.num_p_wz = GameObject.Find("num_p_wz");
        TouchManager.num_p_by_wz = GameObject.Find("num_p_by_wz");
        TouchManager.Canvas = GameObject.Find("Canvas");
        this.gbCivilianMain = GameObject.Find("CubeCivilian");
        this.gbCubeCoins = GameObject.Find("CubeCoins");
        TouchManager.CubeManGroup = GameObject.Find("CubeManGroup");
        TouchManager.gbCubeMan = GameObject.Find("CubeMan");
        TouchManager.MainActor = GameObject.Find("MainActor");
        TouchManager.gbLeftBoomNum = GameObject.Find("boomCount");
        TouchManager.man_num_center = GameObject.Find("man_num_center");
        TouchManager.CenterRound = GameObject.Find("CenterRound");
        TouchManager.RightRound = GameObject.Find("RightRound");
        TouchManager.RoundText = GameObject.Find("RoundText");
        TouchManager.bingqiText = GameObject.Find("bingqiText");
        TouchManager.txtBackbingqi = GameObject.Find("txtBackbingqi");
        TouchManager.txtBackbingying = GameObject.Find("txtBackbingying");
        TouchManager.bingyingText = GameObject.Find("bingyingText");
        TouchManager.coin_top = GameObject.Find("coin_top");
        TouchManager.num_sd_icon = GameObject.Find("num_sd_icon");
        TouchManager.bingqi_button = GameObject.Find("bingqi_button");
        TouchManager.yzp_num = GameObject.Find("yzp_num");
        TouchManager.num_wzp_ask = GameObject.Find("num_wzp_ask");
        TouchManager.Camera2D = GameObject.Find("Camera2D");
        TouchManager.num_enm_ask = GameObject.Find("num_enm_ask");
        this.bullet_Fire = GameObject.Find("shootcubeFire");
        this.bullet_Ice = GameObject.Find("shootcubeIce");
        this.bullet_Gouzi = GameObject.Find("shootcubezhuagou");

        // At least three AudioSource components are required on this object, listed in component
        // order. Indices 0 and 1 are reused below for m_AudioSource and m_AudioSource1, so each
        // pair shares one source and its isPlaying state.
        Component[] components = base.gameObject.GetComponents(typeof(AudioSource));
        TouchManager.m_AudioMainActorGD = (AudioSource)components[0];
        TouchManager.m_AudioMainActorMan = (AudioSource)components[1];
        this.iMeetBox = -1;
        this.bMeetGreen = false;
        TouchManager.bBagfull = false;
        this.iCountReRoate = 0;

        TouchManager.gbLeftBoomPlane = GameObject.Find("LeftBoomPlane");

        TouchManager.Defeat = GameObject.Find("Defeat");
        // Defeat and df_pro_back are hidden by moving them far off-screen rather than deactivating
        // them.
        TouchManager.Defeat.GetComponent<RectTransform>().anchoredPosition = new Vector3(10000f, -5f, 0f);
        Main.df_pro_back.transform.GetComponent<RectTransform>().localPosition = new Vector3(-10000f, -100f, 0f);

        // Pushes the bomb counter off-screen in the same way.
        TouchManager.gbLeftBoomNum.GetComponent<RectTransform>().anchoredPosition = new Vector3(861f, 10000f, 0f);
        this.cam = Camera.main;
        // Fills all 20 slots so none is null, even though only the first nine get a box.
        for (int i = 0; i < 20; i++)
        {
            this.sBoxRand[i] = new BoxRand();
        }
        TouchManager.iBoomFindCount = 0;
        this.fScaleCount = 0f;
        TouchManager.bShoot = false;

        components = base.gameObject.GetComponents(typeof(AudioSource));
        TouchManager.m_AudioSource = (AudioSource)components[0];
        this.m_AudioSource1 = (AudioSource)components[1];
        TouchManager.m_AudioSource2 = (AudioSource)components[2];
        // Nine boxes fill slots 0 to 8, with kinds repeating 0, 1, 2; iBoxRandCount is set to 9
        // further down so the loops cover exactly these.
        sBoxRand[0].sBoxName = "jin";
        sBoxRand[0].gbBox = GameObject.Find("Planejin");
        sBoxRand[0].iKind = 0;
        sBoxRand[1].sBoxName = "yin";
        sBoxRand[1].gbBox = GameObject.Find("Planeyin");
        sBoxRand[1].iKind = 1;
        sBoxRand[2].sBoxName = "tong";
        sBoxRand[2].gbBox = GameObject.Find("Planetong");
        sBoxRand[2].iKind = 2;
        sBoxRand[3].sBoxName = "jin";
        sBoxRand[3].gbBox = GameObject.Find("Planejin1");
        sBoxRand[3].iKind = 0;

        sBoxRand[4].sBoxName = "yin";
        sBoxRand[4].gbBox = GameObject.Find("Planeyin1");
        sBoxRand[4].iKind = 1;
        sBoxRand[5].sBoxName = "tong";
        sBoxRand[5].gbBox = GameObject.Find("Planetong1");
        sBoxRand[5].iKind = 2;
        sBoxRand[6].sBoxName = "jin";
        sBoxRand[6].gbBox = GameObject.Find("Planejin2");
        sBoxRand[6].iKind = 0;

        sBoxRand[7].sBoxName = "yin";
        sBoxRand[7].gbBox = GameObject.Find("Planeyin2");
        sBoxRand[7].iKind = 1;
        sBoxRand[8].sBoxName = "tong";
        sBoxRand[8].gbBox = GameObject.Find("Planetong2");
        sBoxRand[8].iKind = 2;
        TouchManager.m_bMoveMainActor = false;
        this.iBoxRandCount = 9;
        this.gbwudiTime = GameObject.Find("wudiTime");
        TouchManager.gbGridGroup = GameObject.Find("GridGroup");
        this.fUpdateShake = 0f;
        this.iUpdateShakeStep = 0;
    }

    /// <summary>
    /// Reads a Transform's local Euler angles through the non-public rotationOrder property and
    /// GetLocalEulerAngles method. The resulting vector's text form, such as "(0.0, 90.0, 0.0)",
    /// loses its brackets, is split on commas and parsed with the invariant culture. Leading spaces
    /// are accepted by float.Parse, and the values keep only the decimals that the text form
    /// prints.
    /// </summary>
    public Vector3 GetInspectorRotationValueMethod(Transform transform)
    {
        Type type = transform.GetType();
        object rotationOrder = type.GetProperty("rotationOrder", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(transform, null);
        string text = type.GetMethod("GetLocalEulerAngles", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(transform, new object[]
		{
			rotationOrder
		}).ToString().Remove(0, 1);
        string[] parts = text.Remove(text.Length - 1, 1).Split(new char[]
		{
			','
		});
        return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// 2D cross product of (p2 − p1) and (p − p1). It is positive when p lies left of the line
    /// p1→p2, negative when right, and zero on the line; for example, p1 (0,0), p2 (1,0) and p
    /// (0,1) give 1·1 − 0·0 = 1.
    /// </summary>
    private static float GetCross(Vector2 p1, Vector2 p2, Vector2 p)
    {
        return (p2.x - p1.x) * (p.y - p1.y) - (p.x - p1.x) * (p2.y - p1.y);
    }

    /// <summary>
    /// Returns true when the pointer is over an EventSystem UI element. On mobile it checks the
    /// first touch's fingerId and returns false when there are no touches; elsewhere it checks the
    /// mouse pointer.
    /// </summary>
    private bool IsTouchedUI()
    {
        bool result = false;
        if (Application.isMobilePlatform)
        {
            if (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                result = true;
            }
        }
        else if (EventSystem.current.IsPointerOverGameObject())
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// With jefs 0 it rounds je to xsw decimals, halves away from zero, so (2.5, 0, 0) gives 3.
    /// With jefs 1 it floors at xsw decimals, so (1.239, 2, 1) gives floor(123.9) / 100 = 1.23 and
    /// −1.239 gives −1.24. Any other jefs returns 0.
    /// </summary>
    public static double F_round(double je, int xsw, int jefs)
    {
        switch (jefs)
        {
            case 0:
                return Math.Round(je, xsw, MidpointRounding.AwayFromZero);
            case 1:
                {
                    // Builds 10^xsw as "1" followed by xsw zeros. With xsw above 9 the text is out
                    // of int range and Convert.ToInt32 throws.
                    string text = "1";
                    for (int i = 1; i <= xsw; i++)
                    {
                        text += "0";
                    }
                    int factor = Convert.ToInt32(text);
                    return Math.Floor(je * factor) / factor;
                }
            default:
                return 0.0;
        }
    }

    /// <summary>
    /// True when p lies inside or on the quadrilateral p1..p4, given in order around a convex
    /// shape: p must sit on the same side, or on the line, of each pair of opposite edges. For the
    /// unit square with p = (0.5, 0.5), both products are 0.5 · 0.5 = 0.25 ≥ 0.
    /// </summary>
    private static bool IsPointInMatrix(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, Vector2 p)
    {
        return TouchManager.GetCross(p1, p2, p) * TouchManager.GetCross(p3, p4, p) >= 0f && TouchManager.GetCross(p2, p3, p) * TouchManager.GetCross(p4, p1, p) >= 0f;
    }

    /// <summary>
    /// Maps a world point to canvas-local coordinates for the shoot icon. It takes the point's
    /// screen offset from the screen centre and scales it by canvas size over screen size. On a
    /// 1000×500 screen with a 2000×1000 canvas, screen point (750, 250) has offset (250, 0) and
    /// becomes (500, 0).
    /// </summary>
    private void UpdateIconFlag(Vector3 vpos)
    {
        Vector2 sizeDelta = TouchManager.Canvas.GetComponent<RectTransform>().sizeDelta;
        Vector2 screenPos = Camera.main.WorldToScreenPoint(vpos);
        Vector2 offset = default(Vector2);
        // Screen.width / 2 is integer division, so an odd width of 1001 gives a centre of 500.
        offset.x = screenPos.x - Screen.width / 2;
        offset.y = screenPos.y - Screen.height / 2;
        Vector2 anchoredPosition = default(Vector2);
        anchoredPosition.x = offset.x / Screen.width * sizeDelta.x;
        anchoredPosition.y = offset.y / Screen.height * sizeDelta.y;
        if (UIChangeFk.gbSelShoot)
        {
            UIChangeFk.gbSelShoot.transform.localPosition = new Vector3(anchoredPosition.x, anchoredPosition.y, 0f);
        }
    }

    /// <summary>
    /// Grows the path from cell x. For each Cube child of x it looks at the up-to-four free grid
    /// neighbours, limited to neighbour hitGbIndex unless that is −1, and accepts the first
    /// neighbour holding a Cube within 1 unit of it, meaning the two cells' cubes touch. It records
    /// the accepted cell in every path list, lights it and rolls its items. Unless bShoot is set,
    /// it then recurses from that cell, so one call can add a whole chain. It always returns true.
    /// </summary>
    private bool DocheckGreen(int hitGbIndex, int x)
    {
        // Taken before any additions, so m_soldSel records the plane of the cell being spun at the
        // time of the call.
        GameObject selPlane = Main.gbGrid_plane[TouchManager.m_iFindselGrid];
        foreach (Transform cube in Main.gbGrid[x].transform)
        {
            if (cube.name == "Cube")
            {
                // Grid indices are column-major: index = column · iHeight + row. With iHeight 5,
                // index 12 is column 2, row 2.
                int column = x / Main.iHeight;
                int row = x - column * Main.iHeight;
                // Entries 0 to 3 stand for row + 1, row − 1, column − 1 and column + 1. Each
                // starts blocked (1) and opens (0) only when that step stays on the board.
                int[] blocked = new int[4];
                for (int i = 0; i < 4; i++)
                {
                    blocked[i] = 1;
                }
                if (row + 1 < Main.iHeight)
                {
                    blocked[0] = 0;
                }
                if (row - 1 >= 0)
                {
                    blocked[1] = 0;
                }
                if (column - 1 >= 0)
                {
                    blocked[2] = 0;
                }
                if (column + 1 < Main.iWidth)
                {
                    blocked[3] = 0;
                }
                // Packs the open directions to the front; for example, a corner cell at column 0,
                // row 0 keeps only directions 0 and 3, so openCount is 2.
                int[] openDirs = new int[4];
                int openCount = 0;
                for (int j = 0; j < 4; j++)
                {
                    if (blocked[j] == 0)
                    {
                        openDirs[openCount] = j;
                        openCount++;
                    }
                }
                if (openCount > 0)
                {
                    bool found = false;
                    for (int k = 0; k < openCount; k++)
                    {
                        int dir = openDirs[k];
                        int neighbor = -1;
                        switch (dir)
                        {
                            case 0:
                                neighbor = column * Main.iHeight + row + 1;
                                break;
                            case 1:
                                neighbor = column * Main.iHeight + row - 1;
                                break;
                            case 2:
                                neighbor = (column - 1) * Main.iHeight + row;
                                break;
                            case 3:
                                neighbor = (column + 1) * Main.iHeight + row;
                                break;
                        }
                        if (neighbor != -1)
                        {
                            // The first call from the settle step passes the spun cell, so only
                            // that cell can start the new chain; recursive calls pass −1 to allow
                            // any neighbour.
                            if (hitGbIndex == neighbor || hitGbIndex == -1)
                            {
                                GameObject neighborPlane = Main.gbGrid_plane[neighbor];
                                // Exact colour match with backColor means the cell is free. A cell
                                // already on the path is backColorSel and is skipped, which also
                                // stops the recursion from returning to cells it has visited.
                                if (neighborPlane.GetComponent<Renderer>().material.color == TouchManager.backColor)
                                {
                                    GameObject neighborGrid = Main.gbGrid[neighbor];
                                    foreach (Transform neighborCube in neighborGrid.transform)
                                    {
                                        // Distance under 1 between this cube and one of the
                                        // neighbour's cubes is the rule for two cells joining.
                                        if (neighborCube.name == "Cube" && Vector3.Distance(cube.position, neighborCube.position) < 1f)
                                        {
                                            Transform otherCube = null;
                                            // The neighbour's other Cube becomes its exit and the
                                            // next test point. The neighbour must have a second
                                            // Cube child, because otherCube.position is read right
                                            // after this loop.
                                            foreach (Transform child in neighborGrid.transform)
                                            {
                                                if (child.name == "Cube" && child != neighborCube)
                                                {
                                                    this.m_vGridOther = child.position;
                                                    otherCube = child;
                                                    break;
                                                }
                                            }
                                            this.m_soldSel = selPlane.name;
                                            // If this neighbour is already listed in sziSelID, the
                                            // count is cut back to that entry, so the entry and
                                            // everything after it are overwritten by this
                                            // addition.
                                            for (int l = 0; l < TouchManager.iPathCount; l++)
                                            {
                                                if (TouchManager.sziSelID[l] == neighbor)
                                                {
                                                    TouchManager.iPathCount = l;
                                                    break;
                                                }
                                            }
                                            this.m_iSzID[TouchManager.iPathCount] = neighborCube.GetInstanceID();
                                            Vector3 otherPos = otherCube.position;
                                            Vector3 cubePos = neighborCube.transform.position;
                                            // Hides and stops the previous direction markers
                                            // before the new cell's markers are shown.
                                            for (int m = 0; m < 2; m++)
                                            {
                                                if (TouchManager.Dir_show[m])
                                                {
                                                    TouchManager.Dir_show[m].GetComponent<Renderer>().enabled = false;
                                                    Destroy(TouchManager.Dir_show[m].GetComponent<flashEffect>());
                                                }
                                            }
                                            int dirShowCount = 0;
                                            // Dir_show has two slots, so the new cell may hold at
                                            // most two children named Dir_show.
                                            foreach (Transform dirChild in neighborGrid.transform)
                                            {
                                                if (dirChild.name == "Dir_show")
                                                {
                                                    dirChild.GetComponent<Renderer>().enabled = true;
                                                    TouchManager.Dir_show[dirShowCount] = dirChild.gameObject;
                                                    TouchManager.Dir_show[dirShowCount].AddComponent<flashEffect>();
                                                    dirShowCount++;
                                                }
                                            }
                                            // A box counts as reached when it lies within 2 units
                                            // (isTech 0) or 4 units (otherwise) of the new cell's
                                            // exit cube; the initial 4.5 is always overwritten.
                                            // Only the first box in range is kept.
                                            for (int n = 0; n < this.iBoxRandCount; n++)
                                            {
                                                float meetDistance = 4.5f;
                                                if (MainData.isTech == 0)
                                                {
                                                    meetDistance = 2f;
                                                }
                                                else
                                                {
                                                    meetDistance = 4f;
                                                }
                                                if (Vector3.Distance(this.sBoxRand[n].gbBox.transform.position, this.m_vGridOther) < meetDistance)
                                                {
                                                    this.iMeetBox = n;
                                                    break;
                                                }
                                            }
                                            // Appends the cell to every path list at once, so
                                            // szPosPath, sziSelID and iPathCount stay aligned, and
                                            // mListGreen and listMoveTarget grow together.
                                            TouchManager.szPosPath[TouchManager.iPathCount] = neighborCube.position;
                                            TouchManager.sziSelID[TouchManager.iPathCount] = neighbor;
                                            TouchManager.iPathCount++;
                                            TouchManager.MainArriveBox = false;
                                            neighborGrid.transform.localScale = new Vector3(1f, 1f, 1f);
                                            // Enlarges the plane slightly (2.62, against the 2.57
                                            // used when a cell is reset) and marks it as path.
                                            neighborPlane.transform.localScale = new Vector3(2.62f, 2.62f, 1.4f);
                                            neighborPlane.GetComponent<Renderer>().material.color = TouchManager.backColorSel;
                                            this.gbwudiTime.GetComponent<Transform>().position = new Vector3(-2000f, -10f, 0f);
                                            TouchManager.mMoveListGreen.Add(neighbor);
                                            TouchManager.mListGreen.Add(neighbor);
                                            TouchManager.mListGreenOld.Add(neighbor);
                                            this.mListShake.Add(neighbor);
                                            this.iNewLast = neighbor;
                                            Vector3 gridPos = neighborGrid.transform.position;
                                            gridPos.y = 2f;
                                            this.bMeetGreen = true;
                                            Vector3 shootPos = neighborPlane.transform.position;
                                            TouchManager.listMoveTarget.Add(shootPos);
                                            // The icon sits above the new cell, offset one unit
                                            // toward +z and −x from the plane.
                                            shootPos.y = 3.8f;
                                            shootPos.z += 1f;
                                            shootPos.x -= 1f;
                                            if (UIChangeFk.gbSelShoot && TouchManager.bShoot)
                                            {
                                                UIChangeFk.gbSelShoot.transform.position = shootPos;
                                            }
                                            TouchManager.iNowAtGrid_Real = neighbor;
                                            if (mainActor.bFind)
                                            {
                                                TouchManager.bUpdateFlash = true;
                                            }
                                            bool hasItems = false;
                                            // Cells not yet picked get items. Existing Civilian
                                            // children are shown again; otherwise, unless this
                                            // cell already failed once, a roll from 0 to 7 decides
                                            // whether to spawn new ones.
                                            if (!Main.m_bPicked[neighbor])
                                            {
                                                int scalNum = MainData.iScalNum;
                                                int roll = UnityEngine.Random.Range(0, 8);
                                                foreach (Transform civilianChild in neighborPlane.transform)
                                                {
                                                    if (civilianChild.name == "Civilian")
                                                    {
                                                        civilianChild.gameObject.SetActive(true);
                                                        hasItems = true;
                                                    }
                                                }
                                                if (!hasItems && TouchManager.mHasNoCivilian.IndexOf(neighbor) == -1)
                                                {
                                                    // The roll must exceed 6 when isTech is 0 and 3
                                                    // otherwise. A failed roll puts the cell in
                                                    // mHasNoCivilian so it never rolls again.
                                                    int civilianThreshold;
                                                    if (MainData.isTech == 0)
                                                    {
                                                        civilianThreshold = 6;
                                                    }
                                                    else
                                                    {
                                                        civilianThreshold = 3;
                                                    }
                                                    // With isTech 0, grid 245 as the spun cell always
                                                    // gets one extra Civilian, whatever the roll.
                                                    if (MainData.isTech == 0 && TouchManager.m_iFindselGrid == 245)
                                                    {
                                                        GameObject civilian = UnityEngine.Object.Instantiate<GameObject>(this.gbCivilianMain);
                                                        civilian.name = "Civilian";
                                                        civilian.transform.parent = neighborPlane.transform;
                                                        civilian.transform.position = neighborPlane.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
                                                    }
                                                    if (roll > civilianThreshold)
                                                    {
                                                        if (!hasItems)
                                                        {
                                                            // Civilians spawned equal civilianCount − 3, because
                                                            // the loop starts at 3. With isTech 0 the count is
                                                            // 4, giving 1 civilian. With ijsonID 0 it is roll +
                                                            // 2, so roll 5 gives 4 civilians. Otherwise it is
                                                            // roll + MainData.iScalNum.
                                                            int civilianCount;
                                                            if (MainData.isTech == 0)
                                                            {
                                                                civilianCount = 4;
                                                            }
                                                            else if (MainData.ijsonID == 0)
                                                            {
                                                                civilianCount = roll + 2;
                                                            }
                                                            else
                                                            {
                                                                civilianCount = roll + scalNum;
                                                            }
                                                            for (int c = 3; c < civilianCount; c++)
                                                            {
                                                                GameObject extraCivilian = UnityEngine.Object.Instantiate<GameObject>(this.gbCivilianMain);
                                                                extraCivilian.name = "Civilian";
                                                                extraCivilian.transform.parent = neighborPlane.transform;
                                                                extraCivilian.transform.position = neighborPlane.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        TouchManager.mHasNoCivilian.Add(neighbor);
                                                    }
                                                }
                                                // A fresh roll for coins. hasItems still carries any
                                                // civilians found above, so a cell that shows
                                                // civilians neither rolls nor spawns coins.
                                                roll = UnityEngine.Random.Range(0, 8);
                                                foreach (Transform coinChild in neighborPlane.transform)
                                                {
                                                    if (coinChild.name == "Coins")
                                                    {
                                                        coinChild.gameObject.SetActive(true);
                                                        hasItems = true;
                                                    }
                                                }
                                                if (!hasItems && TouchManager.mHasNoConis.IndexOf(neighbor) == -1)
                                                {
                                                    // Only a roll of 7 passes, a one-in-eight chance,
                                                    // and it then spawns 7 − 2 = 5 Coins; any other roll
                                                    // marks the cell in mHasNoConis permanently.
                                                    if (roll > 6)
                                                    {
                                                        if (!hasItems)
                                                        {
                                                            for (int c = 0; c < roll - 2; c++)
                                                            {
                                                                GameObject coin = UnityEngine.Object.Instantiate<GameObject>(this.gbCubeCoins);
                                                                coin.name = "Coins";
                                                                coin.transform.parent = neighborPlane.transform;
                                                                coin.transform.position = neighborPlane.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
                                                                TouchManager.iCoinsAdd++;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        TouchManager.mHasNoConis.Add(neighbor);
                                                    }
                                                }
                                            }
                                            // A bullet can fire when the cell reached is the
                                            // tapped one or is tagged GridKind_1, and a catch kind
                                            // is selected.
                                            if (this.m_iFindselClick == neighbor || neighborGrid.CompareTag("GridKind_1"))
                                            {
                                                if (UIChangeFk.iCatchKind != -1)
                                                {
                                                    // Takes the first child of the cell, of any name,
                                                    // that is not the touching cube. At most one bullet
                                                    // is fired per added cell because of the break
                                                    // below.
                                                    foreach (Transform shootCube in neighborGrid.transform)
                                                    {
                                                        if (shootCube.GetInstanceID() != neighborCube.GetInstanceID())
                                                        {
                                                            // Tool stock is read at catch kind + 1. An empty
                                                            // stock stops here without firing and without
                                                            // spending.
                                                            if (MainData.m_sToolDate[UIChangeFk.iCatchKind + 1].inum <= 0)
                                                            {
                                                                break;
                                                            }
                                                            MainData.m_sToolDate[UIChangeFk.iCatchKind + 1].inum--;
                                                            GameObject bullet = null;
                                                            int type = -1;
                                                            // Catch kind 0 fires the Ice bullet as type 1, kind
                                                            // 1 fires the Fire bullet as type 0, and kind 2
                                                            // fires the Gouzi bullet as type 2, the only one
                                                            // with iBack set to 1.
                                                            if (UIChangeFk.iCatchKind == 0)
                                                            {
                                                                bullet = UnityEngine.Object.Instantiate<GameObject>(this.bullet_Ice);
                                                                type = 1;
                                                            }
                                                            if (UIChangeFk.iCatchKind == 1)
                                                            {
                                                                bullet = UnityEngine.Object.Instantiate<GameObject>(this.bullet_Fire);
                                                                type = 0;
                                                            }
                                                            if (UIChangeFk.iCatchKind == 2)
                                                            {
                                                                bullet = UnityEngine.Object.Instantiate<GameObject>(this.bullet_Gouzi);
                                                                type = 2;
                                                            }
                                                            Doshoot shoot = bullet.GetComponent<Doshoot>();
                                                            // The direction comes from the chosen child's
                                                            // horizontal offset from the cell centre. The first
                                                            // axis whose dot product exceeds 0.9 wins; an offset
                                                            // of (0, 0, 1.2) gives 1.2 on +z. If no axis passes,
                                                            // vShootDir keeps the value the prefab already had.
                                                            Vector3 offset = shootCube.position - neighborGrid.transform.position;
                                                            Vector2 flatOffset = new Vector2(offset.x, offset.z);
                                                            bullet.transform.position = neighborGrid.transform.position;
                                                            Vector2[] directions = new Vector2[4];
                                                            directions[0] = new Vector2(0f, 1f);
                                                            directions[1] = new Vector2(1f, 0f);
                                                            directions[2] = new Vector2(0f, -1f);
                                                            directions[3] = new Vector2(-1f, 0f);
                                                            for (int d = 0; d < 4; d++)
                                                            {
                                                                MonoBehaviour.print("dot  " + d + " " + Vector2.Dot(flatOffset, directions[d]));
                                                                if (Vector2.Dot(flatOffset, directions[d]) > 0.9)
                                                                {
                                                                    shoot.vShootDir = new Vector3(directions[d].x, 0f, directions[d].y);
                                                                    break;
                                                                }
                                                            }
                                                            if (UIChangeFk.iCatchKind == 2)
                                                            {
                                                                shoot.iBack = 1;
                                                            }
                                                            else
                                                            {
                                                                shoot.iBack = 0;
                                                            }
                                                            shoot.vShootDir.Normalize();
                                                            shoot.vShootDir.y = 0f;
                                                            shoot.iStepShoot = 0;
                                                            shoot.iCatchKind = type;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            // Marks success so the direction loop stops after this
                                            // neighbour; the next Cube child of x still gets its
                                            // own scan.
                                            found = true;
                                            if (!TouchManager.bShoot)
                                            {
                                                // Recurses from the new cell with no target
                                                // restriction, extending the chain until no free
                                                // touching neighbour remains.
                                                this.DocheckGreen(-1, neighbor);
                                            }
                                            this.iManAtGrid = -1;
                                        }
                                    }
                                }
                                if (found)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reports that the box in BoxRand slot iKind was reached. It pushes that box's kind to
    /// UIEffect, raises the arrival and camera-shake flags, and advances the transport and duquan
    /// steps only from their waiting states (−1 → 0 and 1 → 2). It also resets the movement phase
    /// and the old-ID memory. In teaching mode it locks input through Main.teachRoto and hides the
    /// guide hand.
    /// </summary>
    private void ShowBox(int iKind)
    {
        TouchManager.bBooming = true;
        this.m_iStepGlb = 0;
        this.m_iOldIDCount = 0;
        UIEffect.m_iListEffectBoxKind.Add(this.sBoxRand[iKind].iKind);
        TouchManager.MainArriveBox = true;
        HeroNPC.MainArriveBox = true;
        ShakeCamera.statShake = true;
        if (TransportVelGrid.iTrvStep == -1)
        {
            TransportVelGrid.iTrvStep = 0;
        }
        if (duquanCenter.iStepAdjust == 1)
        {
            duquanCenter.iStepAdjust = 2;
        }
        if (MainData.isTech == 0)
        {
            Main.teachRoto = true;
            Main.hand_pt_guide.SetActive(false);
        }
    }

    private void OnGUI()
    {
    }

    /// <summary>
    /// Runs nothing at all while the game is paused, not even the queued sounds.
    /// </summary>
    private void Update()
    {
        if (MainData.bGamePause)
        {
            return;
        }
        // Plays one queued pickup sound per source, and only once that source has stopped. The GD
        // source is also m_AudioSource, so any other sound on it delays the queue.
        if (this.soundGdCount > 0 && !TouchManager.m_AudioMainActorGD.isPlaying)
        {
            TouchManager.m_AudioMainActorGD.clip = (AudioClip)Resources.Load("audio/pick_grid_golden_short", typeof(AudioClip));
            TouchManager.m_AudioMainActorGD.Play();
            this.soundGdCount--;
        }
        if (this.soundManCount > 0 && !TouchManager.m_AudioMainActorMan.isPlaying)
        {
            TouchManager.m_AudioMainActorMan.clip = (AudioClip)Resources.Load("audio/pick_man_0", typeof(AudioClip));
            TouchManager.m_AudioMainActorMan.Play();
            this.soundManCount--;
        }
        // Everything below runs only in the gridinit state.
        if (MainData.sState != "gridinit")
        {
            return;
        }
        // The shake moves one step whenever the accumulated deltaTime times 5 passes 0.1, about
        // every 0.02 s (every second frame at 60 fps). Each step changes the scale by that single
        // frame's deltaTime, not by the accumulated time.
        this.fUpdateShake += Time.deltaTime * 5f;
        if (this.fUpdateShake > 0.1f)
        {
            this.fUpdateShake = 0f;
            // Takes the next queued cell and starts shrinking it from scale 1. The step checks
            // below run in sequence, so a phase that finishes can hand over within the same tick.
            if (this.iUpdateShakeStep == 0 && this.mListShake.Count > 0)
            {
                this.gbNowShake = Main.gbGrid[this.mListShake[0]];
                this.mListShake.RemoveAt(0);
                this.iUpdateShakeStep = 1;
                this.fShakeScale = 1f;
                TouchManager.m_AudioSource2.clip = (AudioClip)Resources.Load("audio/grid_dun_0", typeof(AudioClip));
                TouchManager.m_AudioSource2.Play();
            }
            if (this.iUpdateShakeStep == 1)
            {
                // At 60 fps each step removes about 0.167, so 1 → 0.83 → 0.67 → 0.5 ends the
                // shrink after three steps. A destroyed cell ends the shake and drops the whole
                // queue.
                if (this.gbNowShake)
                {
                    this.fShakeScale -= Time.deltaTime * 10f;
                    this.gbNowShake.transform.localScale = new Vector3(this.fShakeScale, this.fShakeScale, this.fShakeScale);
                    if (this.fShakeScale < 0.6f)
                    {
                        this.iUpdateShakeStep = 2;
                    }
                }
                else
                {
                    this.iUpdateShakeStep = 0;
                    this.mListShake.Clear();
                }
            }
            if (this.iUpdateShakeStep == 2)
            {
                this.fShakeScale += Time.deltaTime * 10f;
                if (this.gbNowShake)
                {
                    this.gbNowShake.transform.localScale = new Vector3(this.fShakeScale, this.fShakeScale, this.fShakeScale);
                    // Past 1.2 the cell snaps to 1 for one step, but fShakeScale stays above 1.2.
                    // Phase 3 therefore shows it at that size again and shrinks it back below 1
                    // before the final snap.
                    if (this.fShakeScale > 1.2f)
                    {
                        this.gbNowShake.transform.localScale = new Vector3(1f, 1f, 1f);
                        this.iUpdateShakeStep = 3;
                    }
                }
                else
                {
                    this.iUpdateShakeStep = 0;
                    this.mListShake.Clear();
                }
            }
            if (this.iUpdateShakeStep == 3)
            {
                if (!this.gbNowShake)
                {
                    this.iUpdateShakeStep = 0;
                    this.mListShake.Clear();
                }
                this.fShakeScale -= Time.deltaTime * 8f;
                if (this.gbNowShake)
                {
                    this.gbNowShake.transform.localScale = new Vector3(this.fShakeScale, this.fShakeScale, this.fShakeScale);
                    if (this.fShakeScale < 1f)
                    {
                        this.gbNowShake.transform.localScale = new Vector3(1f, 1f, 1f);
                        this.iUpdateShakeStep = 0;
                    }
                }
            }
        }
        // Rebuilds the flash list from path position iMeetAtOld onward, storing the last child
        // named like clonePlaneBack for each cell. The counter rises for every cell, so a cell
        // without such a child leaves its slot holding whatever it held before.
        if (TouchManager.bUpdateFlash)
        {
            TouchManager.bUpdateFlash = false;
            this.iBeFindCount = 0;
            for (int i = TouchManager.iMeetAtOld; i < TouchManager.mListGreen.Count; i++)
            {
                foreach (Transform child in Main.gbGrid[TouchManager.mListGreen[i]].transform)
                {
                    if (child.name.IndexOf("clonePlaneBack") != -1)
                    {
                        this.m_gbBeFind[this.iBeFindCount] = child.gameObject;
                    }
                }
                this.iBeFindCount++;
            }
        }
        if (TouchManager.iMeetzhuagou != -1)
        {
            this.ShowBox(TouchManager.iMeetzhuagou);
            TouchManager.iMeetzhuagou = -1;
        }
        // While the find effect is on, the flash speed is 150 / iBeFindCount in integer division.
        // With 4 cells the speed is 37, so at 60 fps and Boom_speed 1 the counter gains about 0.62
        // per frame and the colours swap roughly every 9 frames.
        if (mainActor.bFind)
        {
            if (this.iBeFindCount == 0)
            {
                this.fFindFlashspeed = 150f;
            }
            else
            {
                this.fFindFlashspeed = 150 / this.iBeFindCount;
            }
            this.fFindFlashCount += Time.deltaTime * this.fFindFlashspeed * MainData.Boom_speed;
            if (this.fFindFlashCount > 5f)
            {
                this.fFindFlashCount = 0f;
                for (int j = 0; j < this.iBeFindCount; j++)
                {
                    if (this.m_gbBeFind[j])
                    {
                        if (this.m_FlashChange)
                        {
                            this.m_gbBeFind[j].GetComponent<Renderer>().material.color = TouchManager.backColorSel;
                        }
                        else
                        {
                            this.m_gbBeFind[j].GetComponent<Renderer>().material.color = this.sColorFIndYL;
                        }
                    }
                }
                this.m_FlashChange = !this.m_FlashChange;
            }
            // The heartbeat uses the same speed without Boom_speed. It fires each time the counter
            // passes 10 and plays only if m_AudioSource1 is idle.
            this.fFindxintiaoSound += Time.deltaTime * this.fFindFlashspeed;
            if (this.fFindxintiaoSound > 10f)
            {
                this.fFindxintiaoSound = 0f;
                if (!this.m_AudioSource1.isPlaying)
                {
                    this.m_AudioSource1.clip = (AudioClip)Resources.Load("audio/xintiao_1", typeof(AudioClip));
                    this.m_AudioSource1.Play();
                }
            }
        }
        // Tap input, the spin, the settle step and the movement below all run only while
        // Main.iRotateStep is 1.
        if (Main.iRotateStep == 1)
        {
            this.timeHit += Time.deltaTime;
            // Taps are read only when at least 0.2 s have passed since the last accepted tap and
            // no spin is running.
            if (this.timeHit > 0.2f && TouchManager.m_iKindStop != 1)
            {
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
                {
                    // In teaching mode with teachRoto set, returning here also skips the spin and
                    // movement for this frame.
                    if (MainData.isTech == 0 && Main.teachRoto)
                    {
                        return;
                    }
                    if (!this.IsTouchedUI())
                    {
                        this.timeHit = 0f;
                        bool hit = false;
                        RaycastHit raycastHit;
                        // Only objects on the clonePlaneBack layer within 100 units can be hit.
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out raycastHit, 100f, LayerMask.GetMask(new string[]
						{
							"clonePlaneBack"
						})))
                        {
                            // The hit object's name must hold the grid index after its first
                            // underscore, so "Plane_37" gives 37; any other format makes int.Parse
                            // throw.
                            TouchManager.m_iFindselGrid = int.Parse(raycastHit.transform.name.Split(new char[]
							{
								'_'
							})[1]);
                            this.m_iFindselClick = TouchManager.m_iFindselGrid;
                            hit = true;
                        }
                        // Clears any box reached earlier and records the current path length, so a
                        // box reached during this tap collects only the cells added from here on.
                        this.iMeetBox = -1;
                        this.iMeetBoxGreenCount = TouchManager.mListGreen.Count;
                        if (hit)
                        {
                            // In conversion mode the tapped cell is not spun. Main receives the
                            // cell to convert, flags the path rebuild and tool count update, saves
                            // the cell's current tag and restores the button sprite; gray cells
                            // get a tip instead.
                            if (Main.iUiButtonClick == 1)
                            {
                                if (Main.gbGrid_plane[TouchManager.m_iFindselGrid].GetComponent<Renderer>().material.color != Color.gray)
                                {
                                    Main.iUiButtonClick = -1;
                                    if (MainData.isTech == 0)
                                    {
                                        // During teaching, only guide steps 32, 35 and 38 convert
                                        // the tapped cell; any other step converts
                                        // guideGlb.ichangSigId.
                                        if (Main.iGuide == 32 || Main.iGuide == 35 || Main.iGuide == 38)
                                        {
                                            Main.m_iChangeSigGrid = TouchManager.m_iFindselGrid;
                                            Main.m_bRebuildPathSig = true;
                                        }
                                        else
                                        {
                                            Main.m_iChangeSigGrid = guideGlb.ichangSigId;
                                            Main.m_bRebuildPathSig = true;
                                        }
                                    }
                                    else
                                    {
                                        Main.m_iChangeSigGrid = TouchManager.m_iFindselGrid;
                                        Main.m_bRebuildPathSig = true;
                                    }
                                    Main.m_bUpdateToolNum = true;
                                    TouchManager.Canvas.SendMessage("ShowHideText");
                                    Main.iUiButtonClick = -1;
                                    Sprite sp = Resources.Load("image/toolright/zhuanhuan_bullet_icon", typeof(Sprite)) as Sprite;
                                    UIChangeFk.bchangeGrid = false;
                                    Main.gbtool_zhuanhuan.GetComponent<Image>().sprite = sp;
                                    Main.m_sRebuildPathOld = Main.gbGrid[TouchManager.m_iFindselGrid].tag;
                                    return;
                                }
                                else
                                {
                                    // Floating tip on the canvas, given 1 s of display time.
                                    GameObject tip = UnityEngine.Object.Instantiate<GameObject>(manageWarp.fly_tip_text);
                                    tip.transform.SetParent(TouchManager.Canvas.transform);
                                    tip.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                    tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27f, -200f, 0f);
                                    tip.GetComponent<Text>().text = "灰色格子无法转换!";
                                    TextMovedByDOTween tipMove = tip.GetComponent<TextMovedByDOTween>();
                                    tipMove.fShowTime = 1f;
                                    tipMove.fcount = 1f;
                                    return;
                                }
                            }
                            else if (Main.gbGrid_plane[TouchManager.m_iFindselGrid].GetComponent<Renderer>().material.color != Color.gray)
                            {
                                // Guide step 15 moves on to step 150 as soon as a non-gray cell is
                                // tapped for a spin.
                                if (MainData.isTech == 0 && Main.iGuide == 15)
                                {
                                    Main.iGuide = 150;
                                    guideGlb.fcount = 1f;
                                }
                                if (MainData.isTech == 0)
                                {
                                    // Teaching rule: once a path exists, the start cell cannot be
                                    // spun.
                                    if (TouchManager.iINitGrid == TouchManager.m_iFindselGrid && TouchManager.mListGreen.Count > 0)
                                    {
                                        GameObject tip = UnityEngine.Object.Instantiate<GameObject>(manageWarp.fly_tip_text);
                                        tip.transform.SetParent(TouchManager.Canvas.transform);
                                        tip.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                        tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27f, -200f, 0f);
                                        tip.GetComponent<Text>().text = "教学阶段锁定旋转!";
                                        TextMovedByDOTween tipMove = tip.GetComponent<TextMovedByDOTween>();
                                        tipMove.fShowTime = 1f;
                                        tipMove.fcount = 1f;
                                        TouchManager.m_AudioSource.clip = (AudioClip)Resources.Load("audio/error", typeof(AudioClip));
                                        TouchManager.m_AudioSource.Play();
                                        return;
                                    }
                                    // Teaching rule: no path cell except the last may be spun; the
                                    // loop stops one before the end for this reason.
                                    for (int k = 0; k < TouchManager.mListGreen.Count - 1; k++)
                                    {
                                        if (TouchManager.mListGreen[k] == TouchManager.m_iFindselGrid)
                                        {
                                            GameObject tip = UnityEngine.Object.Instantiate<GameObject>(manageWarp.fly_tip_text);
                                            tip.transform.SetParent(TouchManager.Canvas.transform);
                                            tip.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                            tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27f, -200f, 0f);
                                            tip.GetComponent<Text>().text = "教学阶段锁定旋转!";
                                            TextMovedByDOTween tipMove = tip.GetComponent<TextMovedByDOTween>();
                                            tipMove.fShowTime = 1f;
                                            tipMove.fcount = 1f;
                                            TouchManager.m_AudioSource.clip = (AudioClip)Resources.Load("audio/error", typeof(AudioClip));
                                            TouchManager.m_AudioSource.Play();
                                            return;
                                        }
                                    }
                                }
                                // Entering state 1 starts the spin and blocks further taps until
                                // the spin settles.
                                TouchManager.m_iKindStop = 1;
                                int column = TouchManager.m_iFindselGrid / Main.iHeight;
                                int row = TouchManager.m_iFindselGrid - column * Main.iHeight;
                                int[] blocked = new int[4];
                                for (int l = 0; l < 4; l++)
                                {
                                    blocked[l] = 1;
                                }
                                if (row + 1 < Main.iHeight)
                                {
                                    blocked[0] = 0;
                                }
                                if (row - 1 >= 0)
                                {
                                    blocked[1] = 0;
                                }
                                if (column - 1 >= 0)
                                {
                                    blocked[2] = 0;
                                }
                                if (column + 1 < Main.iWidth)
                                {
                                    blocked[3] = 0;
                                }
                                int[] openDirs = new int[4];
                                int openCount = 0;
                                for (int m = 0; m < 4; m++)
                                {
                                    if (blocked[m] == 0)
                                    {
                                        openDirs[openCount] = m;
                                        openCount++;
                                    }
                                }
                                if (openCount > 0)
                                {
                                    TouchManager.gb_EffectRotate.Clear();
                                    TouchManager.gb_EffectRotate_pl.Clear();
                                    // Each of the four neighbours is also checked against
                                    // Main.iGridMax. Only free neighbours are collected for the
                                    // spin effect.
                                    int neighbor = column * Main.iHeight + row + 1;
                                    if (blocked[0] == 0 && neighbor >= 0 && neighbor < Main.iGridMax)
                                    {
                                        GameObject neighborGrid = Main.gbGrid[neighbor];
                                        if (Main.gbGrid_plane[neighbor].GetComponent<Renderer>().material.color == TouchManager.backColor)
                                        {
                                            TouchManager.gb_EffectRotate.Add(neighborGrid);
                                            TouchManager.gb_EffectRotate_pl.Add(Main.gbGrid_plane[neighbor]);
                                        }
                                    }
                                    neighbor = column * Main.iHeight + row - 1;
                                    if (blocked[1] == 0 && neighbor >= 0 && neighbor < Main.iGridMax)
                                    {
                                        GameObject neighborGrid = Main.gbGrid[neighbor];
                                        if (Main.gbGrid_plane[neighbor].GetComponent<Renderer>().material.color == TouchManager.backColor)
                                        {
                                            TouchManager.gb_EffectRotate.Add(neighborGrid);
                                            TouchManager.gb_EffectRotate_pl.Add(Main.gbGrid_plane[neighbor]);
                                        }
                                    }
                                    neighbor = (column - 1) * Main.iHeight + row;
                                    if (blocked[2] == 0 && neighbor >= 0 && neighbor < Main.iGridMax)
                                    {
                                        GameObject neighborGrid = Main.gbGrid[neighbor];
                                        if (Main.gbGrid_plane[neighbor].GetComponent<Renderer>().material.color == TouchManager.backColor)
                                        {
                                            TouchManager.gb_EffectRotate.Add(neighborGrid);
                                            TouchManager.gb_EffectRotate_pl.Add(Main.gbGrid_plane[neighbor]);
                                        }
                                    }
                                    neighbor = (column + 1) * Main.iHeight + row;
                                    if (blocked[3] == 0 && neighbor >= 0 && neighbor < Main.iGridMax)
                                    {
                                        GameObject neighborGrid = Main.gbGrid[neighbor];
                                        if (Main.gbGrid_plane[neighbor].GetComponent<Renderer>().material.color == TouchManager.backColor)
                                        {
                                            TouchManager.gb_EffectRotate.Add(neighborGrid);
                                            TouchManager.gb_EffectRotate_pl.Add(Main.gbGrid_plane[neighbor]);
                                        }
                                    }
                                }
                                GameObject effect = UnityEngine.Object.Instantiate<GameObject>(Main.StarExplosionOrange);
                                effect.AddComponent<selfDestroy>();
                                effect.name = "VenomSpell";
                                effect.transform.position = Main.gbGrid_plane[TouchManager.m_iFindselGrid].transform.position;
                                effect.transform.localScale = new Vector3(3f, 3f, 3f);
                                effect.GetComponents<ParticleSystem>()[0].Play();
                                // Starts the spin from 0 degrees at scale 1, with the pulse in its
                                // shrink phase.
                                this.iCountRot = 0;
                                TouchManager.iRotateDir = 1;
                                this.m_fRotateCount[TouchManager.m_iFindselGrid] = 0f;
                                this.fScaleCount = 1f;
                                this.fScaleCount_side = 0.75f;
                                this.iScalStep = 0;
                                this.fPosMainActor_Y = TouchManager.MainActor.transform.position.y;
                                TouchManager.m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_5", typeof(AudioClip));
                                TouchManager.m_AudioSource.Play();
                            }
                            else
                            {
                                GameObject tip = UnityEngine.Object.Instantiate<GameObject>(manageWarp.fly_tip_text);
                                tip.transform.SetParent(TouchManager.Canvas.transform);
                                tip.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27f, -200f, 0f);
                                tip.GetComponent<Text>().text = "灰色格子无法旋转!";
                                TextMovedByDOTween tipMove = tip.GetComponent<TextMovedByDOTween>();
                                tipMove.fShowTime = 1f;
                                tipMove.fcount = 1f;
                                return;
                            }
                        }
                    }
                }
            }
            if (TouchManager.m_iKindStop == 1)
            {
                // Adding deltaTime × 600 passes 0.1 on nearly every frame, so in practice the spin
                // advances every frame.
                this.fCountRot += Time.deltaTime * 600f;
                if (this.fCountRot > 0.1f)
                {
                    this.fCountRot = 0f;
                    if (TouchManager.m_iFindselGrid != -1)
                    {
                        // Each frame adds deltaTime × 600.5 degrees. At 60 fps that is about 10
                        // per frame, so the total passes 102 on the 11th frame at about 110.
                        float step = Time.deltaTime * 600.5f;
                        this.m_fRotateCount[TouchManager.m_iFindselGrid] += step;
                        if (this.m_fRotateCount[TouchManager.m_iFindselGrid] >= 102f)
                        {
                            TouchManager.m_iKindStop = 5;
                            GameObject rotGrid = Main.gbGrid[TouchManager.m_iFindselGrid];
                            // Snaps the turned angle to the nearest quarter. Rounding y / 90 half
                            // away from zero turns 97.4 into 1.08 → 1 → 90, so an overshoot to
                            // about 110 still settles on one quarter turn.
                            int quarter = (int)TouchManager.F_round(rotGrid.transform.localEulerAngles.y / 90f, 0, 0);
                            Vector3 localEulerAngles = new Vector3(rotGrid.transform.localEulerAngles.x, quarter * 90, rotGrid.transform.localEulerAngles.z);
                            rotGrid.transform.localEulerAngles = localEulerAngles;
                            this.fScaleCount_side = 0.75f;
                            // A settled cell rests at scale 0.75; the pulse sizes apply only while
                            // spinning.
                            rotGrid.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                            TouchManager.iRotateDir = 0;
                            TouchManager.m_NowAtGridobj = rotGrid;
                            TouchManager.iNowAtGrid = TouchManager.m_iFindselGrid;
                            Material iceMaterial = Resources.Load<Material>("Materials/Icemask");
                            rotGrid.transform.Find("e_1").gameObject.GetComponent<Renderer>().material = iceMaterial;
                        }
                        else
                        {
                            GameObject rotGrid = Main.gbGrid[TouchManager.m_iFindselGrid];
                            // The scale shown this frame is the value left by the previous frame;
                            // the pulse below updates it for the next one.
                            rotGrid.transform.localScale = new Vector3(this.fScaleCount, this.fScaleCount, this.fScaleCount);
                            rotGrid.transform.Rotate(new Vector3(0f, 0f, -step));
                            this.fScaleCount_side -= Time.deltaTime * 5f;
                            this.iCountRot++;
                            // Pulse: shrink by 15/s to 0.8 and swap to the glass material, grow by
                            // 10/s past 1.5 and swap back to Icemask, then ease down by 5/s to 1
                            // and hold.
                            if (this.iScalStep == 0)
                            {
                                if (this.fScaleCount > 0.8f)
                                {
                                    this.fScaleCount -= Time.deltaTime * 15f;
                                }
                                else
                                {
                                    Material glassMaterial = Resources.Load<Material>("Materials/cube_glass");
                                    rotGrid.transform.Find("e_1").gameObject.GetComponent<Renderer>().material = glassMaterial;
                                    this.iScalStep = 1;
                                }
                            }
                            if (this.iScalStep == 1)
                            {
                                this.fScaleCount += Time.deltaTime * 10f;
                                if (this.fScaleCount > 1.5f)
                                {
                                    this.iScalStep = 2;
                                    Material iceMaterial = Resources.Load<Material>("Materials/Icemask");
                                    rotGrid.transform.Find("e_1").gameObject.GetComponent<Renderer>().material = iceMaterial;
                                }
                            }
                            if (this.iScalStep == 2)
                            {
                                if (this.fScaleCount > 1f)
                                {
                                    this.fScaleCount -= Time.deltaTime * 5f;
                                }
                                else
                                {
                                    this.fScaleCount = 1f;
                                    this.iScalStep = 3;
                                }
                            }
                        }
                        this.bNewPos = true;
                    }
                }
            }
            // The settle step runs exactly once per spin, because the state moves straight on to
            // 1000.
            if (TouchManager.m_iKindStop == 5)
            {
                TouchManager.m_iKindStop = 1000;
                if (TouchManager.m_iFindselGrid != -1)
                {
                    this.bNewPos = true;
                    // lastGrid is first the spun cell's position in mListGreen, or −1 if it is not
                    // on the path; below it is reused as a grid index.
                    int lastGrid = TouchManager.mListGreen.IndexOf(TouchManager.m_iFindselGrid);
                    // Spinning the start cell resets every path cell: scale 0.75, free colour,
                    // plane 2.57 and items hidden. It then clears both lists and regrows from the
                    // start cell.
                    if (TouchManager.iINitGrid == TouchManager.m_iFindselGrid)
                    {
                        for (int n = 0; n < TouchManager.mListGreen.Count; n++)
                        {
                            GameObject plane = Main.gbGrid_plane[TouchManager.mListGreen[n]];
                            Main.gbGrid[TouchManager.mListGreen[n]].transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                            plane.GetComponent<Renderer>().material.color = TouchManager.backColor;
                            plane.transform.localScale = new Vector3(2.57f, 2.57f, 1.4f);
                            foreach (Transform child in plane.transform)
                            {
                                if (child.name == "Civilian")
                                {
                                    child.gameObject.SetActive(false);
                                }
                                if (child.name == "Coins")
                                {
                                    child.gameObject.SetActive(false);
                                }
                            }
                        }
                        TouchManager.listMoveTarget.Clear();
                        TouchManager.mListGreen.Clear();
                        lastGrid = TouchManager.iINitGrid;
                    }
                    else
                    {
                        // Otherwise the path is cut from the spun cell onward and those cells are
                        // reset to free. With path [10, 11, 16, 21] and cell 16 spun, cells 16 and
                        // 21 are freed, leaving [10, 11], and regrowth starts from 11.
                        if (lastGrid != -1)
                        {
                            for (int g = lastGrid; g < TouchManager.mListGreen.Count; g++)
                            {
                                GameObject plane = Main.gbGrid_plane[TouchManager.mListGreen[g]];
                                plane.GetComponent<Renderer>().material.color = TouchManager.backColor;
                                plane.transform.localScale = new Vector3(2.57f, 2.57f, 1.4f);
                                Main.gbGrid[TouchManager.mListGreen[g]].transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                                foreach (Transform child in plane.transform)
                                {
                                    if (child.name == "Civilian")
                                    {
                                        child.gameObject.SetActive(false);
                                    }
                                    if (child.name == "Coins")
                                    {
                                        child.gameObject.SetActive(false);
                                    }
                                }
                            }
                            TouchManager.mListGreen.RemoveRange(lastGrid, TouchManager.mListGreen.Count - lastGrid);
                            TouchManager.listMoveTarget.RemoveRange(lastGrid, TouchManager.listMoveTarget.Count - lastGrid);
                        }
                        // lastGrid now becomes the grid index to grow from: the last cell still on
                        // the path, or the start cell.
                        if (TouchManager.mListGreen.Count > 0)
                        {
                            lastGrid = TouchManager.mListGreen[TouchManager.mListGreen.Count - 1];
                        }
                        else
                        {
                            lastGrid = TouchManager.iINitGrid;
                        }
                    }
                    if (mainActor.bFind)
                    {
                        TouchManager.bUpdateFlash = true;
                    }
                    // Clears the per-rebuild state so the call below can only add cells and counts
                    // the rebuild from path index 0.
                    TouchManager.mMoveListGreen.Clear();
                    this.mListShake.Clear();
                    TouchManager.iPathCount = 0;
                    this.bMeetGreen = false;
                    TouchManager.bShoot = false;
                    TouchManager.mListGreenOld.Clear();
                    this.DocheckGreen(TouchManager.m_iFindselGrid, lastGrid);
                    // A shorter path than after the last settle means cells were lost. If any
                    // CubeMan carries a path longer than the new one, every CubeMan and MainActor
                    // are sent to the spun cell.
                    if (TouchManager.mListGreen.Count < TouchManager.iCountOldListGreen)
                    {
                        if (TouchManager.mListGreen.Count == 0)
                        {
                            this.iNewLast = TouchManager.iINitGrid;
                        }
                        else
                        {
                            this.iNewLast = TouchManager.mListGreen[TouchManager.mListGreen.Count - 1];
                        }
                        bool manAhead = false;
                        // CubeMen are looked up by name from CubeMan_0 up to iCubeManMaxTemp − 1.
                        // Each must exist under CubeManGroup, because Find's result is
                        // dereferenced before the check.
                        for (int c = 0; c < MainData.iCubeManMaxTemp; c++)
                        {
                            if (Main.CubeManGroup.transform.Find("CubeMan_" + c.ToString()).transform.gameObject && Main.CubeManGroup.transform.Find("CubeMan_" + c.ToString()).transform.gameObject.GetComponent<CubeMan>().tempListGreen.Count > TouchManager.mListGreen.Count)
                            {
                                manAhead = true;
                                break;
                            }
                        }
                        if (manAhead)
                        {
                            for (int c = 0; c < MainData.iCubeManMaxTemp; c++)
                            {
                                if (Main.CubeManGroup.transform.Find("CubeMan_" + c.ToString()).transform.gameObject)
                                {
                                    Main.CubeManGroup.transform.Find("CubeMan_" + c.ToString()).transform.gameObject.GetComponent<CubeMan>().vMoveToCenter = Main.gbGrid[TouchManager.m_iFindselGrid].transform.position;
                                }
                            }
                            TouchManager.m_bMoveMainActor = true;
                            TouchManager.vPosTargetMain = Main.gbGrid[TouchManager.m_iFindselGrid].transform.position;
                        }
                    }
                    TouchManager.iCountOldListGreen = TouchManager.mListGreen.Count;
                    // Marks cube IDs from this rebuild that were already recorded earlier with −1,
                    // then appends the rest to m_iSzOldID, so that list holds each cube ID once.
                    for (int oldIndex = 0; oldIndex < this.m_iOldIDCount; oldIndex++)
                    {
                        for (int pathIndex = 0; pathIndex < TouchManager.iPathCount; pathIndex++)
                        {
                            if (this.m_iSzOldID[oldIndex] == this.m_iSzID[pathIndex])
                            {
                                this.m_iSzID[pathIndex] = -1;
                            }
                        }
                    }
                    for (int pathIndex = 0; pathIndex < TouchManager.iPathCount; pathIndex++)
                    {
                        if (this.m_iSzID[pathIndex] != -1)
                        {
                            this.m_iSzOldID[this.m_iOldIDCount] = this.m_iSzID[pathIndex];
                            this.m_iOldIDCount++;
                        }
                    }
                    if (!TouchManager.bShoot)
                    {
                        // No cell was added and fewer than two re-spins have happened. The same
                        // cell spins again if it is within 3 units of the path end, is tagged
                        // GridKind_1, and is not the bare start cell of an empty path.
                        if (!this.bMeetGreen && this.iCountReRoate < 2)
                        {
                            this.m_fRotateCount[TouchManager.m_iFindselGrid] = 0f;
                            this.fScaleCount = 1f;
                            this.iScalStep = 0;
                            this.fPosMainActor_Y = TouchManager.MainActor.transform.position.y;
                            if (!TouchManager.m_AudioSource.isPlaying)
                            {
                                TouchManager.m_AudioSource.clip = (AudioClip)Resources.Load("audio/10861", typeof(AudioClip));
                                TouchManager.m_AudioSource.Play();
                            }
                            if (TouchManager.mListGreen.Count == 0)
                            {
                                this.iNewLast = TouchManager.iINitGrid;
                            }
                            if (Vector3.Distance(Main.gbGrid[TouchManager.m_iFindselGrid].transform.position, Main.gbGrid[this.iNewLast].transform.position) < 3f && Main.gbGrid[TouchManager.m_iFindselGrid].CompareTag("GridKind_1") && (TouchManager.mListGreen.Count > 0 || TouchManager.m_iFindselGrid != this.iNewLast))
                            {
                                TouchManager.m_iKindStop = 1;
                                this.iCountReRoate++;
                            }
                        }
                        else if (TouchManager.mListGreen.Count > 0)
                        {
                            bool turned = false;
                            int last = this.iNewLast;
                            int column = last / Main.iHeight;
                            int row = last - column * Main.iHeight;
                            int[] blocked = new int[4];
                            for (int b = 0; b < 4; b++)
                            {
                                blocked[b] = 1;
                            }
                            if (row + 1 < Main.iHeight)
                            {
                                blocked[0] = 0;
                            }
                            if (row - 1 >= 0)
                            {
                                blocked[1] = 0;
                            }
                            if (column - 1 >= 0)
                            {
                                blocked[2] = 0;
                            }
                            if (column + 1 < Main.iWidth)
                            {
                                blocked[3] = 0;
                            }
                            int[] openDirs = new int[4];
                            int openCount = 0;
                            for (int b = 0; b < 4; b++)
                            {
                                if (blocked[b] == 0)
                                {
                                    openDirs[openCount] = b;
                                    openCount++;
                                }
                            }
                            if (openCount > 0)
                            {
                                for (int d = 0; d < openCount; d++)
                                {
                                    int dir = openDirs[d];
                                    int neighbor = -1;
                                    switch (dir)
                                    {
                                        case 0:
                                            neighbor = column * Main.iHeight + row + 1;
                                            break;
                                        case 1:
                                            neighbor = column * Main.iHeight + row - 1;
                                            break;
                                        case 2:
                                            neighbor = (column - 1) * Main.iHeight + row;
                                            break;
                                        case 3:
                                            neighbor = (column + 1) * Main.iHeight + row;
                                            break;
                                    }
                                    if (neighbor != -1 && neighbor != TouchManager.iINitGrid && Main.gbGrid_plane[neighbor].GetComponent<Renderer>().material.color != Color.gray)
                                    {
                                        bool inList = false;
                                        for (int g = 0; g < TouchManager.mListGreen.Count; g++)
                                        {
                                            if (neighbor == TouchManager.mListGreen[g])
                                            {
                                                inList = true;
                                                break;
                                            }
                                        }
                                        if (!inList)
                                        {
                                            GameObject neighborGrid = Main.gbGrid[neighbor];
                                            if (neighborGrid.CompareTag("GridKind_0"))
                                            {
                                                Vector3 lastPos = Main.gbGrid[this.iNewLast].transform.position;
                                                Vector3 neighborPos = neighborGrid.transform.position;
                                                // The neighbour must lie straight out through the
                                                // exit cube. With the path end at (0,0,0) and exit
                                                // cube at (0,0,1), a neighbour at (0,0,2.6)
                                                // normalises to the same direction, the dot product
                                                // is 1, and it is chosen.
                                                Vector3 lhs = lastPos - this.m_vGridOther;
                                                Vector3 rhs = lastPos - neighborPos;
                                                lhs.Normalize();
                                                rhs.Normalize();
                                                if (Vector3.Dot(lhs, rhs) > 0.9f)
                                                {
                                                    for (int box = 0; box < this.iBoxRandCount; box++)
                                                    {
                                                        // Checks for a box within 2 units of the chained
                                                        // cell before it spins.
                                                        if (Vector3.Distance(this.sBoxRand[box].gbBox.transform.position, neighborGrid.transform.position) < 2f)
                                                        {
                                                            this.iMeetBox = box;
                                                            break;
                                                        }
                                                    }
                                                    // Starts the chained spin on the neighbour from a
                                                    // fresh angle and scale; the next frames spin it and
                                                    // settle again.
                                                    turned = true;
                                                    TouchManager.m_iKindStop = 1;
                                                    TouchManager.m_iFindselGrid = neighbor;
                                                    this.m_fRotateCount[TouchManager.m_iFindselGrid] = 0f;
                                                    this.fScaleCount = 1f;
                                                    this.iScalStep = 0;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The chain ends with nothing left to spin, so the re-spin count
                            // resets and m_iFindselGrid becomes −1.
                            if (!turned)
                            {
                                this.iCountReRoate = 0;
                                TouchManager.m_iFindselGrid = -1;
                            }
                        }
                    }
                    // A box is handled only once no further spin is pending, so a chain of spins
                    // finishes before the box is reported. The box drops to y = −100 and every
                    // cell added since the tap is collected.
                    if (this.iMeetBox != -1 && TouchManager.m_iKindStop != 1)
                    {
                        this.sBoxRand[this.iMeetBox].gbBox.transform.position = new Vector3(this.sBoxRand[this.iMeetBox].gbBox.transform.position.x, -100f, this.sBoxRand[this.iMeetBox].gbBox.transform.position.z);
                        this.ShowBox(this.iMeetBox);
                        for (int greenIndex = this.iMeetBoxGreenCount; greenIndex < TouchManager.mListGreen.Count; greenIndex++)
                        {
                            GameObject plane = Main.gbGrid_plane[TouchManager.mListGreen[greenIndex]];
                            plane.GetComponent<Renderer>().material.color = TouchManager.backColorSel;
                            foreach (Transform child in plane.transform)
                            {
                                // Each Civilian spawns a CubeMan only while iCubeManMax is below
                                // the bag limit; the Civilian is hidden either way, unless
                                // bBagfull is set.
                                if (child.name == "Civilian" && !TouchManager.bBagfull)
                                {
                                    if (MainData.iCubeManMax < bagrongliang.iBagMAX)
                                    {
                                        this.soundManCount++;
                                        TouchManager.m_AudioMainActorMan.clip = (AudioClip)Resources.Load("audio/pick_man_0", typeof(AudioClip));
                                        TouchManager.m_AudioMainActorMan.Play();
                                        GameObject icon = UnityEngine.Object.Instantiate<GameObject>(TouchManager.sp_main_icon);
                                        icon.transform.SetParent(TouchManager.Canvas.transform);
                                        FlyText flyText = icon.GetComponent<FlyText>();
                                        flyText.vFrom = child.transform.position;
                                        flyText.fValue = 1;
                                        flyText.istep = 1;
                                        // The CubeMan spawns at m_gbSelSub if set, otherwise at
                                        // the transport grid if one is active, otherwise at this
                                        // plane; it is placed at height 2 with up to 1 unit of
                                        // random spread.
                                        Vector3 spawnPos = plane.transform.position;
                                        if (TouchManager.m_gbSelSub)
                                        {
                                            spawnPos = TouchManager.m_gbSelSub.transform.position;
                                        }
                                        else if (TransportVelGrid.iNowAtGrid != -1)
                                        {
                                            spawnPos = Main.gbGrid[TransportVelGrid.iNowAtGrid].transform.position;
                                        }
                                        GameObject cubeMan = UnityEngine.Object.Instantiate<GameObject>(TouchManager.gbCubeMan);
                                        cubeMan.name = "CubeMan_" + MainData.iCubeManMaxTemp.ToString();
                                        cubeMan.transform.parent = TouchManager.CubeManGroup.transform;
                                        spawnPos.y = 2f;
                                        cubeMan.transform.position = spawnPos + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
                                        CubeMan cubeManComp = cubeMan.GetComponent<CubeMan>();
                                        // The new CubeMan gets a copy of the path up to and
                                        // including m_iSelSub, or the whole path if that cell is
                                        // not on it.
                                        for (int p = 0; p < TouchManager.mListGreen.Count; p++)
                                        {
                                            cubeManComp.tempListGreen.Add(TouchManager.mListGreen[p]);
                                            if (TouchManager.mListGreen[p] == TouchManager.m_iSelSub)
                                            {
                                                break;
                                            }
                                        }
                                        MainData.iCubeManMaxTemp++;
                                    }
                                    child.gameObject.SetActive(false);
                                }
                                if (child.name == "Coins")
                                {
                                    this.soundGdCount++;
                                    GameObject coinText = UnityEngine.Object.Instantiate<GameObject>(TouchManager.fly_coins_text);
                                    coinText.transform.SetParent(TouchManager.Canvas.transform);
                                    FlyCoins flyCoins = coinText.GetComponent<FlyCoins>();
                                    flyCoins.vFrom = TouchManager.MainActor.transform.position;
                                    // Integer Random.Range excludes its upper bound, so each coin
                                    // pile shows a value from 5 to 9.
                                    flyCoins.fValue = UnityEngine.Random.Range(5, 10);
                                    flyCoins.istep = 0;
                                    child.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
            // Every pass of the loop overwrites the target, so MainActor ends up heading for the
            // last cell in mMoveListGreen. This loop removes nothing, so each return to phase 0
            // targets the same final cell again.
            if (this.m_iStepGlb == 0)
            {
                for (int s = 0; s < TouchManager.mMoveListGreen.Count; s++)
                {
                    TouchManager.m_iSelSub = TouchManager.mMoveListGreen[s];
                    TouchManager.m_gbSelSub = Main.gbGrid[TouchManager.m_iSelSub];
                    Vector3 selPos = TouchManager.m_gbSelSub.transform.position;
                    selPos.y = 0f;
                    TouchManager.vPosTargetMain = selPos;
                    TouchManager.m_bMoveMainActor = true;
                    this.m_iStepGlb = 1;
                    this.iManAtGrid = s;
                    TouchManager.iArriveCount = 0;
                }
            }
            // A walk frame runs only while movement is enabled, UIEffect is not paused, and the
            // phase is 1.
            if (TouchManager.m_bMoveMainActor && !UIEffect.m_bPause && this.m_iStepGlb == 1)
            {
                TouchManager.vPosTargetMain.y = 0f;
                Vector3 actorPos = TouchManager.MainActor.transform.position;
                actorPos.y = 0f;
                float distance = Vector3.Distance(actorPos, TouchManager.vPosTargetMain);
                // The step is distance × deltaTime with a floor of 0.1, which eases in as
                // MainActor approaches. From 10 units at 60 fps the first step is about 0.167.
                float stepLength = distance / 2f * Time.deltaTime * 2f;
                if (stepLength < 0.1f)
                {
                    stepLength = 0.1f;
                }
                TouchManager.MainActor.transform.position = Vector3.MoveTowards(TouchManager.MainActor.transform.position, TouchManager.vPosTargetMain, stepLength);
                Vector3 pos = TouchManager.MainActor.transform.position;
                pos.y = 2f;
                // Height is forced back to 2 after MoveTowards, whose target has y 0.
                TouchManager.MainActor.transform.position = pos;
                // Arrival uses the horizontal distance measured before this frame's step, with 2
                // units counting as arrived.
                if (distance < 2f)
                {
                    this.m_iStepGlb = 0;
                    TouchManager.m_bMoveMainActor = false;
                }
            }
        }
    }
}
