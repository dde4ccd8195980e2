/// <summary>
/// Handles the level-map buttons: entering a stage, asking for and confirming a battle, returning
/// to the main map or restarting, closing the stage panel and paying coins to scout a stage. Start
/// looks up the scene objects by name into fields, several of them static and so shared by every
/// instance, and the handlers show or hide panels by moving them between on-screen positions and
/// far-off ones such as x=10000 rather than deactivating them. Returning and restarting run through
/// the shared MainData.sState string, which Update advances; a restart also sets
/// MainData.autoReStartGrid, so Update calls entersave again with the stored stage IDs once the
/// state is back to "mainmap". Most clips play only when the AudioSource is idle, so a click during
/// a playing clip stays silent.
/// </summary>
public class city_button_click : UnityEngine.MonoBehaviour
{
	public static UnityEngine.GameObject city_sel_menu_red;

	public static UnityEngine.GameObject city_sel_menu_blue;

	private UnityEngine.GameObject ctjq_back;

	private UnityEngine.GameObject citan_infor_sd;

	private UnityEngine.GameObject coin_num;

	private UnityEngine.AudioSource m_AudioSource;

	public UnityEngine.Canvas canvas;

	public FadeInOut m_Fade;

	public static UnityEngine.GameObject Ask_enter_fight;

	public static UnityEngine.GameObject num_wzp_ask_wz;

	/// <summary>
	/// Selects the confirm dialog's meaning: back_mainMenu_grid sets 1 (return to main map),
	/// reclickselSave sets 2 (restart); back_mainMenu_grid_ok does its reset only for these two
	/// values.
	/// </summary>
	public static int iBackKind;

	private UnityEngine.GameObject Ask_quite;

	private float fct;

	/// <summary>
	/// GameObject.Find returns only active objects, so every panel looked up here must be active
	/// when Start runs, even if parked off screen. Setting sState to "mainmap" is one of the two
	/// conditions Update's auto-restart check waits for.
	/// </summary>
	private void Start()
	{
		canvas = UnityEngine.GameObject.Find("Canvas").GetComponent<UnityEngine.Canvas>();
		m_AudioSource = base.gameObject.GetComponent<UnityEngine.AudioSource>();
		city_sel_menu_red = UnityEngine.GameObject.Find("city_sel_menu_red");
		city_sel_menu_blue = UnityEngine.GameObject.Find("city_sel_menu_blue");
		ctjq_back = UnityEngine.GameObject.Find("citangroup");
		citan_infor_sd = UnityEngine.GameObject.Find("citan_infor_sd");
		coin_num = UnityEngine.GameObject.Find("coin_num");
		Ask_quite = UnityEngine.GameObject.Find("Ask_quite");
		MainData.sState = "mainmap";
		num_wzp_ask_wz = UnityEngine.GameObject.Find("num_wzp_ask_wz");
		Ask_enter_fight = UnityEngine.GameObject.Find("Ask_enter_fight");
	}

	/// <summary>
	/// Only shows the dialog in restart mode and sets iBackKind; nothing is reset until
	/// back_mainMenu_grid_ok runs.
	/// </summary>
	public void reclickselSave()
	{
		if (!m_AudioSource.isPlaying)
		{
			m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/10861", typeof(UnityEngine.AudioClip));
			m_AudioSource.Play();
		}
		iBackKind = 2;
		Ask_quite.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(0f, -109f, 0f);
		Ask_quite.transform.Find("Ask_text").GetComponent<UnityEngine.UI.Text>().text = "重新开始后 本次挑战收集的物资 招募的士兵将丢失 你确定么？";
	}

	/// <summary>
	/// Skips the dialog but still goes through back_mainMenu_grid_ok, which branches on whatever
	/// iBackKind currently holds: with 1 it takes the return branch while autoReStartGrid is
	/// already true, with 0 it only hides the dialog.
	/// </summary>
	public void reclickselSaveOK()
	{
		city_sel_menu_red.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
		city_sel_menu_blue.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
		UIChangeFk.MaskPause.GetComponent<UnityEngine.Transform>().position = new UnityEngine.Vector3(-2000f, -11.226f, 0f);
		MainData.autoReStartGrid = true;
		back_mainMenu_grid_ok();
	}

	public void zp_show()
	{
		Ask_enter_fight.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
		// Guide tips are indexed one below the step number, so step 23 closes guidesz[22]; the
		// same pattern holds in every handler here.
		if (Main.iGuide == 23)
		{
			guideGlb.guidesz[22].SetActive(false);
			guideGlb.fcount = 1f;
		}
		goods_list.bt_refreshgoods.SendMessage("bingqiClick");
	}

	/// <summary>
	/// Sets up and loads the stage chosen in entercheckpoint: hides the menus, sets the grid colors
	/// from the stage's json entry, fills the progress bars and loads the grid scene.
	/// </summary>
	public void entersave()
	{
		MainData.iAutofight = 0;
		Main.main_map_sel_btm.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
		city_sel_menu_red.transform.position = new UnityEngine.Vector3(10000f, 0f, 0f);
		city_sel_menu_blue.transform.position = new UnityEngine.Vector3(10000f, 0f, 0f);
		city_sel_menu_red.transform.Find("save_plane").GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
		city_sel_menu_blue.transform.Find("save_plane").GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
		city_sel_menu_red.transform.Find("Back_MainMap").gameObject.SetActive(true);
		city_sel_menu_blue.transform.Find("Back_MainMap").gameObject.SetActive(true);
		int iSelMapID = entercheckpoint.iSelMapID;
		int ijsonID = entercheckpoint.ijsonID;
		// Color strings are "R,G,B" in 0–255 and need at least three entries; for example
		// "255,128,0" gives (1, 0.502, 0).
		string[] sRgb = json.jsonTemp.sMapItem[ijsonID].backColor.Split(',');
		TouchManager.backColor = new UnityEngine.Color(float.Parse(sRgb[0]) / 255f, float.Parse(sRgb[1]) / 255f, float.Parse(sRgb[2]) / 255f);
		sRgb = json.jsonTemp.sMapItem[ijsonID].backColorSel.Split(',');
		TouchManager.backColorSel = new UnityEngine.Color(float.Parse(sRgb[0]) / 255f, float.Parse(sRgb[1]) / 255f, float.Parse(sRgb[2]) / 255f);
		sRgb = json.jsonTemp.sMapItem[ijsonID].backColorSelNPC.Split(',');
		TouchManager.backColorSelNPC = new UnityEngine.Color(float.Parse(sRgb[0]) / 255f, float.Parse(sRgb[1]) / 255f, float.Parse(sRgb[2]) / 255f);
		sRgb = json.jsonTemp.sMapItem[ijsonID].bg_color.Split(',');
		Main.back_ter.GetComponent<UnityEngine.MeshRenderer>().material.color = new UnityEngine.Color(float.Parse(sRgb[0]) / 255f, float.Parse(sRgb[1]) / 255f, float.Parse(sRgb[2]) / 255f);
		Main.df_pro_back.transform.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(0f, -131f, 0f);
		// Bars are scaled against Main.MAX_VALUE; with 300 enemies and a MAX_VALUE of 1000 the
		// enemy bar fills to 0.3.
		float fFill = (float)MainData.m_iMaxenmSd / (float)Main.MAX_VALUE;
		Main.df_pro_center.GetComponent<UnityEngine.UI.Image>().fillAmount = fFill;
		MainData.iLevelMax = MainData.m_iMaxenmSd + MainData.iLevelMax_exc;
		// The unavailable bar fills from the other end: with iLevelMax = 300 + 200 = 500 and
		// MAX_VALUE 1000, it covers the remaining 0.5.
		float fillAmount = 1f - (float)MainData.iLevelMax / (float)Main.MAX_VALUE;
		Main.UnEnbl_pro_center.GetComponent<UnityEngine.UI.Image>().fillAmount = fillAmount;
		Main.iOldcubeNum = MainData.iCubeManMax;
		fFill = (float)MainData.iCubeManMax / (float)Main.MAX_VALUE;
		Main.self_pro_center_wzp.GetComponent<UnityEngine.UI.Image>().fillAmount = fFill;
		Main.df_pro_back.transform.Find("lv_enm").GetComponent<UnityEngine.UI.Text>().text = "Lv" + MainData.iLeveEnm;
		Main.df_pro_back.transform.Find("num").GetComponent<UnityEngine.UI.Text>().text = MainData.m_iMaxenmSd.ToString();
		// Integer division truncates, so 300 / 40 gives 7; iScalfac and iScalfacbq must be
		// non-zero or this throws.
		MainData.iScalNum = MainData.m_iMaxenmSd / MainData.iScalfac;
		MainData.iScalNumbq = MainData.m_iMaxenmSd / MainData.iScalfacbq;
		MainData.sState = "gridmove";
		// The scene name comes from MainData.map_real_id, so selCheckPointSub must already have
		// set it for this stage.
		Main.sGlb_map_name = "grid_map_" + MainData.map_real_id;
		// Additive mode keeps the current scene loaded and adds the grid map on top.
		UnityEngine.SceneManagement.SceneManager.LoadScene(Main.sGlb_map_name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		// The IDs are copied into MainData so that Update can call entersave again for the same
		// stage on a restart.
		Main.m_iMapid = iSelMapID;
		MainData.ijsonID = ijsonID;
		MainData.m_iMapid = iSelMapID;
		Main.city_lv.GetComponent<UnityEngine.UI.Text>().text = "关卡:" + iSelMapID;
		Main.bStartBdMap = true;
	}

	public void clickselSave()
	{
		if (Main.iGuide == 13)
		{
			Main.guide.SendMessage("guide_13_bt");
		}
		base.SendMessage("StartEffect");
		// Shifts the button down 20 units on every click; the offset adds up and is not undone
		// here.
		base.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(base.GetComponent<UnityEngine.RectTransform>().localPosition.x, base.GetComponent<UnityEngine.RectTransform>().localPosition.y - 20f, 0f);
		if (!m_AudioSource.isPlaying)
		{
			m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/enter_map", typeof(UnityEngine.AudioClip));
			m_AudioSource.Play();
		}
		entersave();
	}

	/// <summary>
	/// Pauses the game and shows the battle prompt with the player's and the enemy's troop counts.
	/// </summary>
	public void enterFightAsk()
	{
		if (Main.iGuide == 22)
		{
			guideGlb.guidesz[21].SetActive(false);
			guideGlb.fcount = 1f;
		}
		if (Main.iGuide == 26)
		{
			guideGlb.guidesz[25].SetActive(false);
			guideGlb.fcount = 1f;
		}
		MainData.bGamePause = true;
		// The extra tip shows only when auto-fight is on (any non-zero iAutofight).
		if (MainData.iAutofight == 0)
		{
			Ask_enter_fight.transform.Find("Texttip").gameObject.SetActive(false);
		}
		else
		{
			Ask_enter_fight.transform.Find("Texttip").gameObject.SetActive(true);
		}
		Ask_enter_fight.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(-2061f, -1089f, 0f);
		num_wzp_ask_wz.GetComponent<UnityEngine.UI.Text>().text = MainData.iWzpSd.ToString();
		TouchManager.num_enm_ask.GetComponent<UnityEngine.UI.Text>().text = MainData.m_iMaxenmSd.ToString();
		city_sel_menu_red.transform.position = new UnityEngine.Vector3(10000f, 0f, 0f);
		city_sel_menu_blue.transform.position = new UnityEngine.Vector3(10000f, 0f, 0f);
		if (!m_AudioSource.isPlaying)
		{
			m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/10861", typeof(UnityEngine.AudioClip));
			m_AudioSource.Play();
		}
		UIChangeFk.MaskPause.GetComponent<UnityEngine.Transform>().position = new UnityEngine.Vector3(-2000f, -11.226f, 0f);
	}

	public void enterFight()
	{
		if (Main.iGuide == 27)
		{
			guideGlb.guidesz[26].SetActive(false);
			guideGlb.fcount = 1f;
		}
		// The coin count is copied into the save data before InitSaveJson and SaveDatabq_sd are
		// sent, so the saved state holds the current coins.
		jsonGlb.jsonTemp.sGlbData[0].numCoins = MainData.iCoinsNum;
		// SendMessage calls the method by name on that object and logs an error if nothing there
		// receives it.
		Main.donotdes.SendMessage("InitSaveJson");
		Main.donotdes.SendMessage("SaveDatabq_sd");
		if (!m_AudioSource.isPlaying)
		{
			m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/enter_map", typeof(UnityEngine.AudioClip));
			m_AudioSource.Play();
		}
		Ask_enter_fight.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
		Main.back_ter.SendMessage("BackGroundControl", true);
		UnityEngine.PlayerPrefs.SetInt("full", 1);
		MainData.sState = "fight_0";
		city_sel_menu_red.transform.position = new UnityEngine.Vector3(10000f, 0f, 0f);
		city_sel_menu_blue.transform.position = new UnityEngine.Vector3(10000f, 0f, 0f);
	}

	/// <summary>
	/// Confirms the dialog: both kinds hide the menus and pause mask, clear the green lists and
	/// counters, zero iWzpSd, park the bars, show the main-map bottom panel, set state
	/// "gridbackmainmap_0", pause the game and force portrait.
	/// </summary>
	public void back_mainMenu_grid_ok()
	{
		Ask_quite.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, -109f, 0f);
		if (!m_AudioSource.isPlaying)
		{
			m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/enter_map", typeof(UnityEngine.AudioClip));
			m_AudioSource.Play();
		}
		if (iBackKind == 1)
		{
			city_sel_menu_red.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
			city_sel_menu_blue.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
			UIChangeFk.MaskPause.GetComponent<UnityEngine.Transform>().position = new UnityEngine.Vector3(-2000f, -11.226f, 0f);
			MainData.iCubeManMaxTemp = 1;
			TouchManager.mListGreen.Clear();
			TouchManager.mMoveListGreen.Clear();
			TouchManager.iMeetAtOld = 0;
			TouchManager.bBooming = false;
			UIEffect.m_ibyCount = 0;
			UIEffect.m_ibqCount = 0;
			MainData.iWzpSd = 0;
			Main.df_pro_back.transform.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(-10000f, -100f, 0f);
			UIChangeFk.bottom_bq_pro.GetComponent<UnityEngine.Transform>().position = new UnityEngine.Vector3(-2000f, 42f, 0f);
			Main.main_map_sel_btm.GetComponent<UnityEngine.Transform>().position = new UnityEngine.Vector3(-211f, -853f, 0f);
			MainData.sState = "gridbackmainmap_0";
			Main.back_ter.SendMessage("BackGroundControl", true);
			MainData.bGamePause = true;
			UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.Portrait;
		}
		else if (iBackKind == 2)
		{
			// Same as the return branch except autoReStartGrid is set, which makes Update reopen
			// the same stage once the state is back at "mainmap".
			city_sel_menu_red.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
			city_sel_menu_blue.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000f, 0f, 0f);
			UIChangeFk.MaskPause.GetComponent<UnityEngine.Transform>().position = new UnityEngine.Vector3(-2000f, -11.226f, 0f);
			MainData.autoReStartGrid = true;
			MainData.iCubeManMaxTemp = 1;
			TouchManager.mListGreen.Clear();
			TouchManager.mMoveListGreen.Clear();
			TouchManager.iMeetAtOld = 0;
			TouchManager.bBooming = false;
			UIEffect.m_ibyCount = 0;
			UIEffect.m_ibqCount = 0;
			MainData.iWzpSd = 0;
			Main.df_pro_back.transform.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(-10000f, -100f, 0f);
			UIChangeFk.bottom_bq_pro.GetComponent<UnityEngine.Transform>().position = new UnityEngine.Vector3(-2000f, 42f, 0f);
			Main.main_map_sel_btm.GetComponent<UnityEngine.Transform>().position = new UnityEngine.Vector3(-211f, -853f, 0f);
			MainData.sState = "gridbackmainmap_0";
			Main.back_ter.SendMessage("BackGroundControl", true);
			MainData.bGamePause = true;
			UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.Portrait;
		}
	}

	/// <summary>
	/// Moves the dialog off screen and leaves iBackKind and all game state as they were.
	/// </summary>
	public void back_mainMenu_grid_cancel()
	{
		Ask_quite.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(100000f, -109f, 0f);
	}

	/// <summary>
	/// Opens the same dialog in return mode; the warning says the supplies and recruits gathered in
	/// this run will be lost.
	/// </summary>
	public void back_mainMenu_grid()
	{
		Ask_quite.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(0f, -109f, 0f);
		if (!m_AudioSource.isPlaying)
		{
			m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/10861", typeof(UnityEngine.AudioClip));
			m_AudioSource.Play();
		}
		iBackKind = 1;
		Ask_quite.transform.Find("Ask_text").GetComponent<UnityEngine.UI.Text>().text = "返回主地图后 本次挑战收集的物资 招募的士兵将丢失 你确定么？";
	}

	private void Update()
	{
		// The state is advanced before the load so the scene is requested only once; single mode
		// replaces every loaded scene, the additive grid map included.
		if (MainData.sState == "gridbackmainmap_1")
		{
			MainData.sState = "gridbackmainmap_2";
			UnityEngine.SceneManagement.SceneManager.LoadScene("gridmove");
		}
		if (MainData.sState == "regridmove_0")
		{
			MainData.sState = "gridinit";
		}
		// Waits for the flag and the "mainmap" state together, so a restart runs only after the
		// return has finished.
		if (MainData.autoReStartGrid && MainData.sState == "mainmap")
		{
			// Retries each frame until the map items exist; the flag is cleared only after
			// entersave has run.
			if (json.jsonTemp.sMapItem != null)
			{
				Main.iOldcubeNum = -1;
				Main.iOldcubeyzp = -1;
				entercheckpoint.iSelMapID = MainData.m_iMapid;
				entercheckpoint.ijsonID = MainData.ijsonID;
				entersave();
				MainData.autoReStartGrid = false;
			}
		}
	}

	public void selCheckPointSub()
	{
		int ijsonID = MainData.ijsonID;
		// Must run for a stage before entersave, which builds the scene name from
		// MainData.map_real_id.
		MainData.map_real_id = json.jsonTemp.sMapItem[ijsonID].map_real_id;
		json.jsonTemp.sMapItem[ijsonID].sdOrderList.Split(',');
		MainData.iCityOldState = json.jsonTemp.sMapItem[ijsonID].State;
	}

	/// <summary>
	/// Closes the stage panel, unpauses the game and resumes Main's music source.
	/// </summary>
	public void close_plane()
	{
		MainData.bGamePause = false;
		city_sel_menu_red.transform.position = new UnityEngine.Vector3(10000f, 0f, 0f);
		city_sel_menu_blue.transform.position = new UnityEngine.Vector3(10000f, 0f, 0f);
		if (!m_AudioSource.isPlaying)
		{
			m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/10861", typeof(UnityEngine.AudioClip));
			m_AudioSource.Play();
		}
		Main.m_AudioSource1.UnPause();
		UIChangeFk.MaskPause.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(2000f, -11.226f, 0f);
	}

	/// <summary>
	/// Buys the scout report: the cost is parsed from the displayed price text, so that text must
	/// be a whole number or int.Parse throws.
	/// </summary>
	public void click_ctjq()
	{
		// Rejects when the coins would go negative: 30 coins against a cost of 50 gives -20, so
		// only the error clip and a floating tip appear and nothing is saved.
		if (MainData.iCoinsNum - int.Parse(ctjq_back.transform.Find("cthuafei").transform.Find("num").GetComponent<UnityEngine.UI.Text>().text) < 0)
		{
			// This clip plays without the idle check, cutting off any clip that is playing.
			m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/error_1", typeof(UnityEngine.AudioClip));
			m_AudioSource.Play();
			UnityEngine.GameObject tip = UnityEngine.Object.Instantiate(manageWarp.fly_tip_text);
			tip.transform.SetParent(TouchManager.Canvas.transform);
			tip.GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1f, 1f, 1f);
			tip.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(27f, -200f, 0f);
			tip.GetComponent<UnityEngine.UI.Text>().text = "金币不够了!";
			TextMovedByDOTween tipMove = tip.GetComponent<TextMovedByDOTween>();
			tipMove.fShowTime = 1f;
			tipMove.fcount = 1f;
		}
		else
		{
			int ijsonID = entercheckpoint.ijsonID;
			string[] sSdNumber = json.jsonTemp.sMapItem[ijsonID].sdNumber.Split(',');
			json.jsonTemp.sMapItem[ijsonID].sdOrderList.Split(',');
			// Marks the stage as scouted in the json data and saves it, before the report panel is
			// shown.
			json.jsonTemp.sMapItem[ijsonID].citan = "1";
			Main.donotdes.SendMessage("SaveJson");
			citan_infor_sd.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector2(-12f, -275f);
			if (!m_AudioSource.isPlaying)
			{
				m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/shouyin", typeof(UnityEngine.AudioClip));
				m_AudioSource.Play();
			}
			UnityEngine.Vector2 localPoint;
			// The click position is converted into canvas space so the flying-coins effect starts
			// where the player tapped.
			if (UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as UnityEngine.RectTransform, UnityEngine.Input.mousePosition, canvas.worldCamera, out localPoint))
			{
				UnityEngine.Debug.Log(localPoint);
			}
			// Clones a scene object named fly_coins_text, which must be active to be found.
			UnityEngine.GameObject coinText = UnityEngine.Object.Instantiate(UnityEngine.GameObject.Find("fly_coins_text"));
			coinText.transform.SetParent(UnityEngine.GameObject.Find("Canvas").transform);
			FlyCoins flyCoins = coinText.GetComponent<FlyCoins>();
			flyCoins.vFrom = new UnityEngine.Vector3(localPoint.x, localPoint.y, 0f);
			// The cost is passed to FlyCoins as a negative value, for example -50.
			flyCoins.fValue = 0f - float.Parse(ctjq_back.transform.Find("cthuafei").transform.Find("num").GetComponent<UnityEngine.UI.Text>().text);
			flyCoins.istep = 4;
			ctjq_back.transform.position = new UnityEngine.Vector3(10000f, 0f, 0f);
			// Fills five lines of troop kind and count, so sdNumber needs at least five
			// comma-separated entries.
			for (int i = 0; i < 5; i++)
			{
				citan_infor_sd.transform.Find("infor_" + i).GetComponent<UnityEngine.UI.Text>().text = MainData.m_sdKindValue[i].sKindName + ":" + sSdNumber[i];
			}
		}
	}
}
/// <summary>
/// Makes a unit flash and jitter back and forth along a random horizontal direction, with its
/// height pinned.
/// </summary>
public class Civilian : UnityEngine.MonoBehaviour
{
	private UnityEngine.Color sColorYL = new UnityEngine.Color(1f, 1f, 1f);

	private bool bFlash = true;

	private UnityEngine.Color oldColor;

	private float fattackMove;

	private bool battackdir;

	private UnityEngine.GameObject cloneSp_text;

	private UnityEngine.Vector3 vattackDir;

	public UnityEngine.Vector2 offset;

	private void Start()
	{
		// Each x and z component lies in -1 to 1, so the speed differs from one unit to the next.
		vattackDir = new UnityEngine.Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
		oldColor = base.GetComponent<UnityEngine.Renderer>().material.color;
	}

	private void flashAndMove(bool bMove)
	{
		// The timer grows at twice real time and toggles once it passes 0.16; at 60 fps that takes
		// five frames, about twelve toggles a second.
		fattackMove += UnityEngine.Time.deltaTime * 2f;
		if (fattackMove > 0.16f)
		{
			if (battackdir)
			{
				// Renderer.material makes a per-object copy of the material, so only this unit
				// changes color.
				base.GetComponent<UnityEngine.Renderer>().material.color = oldColor;
			}
			else
			{
				base.GetComponent<UnityEngine.Renderer>().material.color = sColorYL;
			}
			fattackMove = 0f;
			battackdir = !battackdir;
		}
		// Moves forward in one phase and back in the other, so the unit jitters around its spot
		// instead of drifting away.
		if (bMove)
		{
			UnityEngine.Vector3 position;
			if (battackdir)
			{
				position = base.transform.position + vattackDir * UnityEngine.Time.deltaTime * 5f;
				// Height is fixed at 2 so only the horizontal position changes.
				position.y = 2f;
				base.transform.position = position;
			}
			else
			{
				position = base.transform.position - vattackDir * UnityEngine.Time.deltaTime * 5f;
				position.y = 2f;
				base.transform.position = position;
			}
		}
	}

	private void Update()
	{
		if (bFlash)
		{
			flashAndMove(true);
		}
	}
}
