/*
 * Builds and runs one grid level. It lays out a square board of tile objects and marks the tiles
 * covered by the AreaNotGo object as blocked. It then places the player, the cube men, the enemies
 * and the Planetong/Planeyin/Planejin markers, and animates tiles whose path is rebuilt. Much of
 * the state sits in public static fields, and the class in turn reads and writes statics of
 * TouchManager, MainData, guideGlb and others. Update drives everything: once bStartBdMap is
 * raised it fades and waits for AreaNotGo, then calls reBuildMap; raising m_bRebuildPath or
 * m_bRebuildPathSig makes it rebuild tiles and play a 90-degree flip over several frames. When
 * MainData.isTech is 0 a scripted tutorial replaces random placement: techgridInit lays a fixed
 * route, changeSeg greys it in stages and show_next_move points the guide hand at the next tile.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
/// <summary>
/// Static fields keep their values across scene reloads, so the reset list in Start is what gives
/// each level a fresh state; the instance fields hold cached scene objects and per-frame timers.
/// </summary>
public class Main : MonoBehaviour {
	//数据组-----------------
	public static int MAX_VALUE = 2000;
	public static  int iGridMax = 200;
	/// <summary>
	/// Tutorial stage counter advanced by changeSeg. Stages 0, 1 and 2 grey longer and longer
	/// prefixes of sTeahGrid, and stage 3 restores the board colours. If a path rebuild starts
	/// while it equals 3, Update switches MainData.isTech to 1.
	/// </summary>
	public static  int isegTech = 0;
	/// <summary>
	/// Fixed tutorial route; techgridInit fills entries 0 to 36 and the remaining 13 slots stay
	/// null, which is why show_next_move checks slot 0 for null before using the route.
	/// </summary>
	public teahGrid[] sTeahGrid = new teahGrid[50];
	/// <summary>
	/// One step of the tutorial route. iID is the grid index and mvRotate the Euler turn applied
	/// after the tile is created. miKind picks the prefab: 1 gives a GridKind_0 tile and 0 a
	/// GridKind_1 tile. miGroup is the stage the step belongs to, matching the prefix sizes
	/// changeSeg greys.
	/// </summary>
	public  class teahGrid
	{
		public int iID;
		public Vector3 mvRotate;
		public int miKind;
		public int miGroup;
		public  teahGrid (int id, Vector3 vRotate,int iKind,int iGroup) {
			iID = id;
			mvRotate = vRotate;
			miKind = iKind;
			miGroup = iGroup;
		}
	}
	//--------------------------------


	public static  int iWidth = 40;
	/// <summary>
	/// Board size in tiles; Start overrides both to 25, so a board has 625 tiles, indexed
	/// column*iHeight+row.
	/// </summary>
	public static  int iHeight = 40;
	public static  int iCivilianAdd = 0;
	/// <summary>
	/// World spacing between tile centres; with 25 columns and the integer iWidth/2 = 12, column 0
	/// sits at x = -30.96 and column 24 at x = 30.96.
	/// </summary>
	public static  float fSub = 2.58f;
	public static bool m_bGridSub =false;
	public static  int iAddSubCount = 0;
	public static  int iBoxCount = 0;
	public static  int iCubeManGrid = 200;
	/// <summary>
	/// Per-tile flag, cleared whenever a tile is created or rebuilt.
	/// </summary>
	public static  bool[] m_bPicked = new bool[MAX_VALUE];
	public static  Vector3[] m_vMoveTarget_1 = new Vector3[MAX_VALUE];
	public static  GameObject back_ter;
	/// <summary>
	/// Grid indices of open tiles (cells not inside any AreaNotGo child), filled by reBuildMap and
	/// compacted by reCheckBoxArea; only the first iAddPosMain entries are valid.
	/// </summary>
	public static  int[] m_SzPosMain = new int[MAX_VALUE];
	/// <summary>
	/// World positions paired entry by entry with m_SzPosMain; a y of -100 marks a blocked tile and
	/// is skipped by the distance scans.
	/// </summary>
	private Vector3[] m_SzPosGrid = new Vector3[MAX_VALUE];
	/// <summary>
	/// Number of valid entries in m_SzPosMain and m_SzPosGrid.
	/// </summary>
	public static  int iAddPosMain = 0;
	public static  bool m_bRebuildPath = false;
	public static  bool m_bRebuildPathSig = false;
	public static  string m_sRebuildPathOld = "";
	public static  int m_iRebuildPathCount = 0;
	public static  Vector3 vMoveTarget_0;
	/// <summary>
	/// Board phase: -1 before any map, 1 when the board is idle, 2 while Update animates the tiles
	/// in TouchManager.mListGreen.
	/// </summary>
	public static  int iRotateStep = -1;
	public static  int iUiButtonClick =-1;
	public static  int istate = 0;
	public static  int iArriveStepCount =0;
	public static  int iMainStep = -1;
	/// <summary>
	/// Running flip angle in degrees for the path animation: it goes from 0 down past -90 and is
	/// reset to 0 when the flip ends; fRotateSig_path does the same for a single-tile flip.
	/// </summary>
	float fRotateStepWait_path = 0f;
	float fRotateSig_path = 0f;
	public AudioSource m_AudioSource;
	private string sOldebuildPathIndex = "";
	/// <summary>
	/// Tile roots by grid index; an entry is replaced by a new object whenever its tile is rebuilt,
	/// so keep the index and look the object up again rather than holding a reference.
	/// </summary>
	public static  GameObject[] gbGrid = new GameObject[MAX_VALUE];
	/// <summary>
	/// Coloured back plane of each tile, parented under the matching gbGrid entry, so destroying
	/// the tile also destroys its plane.
	/// </summary>
	public static  GameObject[] gbGrid_plane = new GameObject[MAX_VALUE];
	public static  GameObject gbGridGroup;
	public static  float fCubeManSpeed = 10f;
	int iSoldierCount;
	GameObject gbGridSub0;
	/// <summary>
	/// False from the start of a path rebuild until its flip animation ends, so a new
	/// m_bRebuildPath request waits in Update until then.
	/// </summary>
	bool m_bRebuildPathFinish = true;
	public static  GameObject CubeManGroup;
	public static  bool m_bUpdateToolNum = false;
	GameObject gbGridSub1;
	public static  int m_iChangeSigGrid = -1;
	public static  int m_iMapid = -1;
	public static  bool bStartBdMap = false;
	GameObject gbPlaneback;
	GameObject gbArea;
	public static  GameObject gbtool_bing;
	public static  GameObject gbtool_huo;
	public static  GameObject gbtool_zhuanhuan;
	public static  GameObject ImagePlaneBottom;
	public static  GameObject gbtool_zhuagou;
	//---------------------------
	public static  int map_real_id;
	public static  int iOldcubeNum = -1;
	public static  int iOldcubeyzp = -1;
	public static  int[] tp = new int[MAX_VALUE];
	private bool bSinRotate = false;
	private bool bWaitLoad = false;
	private float fWaitCount = 0f;
	public FadeInOut m_Fade;
	public static  GameObject donotdes;
	public Color gb;
	private int iBoomMax;
	public static  GameObject Planetong;
	public static  GameObject Planetong1;
	public static  GameObject Planetong2;
	private GameObject gbCubeMan;
	public static  GameObject Planejin;
	public static  GameObject Planejin1;
	public static  GameObject Planejin2;
	public static  GameObject guide;
	public static  GameObject city_lv;
	public static  GameObject Planeyin;
	public static  GameObject Planeyin1;
	public static  GameObject Planeyin2;
	public static  string sGlb_map_name;
	public static  GameObject self_pro_center_wzp;
	public static  GameObject df_pro_center;
	public static  GameObject df_pro_back;
	public static  GameObject bag_pro_back;
	public static  GameObject self_pro_center_yzp;
	public static  GameObject StarExplosionOrange;
	public static  GameObject UnEnbl_pro_center;
	public static  GameObject main_map_sel_btm;
	public static  GameObject AdsBack;
	private GameObject mask_black_name;
	private GameObject InputField_cityName;
	private string m_FPS;
	public static  GameObject pro_dadao;
	public static  GameObject pro_gongjian;
	public static  GameObject pro_mao;
	public static  GameObject pro_qi;
	public static  GameObject pro_dun;
	public static  GameObject full_level;
	public static  GameObject cube_man_eft;
	public static  GameObject hand_pt_guide;
	private GameObject gbRangerNPC;
	public static  AudioSource m_AudioSource1;
	private float fcountShow;
	private float fzhtechCount;
	public static  GameObject grid_AD_bt;
	public static  GameObject direct_fight;
	public static  GameObject Main_map_name;
	/// <summary>
	/// Caches scene objects by name. GameObject.Find only returns active objects, so a name that is
	/// missing or inactive leaves its field null. CubeManGroup, mask_black_name and hand_pt_guide
	/// are used at once and must be present.
	/// </summary>
	void Awake () {
		guide = GameObject.Find ("guide");
		Planetong = GameObject.Find ("Planetong");
		Planetong1 = GameObject.Find ("Planetong1");
		Planetong2 = GameObject.Find ("Planetong2");
		city_lv = GameObject.Find ("city_lv");
		Planejin = GameObject.Find ("Planejin");
		Planejin1 = GameObject.Find ("Planejin1");
		Planejin2 = GameObject.Find ("Planejin2");
		Planeyin = GameObject.Find ("Planeyin");
		Planeyin1 = GameObject.Find ("Planeyin1");
		Planeyin2 = GameObject.Find ("Planeyin2");
		self_pro_center_wzp = GameObject.Find ("self_pro_center_wzp");
		self_pro_center_yzp = GameObject.Find ("self_pro_center_yzp");
		df_pro_center = GameObject.Find ("df_pro_center");
		bag_pro_back = GameObject.Find ("bag_pro_back");
		df_pro_back = GameObject.Find ("df_pro_back");
		StarExplosionOrange = GameObject.Find ("StarExplosionOrange");
		UnEnbl_pro_center = GameObject.Find ("UnEnbl_pro_center");
		main_map_sel_btm = GameObject.Find ("main_map_sel_btm");
		pro_dadao = GameObject.Find ("pro_dadao");
		pro_gongjian = GameObject.Find ("pro_gongjian");
		pro_mao = GameObject.Find ("pro_mao");
		pro_qi = GameObject.Find ("pro_qi");
		pro_dun = GameObject.Find ("pro_dun");
		back_ter = GameObject.Find ("back_ter");
		full_level = GameObject.Find ("full_level");
		m_AudioSource1 = GameObject.Find ("CubeManGroup").GetComponent <AudioSource>();
		AdsBack = GameObject.Find ("AdsBack");
		mask_black_name = GameObject.Find ("mask_black_name");
		// Panels are hidden by moving them far off-screen rather than deactivating them, which
		// keeps them findable by name; show_edit_namecity brings this one back to 0,0.
		mask_black_name.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (100000, 0);

		InputField_cityName = GameObject.Find ("InputField_cityName");


		cube_man_eft = GameObject.Find ("cube_man_eft");
		hand_pt_guide = GameObject.Find ("hand_pt_guide");
		hand_pt_guide.SetActive (false);
		grid_AD_bt = GameObject.Find ("grid_AD_bt");
		direct_fight = GameObject.Find ("direct_fight");
		gbRangerNPC = GameObject.Find ("rangerNPC");
		Main_map_name = GameObject.Find ("Main_map_name");
	}
	/// <summary>
	/// Resets the shared statics, clones the cube men and sets up either the tutorial or the normal
	/// UI; the board itself is not built here but later in Update through reBuildMap.
	/// </summary>
	void Start () {
		iGridMax = 200;
		iGuide = 27;
		iWidth = 25;
		iHeight = 25;
		iCivilianAdd = 0;
		m_bGridSub = false;
		iAddSubCount = 0;
		iBoxCount = 0;
		iCubeManGrid = 200;
		m_bRebuildPath = false;
		m_bRebuildPathSig = false;
		iRotateStep = -1;
		iUiButtonClick =-1;
		istate = 0;
		iArriveStepCount =0;
		iMainStep = -1;
		fCubeManSpeed = 10f;
		m_bUpdateToolNum = false;
		m_iChangeSigGrid = -1;
		m_iMapid = -1;
		bStartBdMap = false;


		CubeManGroup = GameObject.Find ("CubeManGroup");
		gbGridSub0 = GameObject.Find ("GridMod_flat");
		m_bRebuildPathFinish = true;

		gbGridSub1 = GameObject.Find ("GridMod_1_flat");
		gbPlaneback = GameObject.Find ("planeback");
		// The first AudioSource on this object plays effect sounds; an object without one throws
		// on this index.
		AudioSource[] audioSourceTemp = (AudioSource[])this.gameObject.GetComponents (typeof(AudioSource)); 
		m_AudioSource = audioSourceTemp[0];
		bWaitLoad = false;
		gbGridGroup = GameObject.Find ("GridGroup");
		gbCubeMan = GameObject.Find ("CubeMan");
		GameObject gbSphereEnemy = GameObject.Find ("SphereEnemy");
		iOldcubeNum = -1;
		iOldcubeyzp = -1;
		float fGridSub = 2.58f;
		// With both sides at 25 this gives 625.
		iGridMax = iWidth*iHeight;
		// iBoxCount was just set to 0, so this loop creates nothing as written.
		for (int i = 0; i < iBoxCount; i++) {
			GameObject gbSphere = GameObject.Instantiate (gbCubeMan);
			gbSphere.name = "CubeMan_"+i.ToString();
			gbSphere.transform.position = new Vector3(-(iWidth/2*fGridSub),2,-(iHeight/2*fGridSub))+new Vector3(Random.Range(-1f,1f),0,Random.Range(-1f,1f));
		}
		// Clones the CubeMan template MainData.iCubeManMaxTemp times, named CubeMan_0, CubeMan_1
		// and so on. Other methods find them by these names, so the names must stay unique and in
		// this form. Each starts near the board corner (-30.96, 1, -30.96) with up to one unit of
		// random jitter in x and z.
		for (int i = 0; i < MainData.iCubeManMaxTemp; i++) {
			GameObject gbSphere = GameObject.Instantiate (gbCubeMan);
			gbSphere.name = "CubeMan_" + i.ToString ();
			gbSphere.transform.parent = CubeManGroup.transform;
			gbSphere.transform.position = new Vector3 (-(iWidth / 2 * fGridSub), 1, -(iHeight / 2 * fGridSub)) + new Vector3 (Random.Range (-1f, 1f), 0, Random.Range (-1f, 1f));
		}
		// The arrays sized from MAX_VALUE were allocated at 2000 and keep that length; from here
		// on Update divides the progress counts by 1000.
		MAX_VALUE = 1000;
		full_level.SetActive (false);

		gbtool_bing = GameObject.Find ("bing_bullet");
		gbtool_huo = GameObject.Find ("huo_bullet");
		gbtool_zhuanhuan = GameObject.Find ("zhuanhuan_bullet");
		ImagePlaneBottom = GameObject.Find ("ImagePlaneBottom");
		gbtool_zhuagou = GameObject.Find ("zhuagou_bullet");
		GameObject.Find ("coin_num").GetComponent<Text> ().text = MainData.iCoinsNum.ToString ();
		donotdes = GameObject.Find ("donotdes");
		MainData.bGamePause = false;
		// 0 means the tutorial has not been completed; guide_30_bt writes 1.
		MainData.isTech = PlayerPrefs.GetInt ("tech");
		// Tutorial mode hides the ad button, direct fight and the conversion tool, and shows the
		// first guide panel; normal mode removes the bottom mask and the hand.
		if (MainData.isTech == 0) {
			GameObject guide_rotate = GameObject.Find ("guide").transform.Find ("guide_0").gameObject;
			grid_AD_bt.SetActive (false);
			direct_fight.SetActive (false);
			gbtool_zhuanhuan.SetActive (false);
			guide_rotate.SetActive (true);
		} else {
			ImagePlaneBottom.transform.Find ("mask").gameObject.SetActive (false);
			hand_pt_guide.SetActive (false);
		}
	}
	/// <summary>
	/// Opens the city-name editor. It fills the input with the name of the map entry selected by
	/// entercheckpoint.ijsonID, moves the blue city menu off-screen and brings the black name mask
	/// to the centre.
	/// </summary>
	public void show_edit_namecity()
	{
		int iMainConut = entercheckpoint.ijsonID;
		InputField_cityName.GetComponent <InputField> ().text = json.jsonTemp.sMapItem[iMainConut].CityName;
		city_button_click.city_sel_menu_blue.GetComponent <RectTransform> ().anchoredPosition = new Vector2 (10000, 0);
		mask_black_name.GetComponent <RectTransform> ().anchoredPosition = new Vector2 (0, 0);

	}
	/// <summary>
	/// Greys the tutorial route in stages, one stage per call; the counts 6, 15 and 23 match where
	/// miGroup changes from 0 to 1, 1 to 2 and 2 to 3 in techgridInit. The fourth call restores the
	/// default colour on every tile except the player's and shows guide panel 18. isegTech grows on
	/// every call, so any later call matches no branch.
	/// </summary>
	public void changeSeg() {
		if (isegTech == 0) {
			for (int i = 0; i < 6; i++) {
				int id = sTeahGrid [i].iID;
				gbGrid_plane [id].GetComponent <Renderer>().material.color = Color.gray;
			}
		}
		if (isegTech == 1) {
			for (int i = 0; i < 15; i++) {
				int id = sTeahGrid [i].iID;
				gbGrid_plane [id].GetComponent <Renderer>().material.color = Color.gray;
			}
		}
		if (isegTech == 2) {
			for (int i = 0; i < 23; i++) {
				int id = sTeahGrid [i].iID;
				gbGrid_plane [id].GetComponent <Renderer>().material.color = Color.gray;
			}
		}
		if (isegTech == 3) {
			// Walks raw grid indices 0..iAddSubCount-1, which covers every tile of the board,
			// blocked ones included.
			for (int i = 0; i < iAddSubCount; i++) {
				if (i != TouchManager.iNowAtGrid_Real) {
					gbGrid_plane [i].GetComponent <Renderer>().material.color = TouchManager.backColor;
				} 
			}
			guideGlb.guidesz [18].SetActive (true);
		}
		isegTech++;
	}
	/// <summary>
	/// Ends the tutorial: stores tech=1 so the next Start reads MainData.isTech as 1, brings back
	/// the buttons Start hid, removes the hand and the mask, and plays the button click.
	/// </summary>
	public void guide_30_bt()
	{
		PlayerPrefs.SetInt ("tech", 1);
		grid_AD_bt.SetActive (true);
		direct_fight.SetActive (true);
		gbtool_zhuanhuan.SetActive (true);
		hand_pt_guide.SetActive (false);
		ImagePlaneBottom.transform.Find ("mask").gameObject.SetActive (false);
		guideGlb.guidesz [30].SetActive (false);
		m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_0",typeof(AudioClip));
		m_AudioSource.Play();
	}


	/// <summary>
	/// Restricts the open tiles to the duquanCenter quad and re-places the markers through
	/// reCheckBoxArea, then swaps guide panel 18 for panel 30 at (0, 460).
	/// </summary>
	public void guide_18_bt() 
	{
		reCheckBoxArea ();
		guideGlb.guidesz [18].SetActive (false);
		guideGlb.guidesz [30].SetActive (true);
		guideGlb.guidesz [30].GetComponent<RectTransform> ().anchoredPosition = new Vector3(0,460,0);
	}
	/// <summary>
	/// Builds the fixed tutorial route: greys the board, fills sTeahGrid and rebuilds each route
	/// tile with the prefab and rotation of its entry. It then puts the player, cube men and
	/// wudiTime on the first tile and places four markers on fixed steps. Update runs it once when
	/// iGuide reaches 40 in tutorial mode.
	/// </summary>
	public void techgridInit() {
		for (int i = 0; i < iAddPosMain; i++) {
			gbGrid_plane [i].GetComponent <Renderer>().material.color = Color.gray;
		}
		ImagePlaneBottom.transform.Find ("mask").gameObject.SetActive (true);
		// Consecutive IDs differ by 1 (next row) or 25 (next column), so each step neighbours the
		// previous one. For example, 270 is column 10, row 20 and 245 is column 9, row 20. This
		// relies on iHeight being 25.
		sTeahGrid [0] = new teahGrid(270, new Vector3(0,0,90), 1, 0);
		sTeahGrid [1] = new teahGrid(245, new Vector3(0,0,0), 1, 0);
		sTeahGrid [2] = new teahGrid(220, new Vector3(0,0,90), 0, 0);
		sTeahGrid [3] = new teahGrid(221, new Vector3(0,0,180), 0, 0);
		sTeahGrid [4] = new teahGrid(196, new Vector3(0,0,0), 1, 0);
		sTeahGrid [5] = new teahGrid(171, new Vector3(0,0,0), 0, 0);
		sTeahGrid [6] = new teahGrid(170, new Vector3(0,0,0), 1, 1);
		sTeahGrid [7] = new teahGrid(169, new Vector3(0,0,0), 0, 1);
		sTeahGrid [8] = new teahGrid(144, new Vector3(0,0,180), 0, 1);
		sTeahGrid [9] = new teahGrid(143, new Vector3(0,0,0), 1, 1);
		sTeahGrid [10] = new teahGrid(142, new Vector3(0,0,0), 0, 1);
		sTeahGrid [11] = new teahGrid(167, new Vector3(0,0,0), 0, 1);
		sTeahGrid [12] = new teahGrid(166, new Vector3(0,0,0), 1, 1);
		sTeahGrid [13] = new teahGrid(165, new Vector3(0,0,0), 0, 1);
		sTeahGrid [14] = new teahGrid(190, new Vector3(0,0,0), 1, 1);
		sTeahGrid [15] = new teahGrid(215, new Vector3(0,0,0), 0, 2);
		sTeahGrid [16] = new teahGrid(216, new Vector3(0,0,0), 0, 2);
		sTeahGrid [17] = new teahGrid(241, new Vector3(0,0,0), 0, 2);
		sTeahGrid [18] = new teahGrid(242, new Vector3(0,0,0), 1, 2);
		sTeahGrid [19] = new teahGrid(243, new Vector3(0,0,0), 0, 2);
		sTeahGrid [20] = new teahGrid(268, new Vector3(0,0,90), 1, 2);
		sTeahGrid [21] = new teahGrid(293, new Vector3(0,0,0), 0, 2);
		sTeahGrid [22] = new teahGrid(292, new Vector3(0,0,0), 1, 2);
		sTeahGrid [23] = new teahGrid(291, new Vector3(0,0,0), 1, 3);
		sTeahGrid [24] = new teahGrid(290, new Vector3(0,0,0), 0, 3);
		sTeahGrid [25] = new teahGrid(315, new Vector3(0,0,0), 0, 3);
		sTeahGrid [26] = new teahGrid(314, new Vector3(0,0,0), 1, 3);
		sTeahGrid [27] = new teahGrid(313, new Vector3(0,0,0), 1, 3);
		sTeahGrid [28] = new teahGrid(312, new Vector3(0,0,0), 1, 3);
		sTeahGrid [29] = new teahGrid(311, new Vector3(0,0,0), 0, 3);
		sTeahGrid [30] = new teahGrid(286, new Vector3(0,0,0), 1, 3);
		sTeahGrid [31] = new teahGrid(261, new Vector3(0,0,90), 1, 3);
		sTeahGrid [32] = new teahGrid(236, new Vector3(0,0,0), 1, 3);
		sTeahGrid [33] = new teahGrid(211, new Vector3(0,0,0), 0, 3);
		sTeahGrid [34] = new teahGrid(212, new Vector3(0,0,0), 0, 3);
		sTeahGrid [35] = new teahGrid(237, new Vector3(0,0,0), 1, 3);
		sTeahGrid [36] = new teahGrid(262, new Vector3(0,0,0), 1, 3);
		// Only entries 0 to 35 are rebuilt; entry 36 is stored, but its tile keeps whatever
		// reBuildMap made.
		for (int i = 0; i < 36; i++) {
			int id = sTeahGrid[i].iID;
			GameObject gb_temp = gbGrid [id];
			Vector3 vPos = gb_temp.transform.position;
			Vector3 vPlanePos = gbGrid_plane [id].transform.position;
			int iKind = sTeahGrid [i].miKind;
			// for rebuild grid_game_object;
			for (int j = gb_temp.transform.childCount - 1; j >= 0; j--) {
				// Children go from the last index down because DestroyImmediate removes them at
				// once and would shift the indices of a forward loop.
				DestroyImmediate (gb_temp.transform.GetChild (j).gameObject);
			}
			// The positions were read before destruction so the new tile and plane land in the
			// same cell.
			DestroyImmediate (gb_temp);

			// rebuild info
			GameObject gb_grid_new = null;
			GameObject gb_plane_new = null;
			// Kind 1 uses the GridMod_flat template at height 1.69 and kind 0 the GridMod_1_flat
			// template at height 1; only these two values are handled, any other leaves
			// gb_grid_new null.
			if (iKind == 1) {
				gb_grid_new = GameObject.Instantiate(gbGridSub0);
				gb_grid_new.name = "GridSub_"+id.ToString();
				vPos.y = 1.69f;
				gb_grid_new.tag = "GridKind_0";
				gb_grid_new.transform.position = vPos;
				gbGrid [id] = gb_grid_new;
				gb_grid_new.transform.Rotate(sTeahGrid[i].mvRotate);
			}
			if (iKind == 0) {
				gb_grid_new = GameObject.Instantiate(gbGridSub1);
				gb_grid_new.name = "GridSub_"+id.ToString();
				gbGrid [id] = gb_grid_new;
				vPos.y = 1;
				gb_grid_new.tag = "GridKind_1";
				gb_grid_new.transform.position = vPos;
				gb_grid_new.transform.Rotate(sTeahGrid[i].mvRotate);
			}
			gb_grid_new.transform.parent = gbGridGroup.transform;
			gb_plane_new = GameObject.Instantiate(gbPlaneback);
			gbGrid_plane [id] = gb_plane_new;
			// SetLayer puts the plane and all of its descendants on the clonePlaneBack layer.
			SetLayer(gb_plane_new,LayerMask.NameToLayer("clonePlaneBack"));//layer
			gb_plane_new.name = "clonePlaneBack_"+id.ToString();
			gb_plane_new.transform.position = vPlanePos;
			gb_plane_new.transform.parent = gb_grid_new.transform;
			gb_plane_new.GetComponent <Renderer>().material.color = TouchManager.backColor;
			m_bPicked [id] = false;
		}
			// The route's first tile becomes the start: it is stored as TouchManager.iINitGrid and
			// drawn in backColorSel, and m_bGridSub records that a start tile exists.
			int index = sTeahGrid [0].iID;
			TouchManager.iINitGrid = index;
			GameObject.Find ("clonePlaneBack_"+index.ToString()).GetComponent <Renderer>().material.color = TouchManager.backColorSel;
			m_bGridSub = true;
			GameObject groupTemp = gbGrid [index];
			GameObject.Find ("MainActor").transform.position = GameObject.Find ("GridSub_"+index.ToString()).transform.position;
			for (int m = 0; m < MainData.iCubeManMaxTemp; m++) {
				GameObject.Find ("CubeMan_"+m.ToString()).transform.position = groupTemp.transform.position+new Vector3(Random.Range(-1f,1f),0,Random.Range(-1f,1f));
			}
			Vector3 vNnowWudiPos = groupTemp.transform.position;
			vNnowWudiPos.y = 2.5f;
			GameObject.Find ("wudiTime").transform.position = vNnowWudiPos;
			int k = 0;
			// Each Dir_show child of the start tile is made visible, given a flashEffect and
			// stored in TouchManager.Dir_show in child order.
			foreach (Transform child in groupTemp.transform) {
				if (child.name == "Dir_show") {
					child.GetComponent <Renderer>().enabled = true;
					child.gameObject.AddComponent <flashEffect>();
					TouchManager.Dir_show [k] =child.gameObject;
					TouchManager.Dir_show [k].AddComponent <flashEffect>();
					k++;
				}
			}
			groupTemp.transform.localScale = new Vector3 (1, 1, 1); // first open new solider
			int c = 0;
			foreach (Transform child in groupTemp.transform) {
				if (child.name == "Cube") {
					Vector3 vStardPos;
					if (c == 0) {
						vStardPos=child.position;
					} else {
						 vStardPos = child.transform.position;
					}
					c++;
				}
			}

		// locate all the tech blocks;
		Planetong.transform.position = GameObject.Find ("GridSub_" + sTeahGrid [6].iID.ToString ()).transform.position;
		// Each marker is copied to its route tile and then lifted to y 1.5; the steps used are 6,
		// 14, 20 and 35, which are grid 170, 190, 268 and 237.
		Planetong.transform.position = new Vector3 (Planetong.transform.position.x, 1.5f, Planetong.transform.position.z);
		Planetong1.transform.position = GameObject.Find ("GridSub_" + sTeahGrid [14].iID.ToString ()).transform.position;
		Planetong1.transform.position = new Vector3 (Planetong1.transform.position.x, 1.5f, Planetong1.transform.position.z);
		Planeyin.transform.position = GameObject.Find ("GridSub_" + sTeahGrid [20].iID.ToString ()).transform.position;
		Planeyin.transform.position = new Vector3 (Planeyin.transform.position.x, 1.5f, Planeyin.transform.position.z);
		Planejin.transform.position = GameObject.Find ("GridSub_" + sTeahGrid [35].iID.ToString ()).transform.position;
		Planejin.transform.position = new Vector3 (Planejin.transform.position.x, 1.5f, Planejin.transform.position.z);

	}
	/// <summary>
	/// Forwards to OnClick_2 through SendMessage, which calls that method on every component of
	/// donotdes that defines it.
	/// </summary>
	public void AD_2()
	{
		donotdes.SendMessage ("OnClick_2");
	}
		
	/// <summary>
	/// Shows the AdsBack panel at the centre and starts the effect on its rotaFla child.
	/// </summary>
	public void test()
	{
		AdsBack.GetComponent <RectTransform> ().anchoredPosition = new Vector3 (0, 0, 0);
		AdsBack.transform.Find ("rotaFla").SendMessage("StartEffect");
	}
	/// <summary>
	/// Runs every frame but works only after m_bUpdateToolNum is raised, clearing the flag first.
	/// It writes the count of each listed tool whose iKind is 4 into the num label of the
	/// conversion tool, so with several such tools the last one listed wins.
	/// </summary>
	private void updateToolNum()
	{
		if (m_bUpdateToolNum) {
			m_bUpdateToolNum = false;
			for (int i = 0; i < MainData.m_iToolIDList.Count; i++)
			{
				int iMainID = MainData.m_iToolIDList [i];
				if (MainData.m_sToolDate [iMainID].iKind == 4) {
					gbtool_zhuanhuan.transform.Find("num").gameObject.GetComponent <Text> ().text = MainData.m_sToolDate [iMainID].inum.ToString ();

				} 
			}
		}
	}

	/// <summary>
	/// Z part of the 2D cross product (p2 - p1) x (p - p1): positive when p is left of the directed
	/// edge p1-&gt;p2, negative when right, zero on the line.
	/// </summary>
	private float GetCross(Vector2 p1, Vector2 p2, Vector2 p) {  
		return  (p2.x - p1.x) * (p.y - p1.y) - (p.x - p1.x) * (p2.y - p1.y);  
	}  

	//判断点是否在矩形内部  
	private bool IsPointInMatrix(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, Vector2 p) {   
		// p counts as inside when it lies on the same side, or on the line, of both pairs of
		// opposite edges; this holds for a convex quad whose corners are given in order. With
		// square (0,0),(0,2),(2,2),(2,0) and p (1,1), all four crosses are -2 and both products
		// are 4, so p is inside; a point on an edge gives 0 and also counts.
		return GetCross(p1, p2, p) * GetCross(p3, p4, p) >= 0 && GetCross(p2, p3, p) * GetCross(p4, p1, p) >= 0;  
	}
	// refreshall path at first;
	void reBuildPathAll() {
		// Starts a full path rebuild: resets the step counter and adds the start tile to the green
		// list so it is rebuilt with the rest; reBuildPath then also sets iRotateStep to 2.
		TouchManager.iCountOldListGreen = 0;//设置当前已经走了几格子
		TouchManager.mListGreen.Add (TouchManager.iINitGrid);
		reBuildPath (TouchManager.mListGreen);
		iRotateStep = 2;
	}
	/// <summary>
	/// For each Cube child of the tile at iMainPos, looks at the in-bounds neighbours and turns a
	/// neighbour -90 degrees about z when one of its Cube children lies within 1.5 units. Callers
	/// run it twice. With iHeight 25, index 270 is column 10, row 20 and its neighbours are 271,
	/// 269, 245 and 295.
	/// </summary>
	void checkCanGoInit(int iMainPos) {
		int index = iMainPos;
		foreach (Transform child in gbGrid[index].transform) {
			if (child.name == "Cube") {
				int iPosW = index / iHeight;
				int iPosH = index - iPosW * iHeight;
				int[] mvCanGoPos = new int[4];
				for (int x = 0; x < 4; x++) {
					mvCanGoPos [x] = 1;
				}
				// A 0 marks an in-bounds direction: 0 is row+1, 1 is row-1, 2 is column-1 and 3 is
				// column+1; a tile on the board edge keeps a 1 for the side that falls off.
				if (iPosH + 1 < iHeight) {
					mvCanGoPos [0] = 0;
				}
				if (iPosH - 1 >= 0) {
					mvCanGoPos [1] = 0;
				} 
				if (iPosW - 1 >= 0) {
					mvCanGoPos [2] = 0;
				}
				if (iPosW + 1 < iWidth) {
					mvCanGoPos [3] = 0;
				}
				int [] canGoPosActive = new int[4];
				int iCanGoPosActiveNum = 0;
				for (int x =0; x < 4; x++ ) {
					if (mvCanGoPos [x] == 0) {
						canGoPosActive [iCanGoPosActiveNum] = x;
						iCanGoPosActiveNum++;
					}
				}
				if (iCanGoPosActiveNum > 0) {
					for (int i = 0; i < iCanGoPosActiveNum; i++) {
						int iRandomType = canGoPosActive [i];
						int indexTemp = -1;
						switch (iRandomType) {
						case 0:
							indexTemp = iPosW * iHeight + iPosH + 1; 
							break;
						case 1:
							indexTemp = iPosW * iHeight + iPosH - 1; 
							break;
						case 2:
							indexTemp = (iPosW - 1) * iHeight + iPosH; 
							break;
						case 3:
							indexTemp = (iPosW + 1) * iHeight + iPosH; 
							break;
						}
						if (indexTemp != -1) {
							GameObject groupTemp = gbGrid [indexTemp];
							foreach (Transform childTemp in groupTemp.transform) {
								if (childTemp.name == "Cube") {
									// The turn happens inside the child loop, so one neighbour can
									// be turned more than once per call when several of its Cube
									// children are close.
									if (Vector3.Distance (child.position, childTemp.position) < 1.5f) {
										groupTemp.transform.Rotate(new Vector3(0, 0, -90));
									}
								}
							}
						}
					}
				}
			}
		}
	}

	// rebuild path;
	void reBuildPath(System.Collections.Generic.List<int> mList, bool onlyMap=false) {
		// Duplicates are dropped through a HashSet so a tile listed twice is not destroyed and
		// rebuilt twice; mList is rebound to a new list, so the caller's list is not changed.
		mList = new System.Collections.Generic.List<int> (new System.Collections.Generic.HashSet<int>(mList));
		for (int i = 0; i < mList.Count; i++) {
			int index =  mList [i];
			GameObject gb_temp = gbGrid [index];
			Vector3 vPos = gb_temp.transform.position;
			Vector3 vPlanePos = gbGrid_plane [index].transform.position;
			// The new kind is the opposite of the old tag: a GridKind_0 tile becomes a GridKind_1
			// tile and the other way round.
			int iKind = 0;
			if (gb_temp.CompareTag ("GridKind_0")) {
				iKind = 1;
			} else {
				iKind = 0;
			}

			// for rebuild grid_game_object;
			for (int j = gb_temp.transform.childCount - 1; j >= 0; j--) {
				DestroyImmediate (gb_temp.transform.GetChild (j).gameObject);
			}
			DestroyImmediate (gb_temp);

			// rebuild info
			GameObject gb_grid_new = null;
			GameObject gb_plane_new = null;
			// In a full rebuild (m_bRebuildPathSig false), a GridKind_1 tile that fails
			// checkEdgeSub stays GridKind_1; that means a tile on the border or next to an
			// inactive tile. During a single-tile rebuild the tile switches like any other.
			if (iKind == 1 || (!checkEdgeSub (index) && !m_bRebuildPathSig)) {// for all path
				if (!checkEdgeSub (index)) {
					print ("6666666666666");
				}
				gb_grid_new = GameObject.Instantiate(gbGridSub1);
				gb_grid_new.name = "GridSub_"+index.ToString();
				gbGrid [index] = gb_grid_new;
				vPos.y = 1;
				gb_grid_new.tag = "GridKind_1";
				gb_grid_new.transform.position = vPos;
				if (Random.Range (0, 2) == 0) {
					gb_grid_new.transform.Rotate (new Vector3 (0, 0, 90));
				}
			} else if (iKind == 0) {
				gb_grid_new = GameObject.Instantiate(gbGridSub0);
				gb_grid_new.name = "GridSub_"+index.ToString();
				vPos.y = 1.69f;
				gb_grid_new.tag = "GridKind_0";
				gb_grid_new.transform.position = vPos;
				gbGrid [index] = gb_grid_new;
				if (Random.Range (0, 2) == 0) {
					gb_grid_new.transform.Rotate (new Vector3 (0, 0, 90));
				}
			}
			gb_grid_new.transform.parent = gbGridGroup.transform;
			gb_plane_new = GameObject.Instantiate(gbPlaneback);
			gbGrid_plane [index] = gb_plane_new;
			SetLayer(gb_plane_new,LayerMask.NameToLayer("clonePlaneBack"));//layer
			gb_plane_new.name = "clonePlaneBack_"+index.ToString();
			gb_plane_new.transform.position = vPlanePos;
			gb_plane_new.transform.parent = gb_grid_new.transform;
			gb_plane_new.GetComponent <Renderer>().material.color = TouchManager.backColor;
			// New tiles start turned 90 degrees about x; the flip in Update turns them by -90 and
			// snaps the angle, so this offset and the animation must change together.
			gb_grid_new.transform.Rotate (new Vector3(90,0,0));
			m_bPicked [index] = false;
		}
		// onlyMap is true only for the single-tile rebuild from Update, which leaves the start
		// tile, markers and iRotateStep alone.
		if (!onlyMap) {
			// The tile chosen in TouchManager.m_iSelSub becomes the new start tile and is
			// highlighted.
			int index = TouchManager.m_iSelSub;
			TouchManager.iINitGrid = index;
			GameObject.Find ("clonePlaneBack_" + index.ToString ()).GetComponent <Renderer> ().material.color = TouchManager.backColorSel;
			m_bGridSub = true;
			GameObject groupTemp = gbGrid [index];
			// Outside the tutorial the markers are redistributed by distance from the new start
			// tile, with the same banding as adjustBoxPos.
			if (MainData.isTech == 1) {
				int[] pb5 = new int[10000];
				int[] pb3 = new int[10000];
				int[] pb1 = new int[10000];
				int pb5c = 0;
				int pb3c = 0;
				int pb1c = 0;
				float minDis = 10000f;
				float maxDis = -1;
				var vNowGrid = gbGrid [index].transform.position;
				for (int i = 0; i < iAddPosMain; i++) {
					int igrid = m_SzPosMain [i];
					Vector3 vTemp = m_SzPosGrid [i];
					if (m_SzPosGrid [i].y == -100) {
						continue;
					}
					float fDis = Vector3.Distance (m_SzPosGrid [i], vNowGrid);
					if (fDis > maxDis) {
						maxDis = fDis;
					}
					if (fDis < minDis) {
						minDis = fDis;
					}
				}
				// The bands start 5 units beyond the nearest open tile and split the rest into
				// three equal parts. Example: nearest 0 (the start tile itself) and farthest 35
				// give minDis 5 and interval 10. pb5 then takes distances in (5,15), pb3 (15,25)
				// and pb1 (25,35). The comparisons are strict, so a tile at exactly 15 or at the
				// maximum 35 falls in no band.
				float divDis = 5;
				minDis += divDis;
				float fInterval = (maxDis - minDis) / 3;
				for (int i = 0; i < iAddPosMain; i++) {
					int igrid = m_SzPosMain [i];
					if (m_SzPosGrid [i].y == -100) {
						continue;
					}
					float fDis = Vector3.Distance (m_SzPosGrid [i], vNowGrid);
					if (fDis > minDis && fDis < minDis+fInterval) {
						pb5 [pb5c] = igrid;
						pb5c++;
					}
					if (fDis > minDis+fInterval && fDis < minDis+fInterval*2) {
						pb3 [pb3c] = igrid;
						pb3c++;
					}
					if (fDis > minDis+fInterval*2 && fDis < minDis+fInterval*3) {
						pb1 [pb1c] = igrid;
						pb1c++;
					}

				}
				// A random tile from each band gets its marker: far band Planejin, middle
				// Planeyin, near Planetong. With an empty band Random.Range(0, 0) returns 0 and
				// slot 0 still holds 0, so grid 0 is used.
				Planejin.transform.position = gbGrid [pb1 [Random.Range (0, pb1c)]].transform.position;
				Planejin.transform.position = new Vector3 (Planejin.transform.position.x, 1.5f, Planejin.transform.position.z);
				Planeyin.transform.position = gbGrid [pb3 [Random.Range (0, pb3c)]].transform.position;
				Planeyin.transform.position = new Vector3 (Planeyin.transform.position.x, 1.5f, Planeyin.transform.position.z);
				Planetong.transform.position = gbGrid [pb5 [Random.Range (0, pb5c)]].transform.position;
				Planetong.transform.position = new Vector3 (Planetong.transform.position.x, 1.5f, Planetong.transform.position.z); // locate;

				Vector3 vTemp_1 = Vector3.zero;
				Vector3 vPlanTemp = Planetong.transform.position;
				float fDisTemp = 0;
				int interCount = 0;
				// Draws up to 51 random near-band tiles until one is at least 4 units from
				// Planetong; if none is, the last draw is used anyway; the two loops below do the
				// same for Planeyin1 and Planejin1.
				while (fDisTemp < 4) {
					vTemp_1 = gbGrid [pb5 [Random.Range (0, pb5c)]].transform.position;
					vTemp_1.y = 1.5f;
					fDisTemp = Vector3.Distance (vPlanTemp, vTemp_1);
					interCount++;
					if (interCount > 50) {
						break;
					}
				}
				Planetong1.transform.position = vTemp_1;

				interCount = 0;
				vPlanTemp = Planeyin.transform.position;
				fDisTemp = 0;
				while (fDisTemp < 4) {
					vTemp_1 = gbGrid [pb3 [Random.Range (0, pb3c)]].transform.position;
					vTemp_1.y = 1.5f;
					fDisTemp = Vector3.Distance (vPlanTemp, vTemp_1);
					interCount++;
					if (interCount > 50) {
						break;
					}
				}
				Planeyin1.transform.position = vTemp_1;

				vPlanTemp = Planejin.transform.position;
				fDisTemp = 0;
				interCount = 0;
				while (fDisTemp < 4) {
					vTemp_1 = gbGrid [pb1 [Random.Range (0, pb1c)]].transform.position;
					vTemp_1.y = 1.5f;
					fDisTemp = Vector3.Distance (vPlanTemp, vTemp_1);
					interCount++;
					if (interCount > 50) {
						break;
					}
				}
				Planejin1.transform.position = vTemp_1;
				// Only these four marker renderers are switched on here.
				Planejin.GetComponent <Renderer> ().enabled = true;
				Planeyin.GetComponent <Renderer> ().enabled = true;
				Planetong.GetComponent <Renderer> ().enabled = true;
				Planetong1.GetComponent <Renderer> ().enabled = true;
			}
			// wudiTime hovers at y 2.5 over the start tile.
			Vector3 vNow = groupTemp.transform.position;
			vNow.y = 2.5f;
			GameObject.Find ("wudiTime").transform.position = vNow;
			int j = 0;
			foreach (Transform child in groupTemp.transform) {
				if (child.name == "Dir_show") {
					child.GetComponent <Renderer> ().enabled = true;
					child.gameObject.AddComponent<flashEffect> ();
					TouchManager.Dir_show [j] = child.gameObject;
					TouchManager.Dir_show [j].AddComponent<flashEffect> ();
					j++;
				}
			}
			groupTemp.transform.localScale = new Vector3 (1, 1, 1); // first open new solider
			int c = 0;
			foreach (Transform child in groupTemp.transform) {
				if (child.name == "Cube") {
					Vector3 vStardPos;
					if (c == 0) {
						vStardPos = child.position;
					} else {
						vStardPos = child.transform.position;
					}
					c++;
				}
			}
			// Starts the flip animation in Update for every tile in TouchManager.mListGreen.
			iRotateStep = 2;
		}
	}
	/// <summary>
	/// Sets the layer on obj and, recursively, on each descendant; a null obj ends that branch.
	/// </summary>
	void SetLayer(GameObject obj, int layer)  
	{  
		if (obj == null) {
			return;
		}
		obj.layer = layer;  
		Transform t = obj.transform;  
		for (int i = 0; i < t.childCount; i++)  
			SetLayer(t.GetChild(i).gameObject, layer);  
	}
	/// <summary>
	/// Tutorial step number shared with the guide objects. Start sets it to 27, and Update advances
	/// it at fixed points: 28 to 29, 31 to 32 to 33, 35 to 36, 38 to 39, 40 to 41, 41 to 42.
	/// </summary>
	public static int iGuide = -1;

	// bottom section is for guide;
	public void show_next_move() {
		// Nothing to point at until techgridInit has filled the route.
		if (sTeahGrid [0] == null) {
			return;
		}
		// An iNowAtGrid_Real of 0 is read as no position yet, and the start tile stands in.
		int id = TouchManager.iNowAtGrid_Real;
		if (id == 0) {
			id = TouchManager.iINitGrid;
		}
		// level is the current tile's step on the route. At step 35 or later there is no next step
		// and the method returns. A tile off the route leaves level -1 and iNext -1, so no search
		// runs.
		int level = -1;
		for (int i = 0; i < 36; i++) {
			if (sTeahGrid[i].iID == id) {
				level = i;
				break;
			}
		}
		if (level >= 35) {
			return;
		}
		int iNext = -1;
		if (level != -1) {
			iNext = sTeahGrid [level + 1].iID;
		}

		int iNextSign = - 1;
		int iNextOld = id;
		// For each Cube child of the current tile, up to four tries are made on the next tile. In
		// each try, the first Cube child of the next tile that is not within 1.5 units turns the
		// tile -90 about z and ends the try. A close one is accepted when the next tile has all
		// four neighbours in bounds, and the tile's rotation is then put back to what it was.
		foreach (Transform child in gbGrid[id].transform) {
			if (child.name == "Cube") {
				int index = iNext;
				if (index != -1) {
					GameObject groupTemp = gbGrid [index];
					Quaternion qRotate = groupTemp.transform.rotation;
					bool bRet = false;
					for (int q = 0; q < 4; q++) {
						foreach (Transform childTemp in groupTemp.transform) {
							if (childTemp.name == "Cube") {
								if (Vector3.Distance (child.position, childTemp.position) < 1.5f) {
									int iPosW = iNext/iHeight;
									int iPosH = iNext - iPosW*iHeight;
									int[] mvCanGoPos = new int[4];
									for (int x = 0; x < 4; x++) {
										mvCanGoPos [x] = 1;
									}
									if (iPosH + 1 < iHeight) {
										mvCanGoPos [0] = 0;
									}
									if (iPosH - 1 >= 0) {
										mvCanGoPos [1] = 0;
									} 
									if (iPosW - 1 >= 0) {
										mvCanGoPos [2] = 0;
									}
									if (iPosW + 1 < iWidth) {
										mvCanGoPos [3] = 0;
									}
									int [] canGoPosActive = new int[4];
									int iCanGoPosActiveNum = 0;
									for (int x =0; x < 4; x++ ) {
										if (mvCanGoPos [x] == 0) {
											canGoPosActive [iCanGoPosActiveNum] = x;
											iCanGoPosActiveNum++;
										}
									}
									// More than 3 in-bounds directions means the tile is not on
									// the board edge; on a 25x25 board 245 (column 9, row 20)
									// passes, while any tile in column 0 or row 24 does not.
									if (iCanGoPosActiveNum > 3) {
										bRet = true;
										iNextSign = iNext;
										groupTemp.transform.rotation = qRotate;
									}
									// iNextOld follows iNextSign, so after a close match that
									// failed the edge test it becomes -1 and the fallback below
									// has nothing to use.
									iNextOld = iNextSign;
								} else {
									groupTemp.transform.Rotate(new Vector3(0, 0, -90));
									break;
								}
							} 
							if (bRet) {
								break;
							}
						}

						if (bRet) {
							break;
						}

					}
				}
			}
		}
		// iNextOld starts as the current tile, so when no Cube ever came within 1.5 units the hand
		// points at the current tile instead.
		if (iNextSign == -1) {
			if (iNextOld != -1) {
				iNextSign = iNextOld;
			}
		}
		if (iNextSign != -1) {
			Vector3 vPos = gbGrid [iNextSign].transform.position;
			RectTransform rc_temp = TouchManager.Canvas.GetComponent<RectTransform> ();
			// UI的宽高分辨率
			Vector2 mySize = rc_temp.sizeDelta;
			// 物体在UI上的坐标位置 (UI左下点为坐标原地)
			Vector2 pxss_Pos2 = Camera.main.WorldToScreenPoint(vPos);
			// 局部坐标点 (UI中心为坐标原点)
			Vector2 pxos_LocPos;
			// Screen pixels are moved to a centre origin and scaled to canvas units. Example: a
			// 1080x1920 screen, canvas size 720x1280 and a tile at screen (540, 1440) give local
			// (0, 480) and canvas (0, 320). The hand is then placed at (-50, 270).
			pxos_LocPos.x = pxss_Pos2.x-Screen.width / 2;
			pxos_LocPos.y = pxss_Pos2.y-Screen.height / 2;
			// 换算后坐标点
			Vector2 rate_Pos;
			rate_Pos.x = pxos_LocPos.x /Screen.width * mySize.x;
			rate_Pos.y = pxos_LocPos.y/ Screen.height * mySize.y;
			if (hand_pt_guide) {
				hand_pt_guide.transform.localPosition = new Vector3 (rate_Pos.x-50, rate_Pos.y-50, 0); 
			}
		}
	}

	/// <summary>
	/// True only for an interior tile whose four neighbours all exist and are active in the
	/// hierarchy. A board-edge tile counts fewer than 4 neighbours. A tile beside a blocked,
	/// deactivated tile returns false as soon as that neighbour is seen.
	/// </summary>
	bool checkEdgeSub(int x) {
		int iPosW = x / iHeight;
		int iPosH = x - iPosW * iHeight;
		int[] mvCanGoPos = new int[4];
		int iCanGoPosActiveNum = 0;
		if (iPosH + 1 < iHeight) {
			int indexTemp = iPosW * iHeight + iPosH+1;
			if (!gbGrid [indexTemp].activeInHierarchy) {
				return false;
			}
			iCanGoPosActiveNum++;
		} 
		if (iPosH - 1 >= 0) {
			int indexTemp = iPosW * iHeight + iPosH-1;
			if (!gbGrid [indexTemp].activeInHierarchy) {
				return false;
			}
			iCanGoPosActiveNum++;
		}
		if (iPosW - 1 >= 0) {
			int indexTemp = (iPosW-1) * iHeight + iPosH;
			if (!gbGrid [indexTemp].activeInHierarchy) {
				return false;
			}
			iCanGoPosActiveNum++;
		}
		if (iPosW + 1 < iWidth) {
			int indexTemp = (iPosW+1) * iHeight + iPosH;
			if (!gbGrid [indexTemp].activeInHierarchy) {
				return false;
			}
			iCanGoPosActiveNum++;
		}
		if (iCanGoPosActiveNum < 4) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Replaces each active tile that fails checkEdgeSub with a GridKind_1 tile at y 1, turned 90
	/// degrees about z or not at random; tiles on the board edge and next to blocked cells all end
	/// up as that prefab.
	/// </summary>
	void checkEdge() {
		for (int i = 0; i < iAddSubCount; i++) {
			// Interior tiles keep what reBuildMap made, and inactive tiles are blocked cells left
			// as they are.
			if (checkEdgeSub (i)) {
				continue;
			}
			if (!gbGrid [i].activeInHierarchy) {
				continue;
			}
			int index = i;
			GameObject gb_temp = gbGrid [index];
			Vector3 vPos = gb_temp.transform.position;
			Vector3 vPlanePos = gbGrid_plane [index].transform.position;

			// for rebuild grid_game_object;
			for (int j = gb_temp.transform.childCount - 1; j >= 0; j--) {
				DestroyImmediate (gb_temp.transform.GetChild (j).gameObject);
			}
			DestroyImmediate (gb_temp);

			// rebuild info
			GameObject gb_grid_new = null;
			GameObject gb_plane_new = null;
			gb_grid_new = GameObject.Instantiate(gbGridSub1);
			gb_grid_new.name = "GridSub_"+index.ToString();
			gbGrid [index] = gb_grid_new;
			vPos.y = 1;
			gb_grid_new.tag = "GridKind_1";
			gb_grid_new.transform.position = vPos;
			if (Random.Range (0, 2) == 0) {
				gb_grid_new.transform.Rotate (new Vector3 (0, 0, 90));
			}
			gb_grid_new.transform.parent = gbGridGroup.transform;
			gb_plane_new = GameObject.Instantiate(gbPlaneback);
			gbGrid_plane [index] = gb_plane_new;
			SetLayer(gb_plane_new,LayerMask.NameToLayer("clonePlaneBack"));//layer
			gb_plane_new.name = "clonePlaneBack_"+index.ToString();
			gb_plane_new.transform.position = vPlanePos;
			gb_plane_new.transform.parent = gb_grid_new.transform;
			gb_plane_new.GetComponent <Renderer>().material.color = TouchManager.backColor;
			m_bPicked [index] = false;

		}
	}
	/// <summary>
	/// Creates the whole board from scratch, column by column: one random-kind tile and one back
	/// plane per cell. Tiles whose centre falls inside a child of gbArea are deactivated; the rest
	/// are recorded in m_SzPosMain and m_SzPosGrid. checkEdge then reshapes the edges. Outside the
	/// tutorial it picks a random start tile, gathers the player and cube men there and scatters
	/// MainData.Boom_num ranger NPCs on distinct open tiles. gbArea must already be found, as
	/// Update ensures.
	/// </summary>
	void reBuildMap (bool onlyMap = false) {
		// The CubeMan template is parked far to the side of the board.
		gbCubeMan.transform.position =new  Vector3(-180,2,0);
		iAddSubCount = 0;
		iCivilianAdd = 0;
		iAddPosMain = 0;
		bool bNoNeedBuild = false;
		for (int i = 0; i < iWidth; i++) {
			for (int j = 0; j < iHeight; j++) {
				GameObject gb_grid_new = null;
				GameObject gb_plane_new = null;
				// Each cell gets a 50/50 choice of template, and each tile a further 50/50 quarter
				// turn about z.
				int iRandom = Random.Range (0, 2);
				if (iRandom == 0) {
					gb_grid_new = GameObject.Instantiate (gbGridSub0);
					gb_grid_new.name = "GridSub_" + iAddSubCount.ToString ();
					// x and z grow with column i and row j, so cell (0,0) of a 25x25 board sits at
					// (-30.96, y, -30.96); the index iAddSubCount equals i*iHeight+j because rows
					// run in the inner loop.
					gb_grid_new.transform.position = new Vector3 (
						i * fSub - iWidth / 2 * fSub, 1.69f, j * fSub - iHeight / 2 * fSub);
					gbGrid [iAddSubCount] = gb_grid_new;
					gb_grid_new.tag = "GridKind_0";
					if (Random.Range (0, 2) == 0) {
						gb_grid_new.transform.Rotate (new Vector3 (0, 0, 90));
					}
				}
				if (iRandom == 1) {
					gb_grid_new = GameObject.Instantiate (gbGridSub1);
					gb_grid_new.name = "GridSub_" + iAddSubCount.ToString ();
					gb_grid_new.tag = "GridKind_1";
					gbGrid [iAddSubCount] = gb_grid_new;
					gb_grid_new.transform.position = new Vector3 (
						i * fSub - iWidth / 2 * fSub, 1, j * fSub - iHeight / 2 * fSub);
					if (Random.Range (0, 2) == 0) {
						gb_grid_new.transform.Rotate (new Vector3 (0, 0, 90));
					}
				}

				// Back-plane height: 1.2 for an open tile, dropped to -100 along with the tile
				// when the cell is blocked.
				float yDis = 1.2f;
				foreach (Transform childTemp in gbArea.transform) {
					Vector3 v3 = gb_grid_new.transform.position;
					Vector2 v2_1;
					v2_1.x = v3.x;
					v2_1.y = v3.z;
					Vector2 v2_2;
					v2_2.x = childTemp.position.x;
					v2_2.y = childTemp.position.z;
					var dang = childTemp.GetComponent<Renderer> ().bounds.size;
					var x = dang.x;
					var z = dang.z; // this code is to get bounding size;
					Vector2 v2_xSub, v2_xAdd, v2_disAdd, v2_disSub;
					// For grid_map_7 and grid_map_10 the blocking rectangle runs back from the
					// child's position by its full bounds size in x and z. For other maps it is
					// centred on the child and spans half the size each way. A child named house1
					// also moves planeEnemy above it at y 5.
					if (sGlb_map_name == "grid_map_7" || sGlb_map_name == "grid_map_10") {
						v2_xSub = new Vector2 (v2_2.x - x * 1f, v2_2.y - z * 1f);
						if (childTemp.name == "house1") {
							GameObject.Find ("planeEnemy").transform.position = new Vector3 (v2_2.x, 5, v2_2.y);
						}
						v2_xAdd = new Vector2 (v2_2.x - x * 1f, v2_2.y);
						v2_disAdd = new Vector2 (v2_2.x, v2_2.y);
						v2_disSub = new Vector2 (v2_2.x, v2_2.y - z * 1f);
					} else {
						v2_xSub = new Vector2 (v2_2.x - x / 2, v2_2.y - z / 2);
						if (childTemp.name == "house1") {
							GameObject.Find ("planeEnemy").transform.position = new Vector3 (v2_2.x, 5, v2_2.y);
						}
						v2_xAdd = new Vector2 (v2_2.x - x / 2, v2_2.y + z / 2);
						v2_disAdd = new Vector2 (v2_2.x + x / 2, v2_2.y + z / 2);
						v2_disSub = new Vector2 (v2_2.x + x / 2, v2_2.y - z / 2);
					}

					// Inside any rectangle: the tile drops to y -100, is deactivated, and the
					// search over children stops.
					if (IsPointInMatrix (v2_xSub, v2_xAdd, v2_disAdd, v2_disSub, v2_1)) {
						v3.y = -100;
						yDis = -100;
						gb_grid_new.transform.position = v3;
						gb_grid_new.SetActive (false);
						bNoNeedBuild = false;
						break;
					} else {
						// bNoNeedBuild ends true only if no child contained the cell, since
						// containment breaks out with false. It is declared outside the loops, so
						// with no gbArea children it keeps its last value, false at first. A child
						// whose name contains edge is deactivated whenever a cell lies outside it.
						bNoNeedBuild = true;
						if (childTemp.name.IndexOf ("edge") != -1) {
							childTemp.gameObject.SetActive (false);
						}
					}
				}
				gb_grid_new.transform.parent = gbGridGroup.transform;
				gb_plane_new = GameObject.Instantiate (gbPlaneback);
				gbGrid_plane [iAddSubCount] = gb_plane_new;
				gb_plane_new.name = "clonePlaneBack_" + iAddSubCount.ToString ();
				SetLayer (gb_plane_new, LayerMask.NameToLayer ("clonePlaneBack"));//layer
				gb_plane_new.transform.position = new Vector3 (
					i * fSub - iWidth / 2 * fSub, yDis, j * fSub - iHeight / 2 * fSub);
				gb_plane_new.transform.parent = gb_grid_new.transform;
				gb_plane_new.GetComponent <Renderer> ().material.color = TouchManager.backColor;
				m_bPicked [iAddSubCount] = false;
				iAddSubCount++;

				// Open cells are recorded with their grid index; iAddSubCount was already
				// incremented, hence the -1.
				if (bNoNeedBuild) {
					m_SzPosGrid[iAddPosMain] = gb_grid_new.transform.position;

					m_SzPosMain [iAddPosMain] = iAddSubCount-1;
					iAddPosMain++;
				}
			}
		}
		// check edge;
		checkEdge();
		// Outside the tutorial the start tile is a random open cell; in the tutorial techgridInit
		// picks it later. With iAddPosMain at 0, Random.Range(0, 0) returns 0 and slot 0 is read
		// anyway.
		if (MainData.isTech == 1) { 
			int index = m_SzPosMain [Random.Range(0,iAddPosMain)];
			TouchManager.iINitGrid = index;
			GameObject.Find ("MainActor").transform.position = GameObject.Find ("GridSub_"+index.ToString()).transform.position;
			GameObject.Find ("clonePlaneBack_" + index.ToString ()).GetComponent <Renderer> ().material.color = TouchManager.backColorSel;
			GameObject groupTemp = GameObject.Find ("GridSub_"+index.ToString());
			for (int i = 0; i < MainData.iCubeManMaxTemp; i++) {
				
				GameObject.Find ("CubeMan_"+i.ToString()).transform.position = groupTemp.transform.position+new Vector3(Random.Range(-1f,1f),0,Random.Range(-1f,1f));
			}
			m_bGridSub = true;
			if (!onlyMap) {
				// Each pick is a slot in m_SzPosMain. A slot already taken is rejected and the
				// same NPC number is drawn again through i--. The loop only ends once Boom_num
				// distinct open cells are found, which needs Boom_num not above iAddPosMain.
				List <int> mBoomPos = new List<int> ();
				for (int i = 0; i < MainData.Boom_num; i++) {

					int iRandom = Random.Range (0, iAddPosMain);
					bool bTaken = false;
					for (int k = 0; k < mBoomPos.Count; k++) {
						if (mBoomPos [k] == iRandom) {
							bTaken = true;
							break;
						}
					}
					if (!bTaken) {
						mBoomPos.Add (iRandom);
						GameObject RangerNPC = GameObject.Instantiate (gbRangerNPC);
						RangerNPC.name = "rangerNPC_" + i.ToString ();
						RangerNPC.transform.position = gbGridGroup.transform.Find ("GridSub_" + m_SzPosMain [iRandom].ToString ()).transform.position;
					} else {
						i--;
					}
				}
			}
			// The templates are moved away once all clones exist, so they don't sit on the board.
			gbGridSub0.transform.position = new Vector3 (-1000, -1000, 0);
			gbGridSub1.transform.position = new Vector3 (-1000, -1000, 0);
			gbPlaneback.transform.position = new Vector3 (0, -10, 0);
			int j = 0;
			foreach (Transform child in groupTemp.transform) {
				if (child.name == "Dir_show") {
					child.GetComponent <Renderer> ().enabled = true;
					child.gameObject.AddComponent<flashEffect> ();
					TouchManager.Dir_show [j] = child.gameObject;
					TouchManager.Dir_show [j].AddComponent<flashEffect> ();
					j++;
				}
			}
			groupTemp.transform.localScale = new Vector3 (1, 1, 1); // first open new solider
			{
				Vector3 vNnowWudiPos = groupTemp.transform.position;
				vNnowWudiPos.y = 2.5f;
				GameObject.Find ("wudiTime").transform.position = vNnowWudiPos;
				for (int i = 0; i < 2; i++) {
					// Two passes on the start tile, as Update does after a path flip.
					checkCanGoInit (index);
				}
				m_bUpdateToolNum = true;
			}
		}
		// The ranger template is deactivated after cloning; the clones made above keep their own
		// active state.
		gbRangerNPC.SetActive (false);
		// The board is idle and ready for input.
		iRotateStep = 1;
	}
	/// <summary>
	/// Outside the tutorial, re-places all nine markers by distance from the start tile: Planetong,
	/// Planeyin, Planejin and their 1 and 2 copies. It uses the same three bands as reBuildPath.
	/// Each copy then takes up to 31 draws from the same band until one is at least 4 units from
	/// the previous marker of its family; for example, Planetong2 is kept away from Planetong1.
	/// </summary>
	void adjustBoxPos() {
		if (MainData.isTech == 0) {
			return;
		}
		int index;
		// The selected tile is kept while it is active; otherwise a random open tile is used.
		if (gbGrid [TouchManager.m_iSelSub].activeInHierarchy) {
			index = TouchManager.m_iSelSub;
		} else {
			print ("wokaoddd11111111111");
			index = m_SzPosMain [Random.Range (0, iAddPosMain)];
		}
		m_bGridSub = true;
		GameObject groupTemp = gbGridGroup.transform.Find ("GridSub_"+index.ToString()).gameObject;
		Vector3 vMainPos = GameObject.Find ("GridSub_"+index.ToString()).transform.position;
		float minDis = 10000f;
		float maxDis = -1;
		for (int i = 0; i < iAddPosMain; i++) {
			int igrid = m_SzPosMain [i];
			Vector3 vTemp = m_SzPosGrid [i];
			if (m_SzPosGrid [i].y == -100) {
				continue;
			}
			float fDis = Vector3.Distance (m_SzPosGrid [i], vMainPos);
			if (fDis > maxDis) {
				maxDis = fDis;
			}
			if (fDis < minDis) {
				minDis = fDis;
			}
		}
		float divDis = 5;
		minDis += divDis;
		float fInterval = (maxDis - minDis) / 3;
		int [] pb5 = new int[10000];
		int [] pb3 = new int[10000];
		int [] pb1 = new int[10000];
		int pb5c = 0;
		int pb3c = 0;
		int pb1c = 0;
		for (int i = 0; i < iAddPosMain; i++) {
			int igrid = m_SzPosMain [i];
			Vector3 vTemp = m_SzPosGrid[ i];
			if (m_SzPosGrid [i].y == -100) {
				continue;
			}
			float fDis = Vector3.Distance (m_SzPosGrid[ i], vMainPos);
			if (fDis > minDis && fDis < minDis+fInterval) {
				pb5 [pb5c] = igrid;
				pb5c++;
			}
			if (fDis > minDis+fInterval && fDis < minDis+fInterval*2) {
				pb3 [pb3c] = igrid;
				pb3c++;
			}
			if (fDis > minDis+fInterval*2 && fDis < minDis+fInterval*3) {
				pb1 [pb1c] = igrid;
				pb1c++;
			}
		}
		// These three reach their band tiles through GameObject.Find on GridSub_ names, which only
		// finds active tiles; the copies below read gbGrid directly.
		Planetong.transform.position = GameObject.Find ("GridSub_" + pb5 [Random.Range (0,pb5c)].ToString()).transform.position;
		Planetong.transform.position = new Vector3(Planetong.transform.position.x,1.5f,Planetong.transform.position.z);
		Planejin.transform.position = GameObject.Find ("GridSub_" + pb1 [Random.Range (0,pb1c)].ToString()).transform.position;
		Planejin.transform.position = new Vector3(Planejin.transform.position.x,1.5f,Planejin.transform.position.z);
		Planeyin.transform.position = GameObject.Find ("GridSub_" + pb3 [Random.Range (0,pb3c)].ToString()).transform.position;
		Planeyin.transform.position = new Vector3(Planeyin.transform.position.x,1.5f,Planeyin.transform.position.z);

		Vector3 vTemp_1 = Vector3.zero;
		Vector3 vPlanTemp = Planetong.transform.position;
		float fDisTemp = 0;
		int interCount = 0;
		while (fDisTemp < 4) {
			vTemp_1 = gbGrid [pb5 [Random.Range (0,pb5c)]].transform.position;
			vTemp_1.y = 1.5f;
			fDisTemp = Vector3.Distance (vPlanTemp,vTemp_1);
			interCount++;
			if (interCount > 30) {
				break;
			}
		}
		Planetong1.transform.position = vTemp_1;

		interCount = 0;
		vPlanTemp = Planeyin.transform.position;
		fDisTemp = 0;
		while (fDisTemp < 4) {
			vTemp_1 = gbGrid [pb3 [Random.Range (0,pb3c)]].transform.position;
			vTemp_1.y = 1.5f;
			fDisTemp = Vector3.Distance (vPlanTemp,vTemp_1);
			interCount++;
			if (interCount > 30) {
				break;
			}
		}
		Planeyin1.transform.position = vTemp_1;

		vPlanTemp = Planejin.transform.position;
		fDisTemp = 0;
		interCount = 0;
		while (fDisTemp < 4) {
			vTemp_1 = gbGrid [pb1 [Random.Range (0,pb1c)]].transform.position;
			vTemp_1.y = 1.5f;
			fDisTemp = Vector3.Distance (vPlanTemp,vTemp_1);
			interCount++;
			if (interCount > 30) {
				break;
			}
		}
		Planejin1.transform.position = vTemp_1;
		interCount = 0;
		vPlanTemp = Planeyin1.transform.position;
		fDisTemp = 0;
		while (fDisTemp < 4) {
			vTemp_1 = gbGrid [pb3 [Random.Range (0,pb3c)]].transform.position;
			vTemp_1.y = 1.5f;
			fDisTemp = Vector3.Distance (vPlanTemp, vTemp_1);
			interCount++;
			if (interCount > 30) {
				break;
			}
		}
		Planeyin2.transform.position = vTemp_1;

		vPlanTemp = Planejin1.transform.position;
		interCount = 0;
		fDisTemp = 0;
		while (fDisTemp < 4) {
			vTemp_1 = gbGrid [pb1 [Random.Range (0,pb1c)]].transform.position;
			vTemp_1.y = 1.5f;
			fDisTemp = Vector3.Distance (vPlanTemp,vTemp_1);
			interCount++;
			if (interCount > 30) {
				break;
			}
		}
		Planejin2.transform.position = vTemp_1;

		vPlanTemp = Planetong1.transform.position;
		fDisTemp = 0;
		interCount = 0;
		while (fDisTemp < 4) {
			vTemp_1 = gbGrid [pb5 [Random.Range (0,pb5c)]].transform.position;
			vTemp_1.y = 1.5f;
			fDisTemp = Vector3.Distance (vPlanTemp, vTemp_1);
			interCount++;
			if (interCount > 30) {
				break;
			}
		}
		Planetong2.transform.position = vTemp_1;

		// Only these four renderers are switched on; the other markers move without a change in
		// visibility.
		Planejin.GetComponent <Renderer> ().enabled = true;
		Planeyin.GetComponent <Renderer> ().enabled = true;
		Planetong.GetComponent <Renderer> ().enabled = true;
		Planetong1.GetComponent <Renderer> ().enabled = true;
	}
	/// <summary>
	/// Sends pickProduct to every direct child of json.productGroup.
	/// </summary>
	public void PickAllProDuc() {
		foreach (Transform child in json.productGroup.transform) {
			child.SendMessage ("pickProduct");
		}
	}
	/// <summary>
	/// Filters the open-cell lists to cells whose x,z lie inside the quad given by
	/// duquanCenter.verticeskuangOld[0..3], corners in order. It compacts m_SzPosMain and
	/// m_SzPosGrid in place, shrinks iAddPosMain, then re-places the markers inside that area.
	/// Entries past the new count keep their old values and are ignored.
	/// </summary>
	private void reCheckBoxArea() {
		Vector3[] v3Temp = new Vector3[MAX_VALUE];
		int []iIndexTemp = new int[MAX_VALUE];
		int c = 0;
		for (int i = 0; i < iAddPosMain; i++) {
			int igrid = m_SzPosMain [i];
			Vector3 vTemp = m_SzPosGrid[ i];
			Vector2 v2_2;
			v2_2.x = vTemp.x;
			v2_2.y = vTemp.z;
			Vector2 v2_xSub = new Vector2 (duquanCenter.verticeskuangOld[0].x, duquanCenter.verticeskuangOld [0].z);
			Vector2 v2_xAdd = new Vector2 (duquanCenter.verticeskuangOld[1].x, duquanCenter.verticeskuangOld [1].z);
			Vector2 v2_disAdd = new Vector2 (duquanCenter.verticeskuangOld[2].x, duquanCenter.verticeskuangOld [2].z);
			Vector2 v2_disSub = new Vector2 (duquanCenter.verticeskuangOld[3].x, duquanCenter.verticeskuangOld [3].z);
			if (IsPointInMatrix (v2_xSub, v2_xAdd, v2_disAdd, v2_disSub, v2_2)) {
				iIndexTemp [c] =igrid; 
				v3Temp [c] = vTemp;
				c++;
			} 
		}
		for (int i = 0; i < c; i++) {
			m_SzPosMain [i] = iIndexTemp [i];
			m_SzPosGrid [i] = v3Temp [i];
		}
		iAddPosMain = c;
		adjustBoxPos ();
	}

	/// <summary>
	/// When true as a path flip ends, the guide hand is shown; it is cleared at that point either
	/// way.
	/// </summary>
	public static bool teachRoto = false;
	/// <summary>
	/// One-shot timer: starting at 1, it passes 2 after about a second, raises
	/// goods_list.m_bUpdateList and drops to 0. From then on the &gt;0 check keeps it stopped.
	/// </summary>
	float freshgoods =1f;
	/// <summary>
	/// Runs in a fixed order: goods timer, tutorial timers and hand, progress bars, level load,
	/// tool label, single-tile rebuild, full path rebuild, then the two flip animations. Because
	/// the animation checks come after the rebuild checks, a rebuild requested this frame starts
	/// animating in the same frame.
	/// </summary>
	void Update () {
		//update productlist;
		if (freshgoods > 0) {
			freshgoods += Time.deltaTime;
			if (freshgoods > 2) {
				freshgoods = 0;
				goods_list.m_bUpdateList = true;
			}
		}
		// Tutorial-only work; this block closes after the show_next_move timer, so the hand is
		// refreshed every 0.1 seconds only in the tutorial.
		if (MainData.isTech == 0) {
			if (iGuide == 40) {
				iGuide = 41;
				techgridInit ();
			}
			// fzhtechCount only counts while already above 0. After 4 seconds on step 160 or 29 it
			// shows guide panel 15 or 28 at (0, 460), and only while that panel is hidden.
			if (fzhtechCount > 0) {
				if (iGuide == 160 || iGuide == 29) {
					fzhtechCount += Time.deltaTime;
					if (fzhtechCount > 4) {
						fzhtechCount = 0;
						if (iGuide == 160) {
							if (!guideGlb.guidesz [15].activeInHierarchy) {
								guideGlb.guidesz [15].GetComponent <RectTransform> ().anchoredPosition = new Vector3 (0, 460, 0);
								guideGlb.guidesz [15].SetActive (true);
								hand_pt_guide.SetActive (false);
								gbtool_zhuanhuan.SetActive (true); 
							}
						} else {
							if (!guideGlb.guidesz[28].activeInHierarchy)
							{
								guideGlb.guidesz [28].GetComponent <RectTransform> ().anchoredPosition = new Vector3 (0, 460, 0);
								guideGlb.guidesz [28].SetActive (true);
								hand_pt_guide.SetActive (false);
								gbtool_zhuanhuan.SetActive (true); 
							}
						}
					}
				}
			}
		
		fcountShow += Time.deltaTime;
		if (fcountShow > 0.1f) {
			fcountShow = 0;
			show_next_move ();
		}
		}
		// The bars redraw only when a count changes. For example, iCubeManMax 250 with MAX_VALUE
		// 1000 fills this bar to 0.25 and the disabled bar to 0.75. The disabled bar is skipped
		// while TouchManager.Maps sits at x 9460.
		if (iOldcubeNum != MainData.iCubeManMax) {
			float fT = ((float)MainData.iCubeManMax )/((float)MAX_VALUE);
			self_pro_center_wzp.GetComponent <Image> ().fillAmount = fT;
			bag_pro_back.transform.Find ("numwzp_top").GetComponent <Text> ().text = MainData.iWzpSd.ToString ();
			if (TouchManager.Maps.GetComponent <RectTransform> ().anchoredPosition.x != 9460) {
				float fDff =1- ((float)MainData.iCubeManMax )/((float)MAX_VALUE);
				UnEnbl_pro_center.GetComponent <Image> ().fillAmount = fDff;
			}
			iOldcubeNum = MainData.iCubeManMax;
		}
		if (iOldcubeyzp != MainData.iYzpSd) {
			bag_pro_back.transform.Find ("numwzp_top").GetComponent <Text> ().text = MainData.iWzpSd.ToString ();
			float fT = ((float)MainData.iYzpSd )/((float)MAX_VALUE);
			bag_pro_back.transform.Find ("numyzp").GetComponent <Text> ().text = MainData.iYzpSd.ToString ();
			self_pro_center_yzp.GetComponent <Image> ().fillAmount = fT;
			iOldcubeyzp = MainData.iYzpSd;

		}
		// Level load begins: start the fade and begin polling.
		if (bStartBdMap) {
			m_Fade.BackGroundControl (true);
			bWaitLoad = true;
			bStartBdMap = false;
			MonoBehaviour.print ("q-----00000");
		}
		// Polls once a second for AreaNotGo, which comes with the loaded map. When found, it
		// builds the board, sets up the HUD and menu buttons, starts the background music and
		// resets the duquanCenter and bagrongliang counters.
		if (bWaitLoad) {
			fWaitCount += Time.deltaTime;
			if (fWaitCount > 1) {
				fWaitCount = 0;
				MonoBehaviour.print ("q-----1111");
				gbArea = GameObject.Find ("AreaNotGo");
				if (gbArea) {
					bWaitLoad = false;
					MonoBehaviour.print ("q-----2222");
					if (gbArea) {	
						GameObject.Find ("flag_edit").SetActive (false);
						reBuildMap ();
						entercheckpoint.CityInfor.SetActive (true);
						UIChangeFk.bottom_bq_pro.GetComponent <RectTransform> ().anchoredPosition =new Vector3(0,-873,0);
						m_Fade.BackGroundControl (false);
						MainData.sState = "gridinit";
						if (entercheckpoint.gbMenuback_show) {
							entercheckpoint.gbMenuback_show.transform.Find ("re_fight").gameObject.SetActive (true);
							entercheckpoint.gbMenuback_show.transform.Find ("Back_MainMap").gameObject.SetActive (true);
							entercheckpoint.gbMenuback_show.transform.Find ("save_plane").transform.Find ("bt_city_save").gameObject.SetActive (false);
						}
						m_AudioSource1.clip = (AudioClip)Resources.Load ("audio/back_music",typeof(AudioClip));  // get a music source;
						m_AudioSource1.Play ();
						duquanCenter.iSetp = 1;
						duquanCenter.iduCount = 0;
						bagrongliang.istarCount = 0;
						bagrongliang.bShowMsg = false;
						bagrongliang.bShowMsg_0 = false;
						if (iGuide == 14) {
							guide.SendMessage("guide_14_bt");
						}
					}
				}
			}
		}
		updateToolNum ();
		// this is a  rotation animation;
		if (m_bRebuildPathSig) {
			// A single-tile rebuild spends one unit of tool 0; since updateToolNum already ran
			// this frame, the label changes on the next one.
			MainData.m_sToolDate [0].inum--;
			m_bUpdateToolNum = true;
			List<int> mListSig = new List<int> ();
			mListSig.Add (m_iChangeSigGrid);
			// Only m_iChangeSigGrid is rebuilt. The flag must still be true during the call
			// because reBuildPath reads it for the edge rule, so it is cleared afterwards.
			reBuildPath (mListSig, true);
			m_bRebuildPathSig = false;
			// for teach;
			if (MainData.isTech == 0) {
				if (iGuide == 28) {
					fzhtechCount = 0;
					iGuide = 29;
					guideGlb.guidesz [27].SetActive (false);
					hand_pt_guide.SetActive (true);
					gbtool_zhuanhuan.SetActive (false);
				} 
				// The checks run in sequence, so step 31 becomes 32 and then 33 in the same frame.
				if (iGuide == 31) {
					fzhtechCount = 0;
					iGuide = 32;
					guideGlb.guidesz [29].SetActive (false);
					hand_pt_guide.SetActive (true);
					gbtool_zhuanhuan.SetActive (false);
				}
				if (iGuide == 32) {
					fzhtechCount = 0;
					iGuide = 33;
					guideGlb.fcount = 1;
				}
				if (iGuide == 35) {
					fzhtechCount = 0;
					iGuide = 36;
					guideGlb.fcount = 1;
				}
				if (iGuide == 38) {
					fzhtechCount = 0;
					iGuide = 39;
					guideGlb.fcount = 1;
				}
				if (iGuide == 41) {
					fzhtechCount = 0;
					iGuide = 42;
					guideGlb.fcount = 1;
				}
			}
			// The sound is not restarted while a clip is still playing.
			if (!m_AudioSource.isPlaying) {
				m_AudioSource.clip = (AudioClip)Resources.Load ("audio/zhuanhuan_1", typeof(AudioClip));
				m_AudioSource.Play ();
			}
			bSinRotate = true;
		}

		// rotation;
		if (m_bRebuildPath && m_bRebuildPathFinish) {
			// Reaching stage 3 switches the session to normal mode before the rebuild, so
			// reBuildPath places the markers; PlayerPrefs is written separately by guide_30_bt.
			if (isegTech == 3) {
				MainData.isTech = 1;
			}
			// Both flags drop first so the rebuild runs once; m_bRebuildPathFinish stays false
			// until the flip below completes.
			m_bRebuildPath = false;
			m_bRebuildPathFinish = false;
			TouchManager.mHasNoConis.Clear ();
			TouchManager.mHasNoCivilian.Clear ();
			if (!m_AudioSource.isPlaying) {
				m_AudioSource.clip = (AudioClip)Resources.Load ("audio/zhuanhuan_1", typeof(AudioClip));
				m_AudioSource.Play ();
			}
			reBuildPathAll ();
			// changeSeg is reached by message through back_ter, so it runs on whichever components
			// of that object define it.
			if (PlayerPrefs.GetInt ("tech") == 0) {
				back_ter.SendMessage ("changeSeg");
			}

		}
		// Path flip: at 500 degrees per second the 90-degree turn takes about 0.18 seconds; each
		// frame turns every green tile by that frame's step until the running total passes -90.
		if (iRotateStep == 2) {
			float fStep = Time.deltaTime*500;
			fRotateStepWait_path -= Time.deltaTime*500;
			if (fRotateStepWait_path > -90) {
				for (int i =0 ; i < TouchManager.mListGreen.Count; i++) {
					int index = TouchManager.mListGreen [i];
					gbGrid [index].transform.Rotate (new Vector3 (-fStep, 0, 0));
				}
			} else {
				// The last frame may overshoot, so each tile is snapped to x = -90 with its
				// current yaw kept; any tile whose x angle then reads above 300 gets a further +90
				// about x.
				Vector3 vTemp = new Vector3(-90, 0, 0);
				for (int i =0 ; i < TouchManager.mListGreen.Count; i++) {
					int index = TouchManager.mListGreen [i];
					float fCurY = gbGrid [index].transform.rotation.eulerAngles.y;
					vTemp = new Vector3(-90, fCurY, 0);
					gbGrid [index].transform.rotation = Quaternion.Euler(vTemp);
				}

				for (int i =0 ; i < TouchManager.mListGreen.Count; i++) {
					int index = TouchManager.mListGreen [i];
					if (gbGrid [index].transform.rotation.eulerAngles.x > 300) {
						m_FPS = gbGrid [index].name +" "+ gbGrid [index].transform.rotation.eulerAngles.ToString ();
						MonoBehaviour.print ("*****************************************");
						gbGrid [index].transform.Rotate (new Vector3 (90, 0, 0));
					}
				}


				// Finishing step: the path may be rebuilt again and the board goes idle. Moves are
				// re-checked around the player's tile, and the green and move lists and the blast
				// flags are reset.
				m_bRebuildPathFinish = true;
				iRotateStep = 1;
				// this for new move;
				for (int i = 0; i < 2; i++) {
					checkCanGoInit (TouchManager.iNowAtGrid_Real);
				}
				fRotateStepWait_path = 0;
				TouchManager.mListGreen.Clear ();
				TouchManager.mMoveListGreen.Clear ();
				if (MainData.isTech == 0) {
					if (teachRoto) {
						hand_pt_guide.SetActive (true);
					}
					teachRoto = false;
				}
				TouchManager.iMeetAtOld = 0;
				TouchManager.bBooming = false;
				CubeMan.bwait = false;
			}
		}

		// Single-tile flip: same rate and snapping as the path flip, applied only to
		// m_iChangeSigGrid. When it ends, the tile's Dir_show children become visible, the index
		// resets to -1 and guide step 17 is reported.
		if (bSinRotate) {
			float fStep = Time.deltaTime*500;
			fRotateSig_path -= Time.deltaTime*500;
			if (fRotateSig_path > -90) {
				gbGrid [m_iChangeSigGrid].transform.Rotate (new Vector3 (-fStep, 0, 0));
			} else {
				Vector3 vTemp = new Vector3 (-90, 0, 0);
				int index = m_iChangeSigGrid;
				float fCurY = gbGrid [index].transform.rotation.eulerAngles.y;
				vTemp = new Vector3(-90, fCurY, 0);
				gbGrid [index].transform.rotation = Quaternion.Euler(vTemp);
				foreach (Transform child in gbGrid[m_iChangeSigGrid].transform) {
					if (child.name == "Dir_show") {
						child.GetComponent <Renderer> ().enabled = true;
					}
				}
				bSinRotate = false;
				fRotateSig_path = 0 ;
				m_iChangeSigGrid = -1;
				if (iGuide == 17) {
					guide.SendMessage ("guide_17_bt");
				}
			}
		}
	}
}
