/*
 * Runs the in-game side panels (soldierList, warpList, bqShopList, HeroList, ToolList) and the
 * three bullet-tool buttons from UI click handlers. Each panel button is a toggle. Opening a panel
 * parks the other panels and the city menus off-screen, shows MaskPause, sets MainData.bGamePause
 * and clears the other show flags. Closing parks the panel again, unpauses the music and calls
 * show_bottom_bq. The tool handlers share m_sSelTool, iCatchKind and gbSelShoot: each first resets
 * all tool icons, then selects or deselects its own tool and moves a flag marker. Start must run
 * before any click, because it fills the GameObject references the handlers use.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChangeFk : MonoBehaviour {
	/// <summary>
	/// One show flag per panel, paired by the handlers: bq with warpList, sd with soldierList, sp
	/// with bqShopList, yx with HeroList and gj with ToolList. Every opening branch sets the other
	/// four to false, so these handlers leave at most one of them true.
	/// </summary>
	public static bool bShowbqList = false;
	public static bool bShowsdList = false;
	public static bool bShowspList = false;
	public static bool bShowyxList = false;
	public static bool bShowgjList = false;
	/// <summary>
	/// Toggled only by ChangeClick, and only while MainData.m_sToolDate[0].inum is above zero.
	/// ChangeClick sets Main.iUiButtonClick to 1 when this becomes true and to -1 when it becomes
	/// false.
	/// </summary>
	public static bool bchangeGrid = false;
	/// <summary>
	/// Set by the tool handlers: 0 for "bing", 1 for "huo", 2 for "gouzi". zd_Tool_icon_reset puts
	/// it back to -1 before every tool click, so a deselect leaves it at -1.
	/// </summary>
	public static int iCatchKind = -1;
	/// <summary>
	/// Holds "huo", "bing", "gouzi" or "" for no tool. Each tool handler compares it with its own
	/// name to decide between selecting and deselecting.
	/// </summary>
	public static string m_sSelTool;
	public static AudioSource m_AudioSource;
	GameObject num_p_wz;
	GameObject num_p_by_wz;
	/// <summary>
	/// Hidden by parking its anchored x at -2000 and shown by setting x to 37. The y value of
	/// -11.226 is kept the same in both states.
	/// </summary>
	public static GameObject MaskPause;
	public static GameObject soldierList;
	public static GameObject bqShopList;
	public static GameObject warpList;
	public static GameObject ToolList;
	public static GameObject bottom_bq_pro;
	GameObject city_sel_menu_red;
	GameObject city_sel_menu_blue;
	GameObject adjustValue;
	GameObject bullet_flag_icon;
	/// <summary>
	/// The flag marker child of bullet_flag_icon for the selected tool, or null when no tool is
	/// selected. A marker is hidden by moving it to (10000, -10, 0).
	/// </summary>
	public static GameObject gbSelShoot;
	/// <summary>
	/// GameObject.Find only returns active objects, so every named object must exist and be active
	/// when the scene starts; otherwise later calls here throw. The panels are hidden by moving
	/// them to world position (-2000, 42, 0) rather than by deactivating them, which keeps them
	/// findable by later lookups such as Find("HeroList").
	/// </summary>
	void Start () {
		bShowbqList = false;
		bShowsdList = false;
		bShowspList = false;
		bShowyxList = false;
		bShowgjList = false;
		adjustValue = GameObject.Find("adjustValue");
		bchangeGrid = false;
		city_sel_menu_red = GameObject.Find("city_sel_menu_red");
		city_sel_menu_blue = GameObject.Find("city_sel_menu_blue");
		num_p_wz = GameObject.Find("num_p_wz");
		num_p_by_wz = GameObject.Find("num_p_by_wz");
		soldierList = GameObject.Find("soldierList");
		bqShopList = GameObject.Find("bqShopList");
		warpList = GameObject.Find("warpList");
		ToolList = GameObject.Find("ToolList");
		bottom_bq_pro = GameObject.Find("bottom_bq_pro");

		soldierList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
		bqShopList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
		warpList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
		MaskPause = GameObject.Find("MaskPause");
		// MaskPause is moved through its RectTransform anchoredPosition, while the lists are moved
		// by world Transform position, so the -2000 values are in different spaces.
		MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000f, -11.226f, 0f);
		m_sSelTool = "";
		m_AudioSource = GetComponent<AudioSource>();
		bullet_flag_icon = GameObject.Find("bullet_flag_icon");
		bottom_bq_pro.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
		gbSelShoot = null;
	}

 
	void Update () {
	}
	//工具按钮
	public void gongjuClick() {
		// The tool-list toggle. The close branch returns early; the open branch hides every other
		// panel and both city menus, then anchors ToolList at (720, 474), since 364 + 110 = 474.
		SendMessage("StartEffect");
		if (bShowgjList) {
			show_audio_close();
			ToolList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000f, -11.226f, 0f);
			// UnPause runs on close even when the open branch did not pause the music.
			Main.m_AudioSource1.UnPause();
			bShowgjList = false;
			MainData.bGamePause = false;
			show_bottom_bq();
			return;
		} else {
			// StartEffect is sent to ToolList only when opening. The handler's own StartEffect at
			// the top is sent on every click.
			ToolList.SendMessage("StartEffect");
			show_audio_open();
			soldierList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			bqShopList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			warpList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			GameObject.Find("HeroList").GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			bottom_bq_pro.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			city_sel_menu_red.transform.position = new Vector3(10000f, 0f, 0f);
			city_sel_menu_blue.transform.position = new Vector3(10000f, 0f, 0f);
			// The map's anchored x is compared with exactly 9460f. Only on a match is the
			// background music paused and TextPause brought to x -53. Otherwise TextPause is
			// parked at x 10000, while the mask still covers the screen and the game is still
			// flagged as paused.
			if (TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition.x == 9460f) {
				Main.m_AudioSource1.Pause();
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(-53f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			} else {
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			}
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(37f, -11.226f, 0f);
			bShowsdList = false;
			bShowspList = false;
			bShowbqList = false;
			bShowyxList = false;
			MainData.bGamePause = true;
			ToolList.GetComponent<RectTransform>().anchoredPosition = new Vector3(720f, 364f + 110f, 0f);
			bShowgjList = true;
		}
	}
	/// <summary>
	/// The hero-list toggle follows the same open and close pattern as gongjuClick, but it sends no
	/// StartEffect. It looks HeroList up by name on each use instead of caching it.
	/// </summary>
	public void yinxiongClick() {
		if (bShowyxList) {
			show_audio_close();
			GameObject.Find("HeroList").GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000f, -11.226f, 0f);
			Main.m_AudioSource1.UnPause();
			bShowyxList = false;
			MainData.bGamePause = false;
			show_bottom_bq();
			return;
		} else {
			show_audio_open();
			soldierList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			bqShopList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			warpList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			ToolList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			city_sel_menu_red.transform.position = new Vector3(10000f, 0f, 0f);
			bottom_bq_pro.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			city_sel_menu_blue.transform.position = new Vector3(10000f, 0f, 0f);
			if (TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition.x == 9460f) {
				Main.m_AudioSource1.Pause();
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(-53f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			} else {
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			}
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(37f, -11.226f, 0f);
			bShowsdList = false;
			bShowspList = false;
			bShowbqList = false;
			bShowgjList = false;

			MainData.bGamePause = true;

			// Anchored at (-53, -601), since -211 - 390 = -601.
			GameObject.Find("HeroList").GetComponent<RectTransform>().anchoredPosition = new Vector3(-53f, -211 - 390f, 0f);

			bShowyxList = true;
		}
	}
	public void bingqiClick() {
		// At guide step 6 the guide object is told about this click before the panel toggles.
		if (Main.iGuide == 6) {
			Main.guide.SendMessage("guide_6_bt");
		}
		SendMessage("StartEffect");
		// On both open and close, adjustValue is re-parented under warpList and parked at anchored
		// y 10000, and manageWarp.iOpen is reset to 0. shopClick and bingyingClick do the same
		// with their own panels.
		adjustValue.transform.SetParent(warpList.transform);
		manageWarp.iOpen = 0;
		adjustValue.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 10000f, 0);
		if (bShowbqList) {
			show_audio_close();
			Main.m_AudioSource1.UnPause();
			warpList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000f, -11.226f, 0f);
			show_bottom_bq();
			bShowbqList = false;
			MainData.bGamePause = false;
		} else {
			// The weapon counter in UIEffect is reset only when opening, not when closing.
			UIEffect.m_ibqCount = 0;
			warpList.SendMessage("StartEffect");
			TouchManager.Canvas.SendMessage("ShowHideText");
			show_audio_open();
			soldierList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			bqShopList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			ToolList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			GameObject.Find("HeroList").GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			bottom_bq_pro.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			city_sel_menu_red.transform.position = new Vector3(10000f, 0f, 0f);
			city_sel_menu_blue.transform.position = new Vector3(10000f, 0f, 0f);
			if (TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition.x == 9460f) {
				Main.m_AudioSource1.Pause();
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(-53f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			} else {
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			}
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(37f, -11.226f, 0f);
			bShowsdList = false;
			bShowspList = false;
			bShowyxList = false;
			bShowgjList = false;
			MainData.bGamePause = true;
			// Anchored at (578, 660), since 470 + 190 = 660.
			warpList.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f + 578f, 470f + 190, 0f);

			// Both labels show MainData.iWzpSd; the second simply copies the first label's text.
			num_p_wz.GetComponent<Text>().text = MainData.iWzpSd.ToString();
			num_p_by_wz.GetComponent<Text>().text = num_p_wz.GetComponent<Text>().text;

			// For each of the first six weapon kinds, the first "bq_name" label whose text
			// contains the kind's sKindName gets that kind's iCount written into its sibling
			// "bq_num" label. For example, a kind counting 3 writes "3" next to the first label
			// that contains its name. A kind with no matching label changes nothing. The match is
			// by substring, and the order of FindGameObjectsWithTag decides which label is hit
			// first.
			GameObject[] szNameText = GameObject.FindGameObjectsWithTag("bq_name");
			for (int i2 = 0; i2 < 6; i2++) {
				for (int i = 0; i < szNameText.Length; i++) {
					if (szNameText[i].GetComponent<Text>().text.IndexOf(MainData.m_sbqKind[i2].sKindName) != -1) {
						szNameText[i].transform.parent.Find("bq_num").gameObject.GetComponent<Text>().text = MainData.m_sbqKind[i2].iCount.ToString();
						break;
					}
				}
			}
			bShowbqList = true;
		}
		print("helll");
	}
	/// <summary>
	/// The shop toggle has no guide hook, does not reset a UIEffect counter and sends no
	/// ShowHideText. It refreshes the two iWzpSd labels only on opening.
	/// </summary>
	public void shopClick() {
		SendMessage("StartEffect");
		adjustValue.transform.SetParent(bqShopList.transform);
		manageWarp.iOpen = 0;
		adjustValue.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 10000f, 0);
		if (bShowspList) {
			show_audio_close();
			bqShopList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000f, -11.226f, 0f);
			bShowspList = false;
			Main.m_AudioSource1.UnPause();
			MainData.bGamePause = false;
			show_bottom_bq();
		} else {
			bqShopList.SendMessage("StartEffect");
			show_audio_open();
			num_p_wz.GetComponent<Text>().text = MainData.iWzpSd.ToString();
			num_p_by_wz.GetComponent<Text>().text = num_p_wz.GetComponent<Text>().text;
			warpList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			soldierList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			ToolList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			GameObject.Find("HeroList").GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			city_sel_menu_red.transform.position = new Vector3(10000f, 0f, 0f);
			bottom_bq_pro.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			city_sel_menu_blue.transform.position = new Vector3(10000f, 0f, 0f);
			if (TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition.x == 9460f) {
				Main.m_AudioSource1.Pause();
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(-53f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			} else {
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			}
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(37f, -11.226f, 0f);
			bShowsdList = false;
			bShowbqList = false;
			bShowyxList = false;
			bShowgjList = false;
			MainData.bGamePause = true;

			// Anchored at (590, 734), since 470 + 264 = 734.
			bqShopList.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f + 590f, 470f + 264f, 0f);
			bShowspList = true;
		}
	}
	/// <summary>
	/// Loads the clip from Resources on every call and plays it on manageWarp's shared source. This
	/// replaces whatever clip that source was playing; show_audio_close does the same with btn_0.
	/// </summary>
	public void show_audio_open() {
		manageWarp.m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_1", typeof(AudioClip));
		manageWarp.m_AudioSource.Play();
	}

	public void show_audio_close() {
		manageWarp.m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_0", typeof(AudioClip));
		manageWarp.m_AudioSource.Play();
	}
	/// <summary>
	/// The soldier-list toggle. At guide step 1 the guide is notified first. The close branch calls
	/// show_bottom_bq before the other steps, unlike the other handlers.
	/// </summary>
	public void bingyingClick() {
		if (Main.iGuide == 1) {
			Main.guide.SendMessage("guide_1_bt");
		}
		SendMessage("StartEffect");
		adjustValue.transform.SetParent(soldierList.transform);
		manageWarp.iOpen = 0;
		adjustValue.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 10000f, 0);
		if (bShowsdList) {
			show_bottom_bq();
			show_audio_close();
			soldierList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			MainData.bGamePause = false;
			bShowsdList = false;
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000f, -11.226f, 0f);
			Main.m_AudioSource1.UnPause();
		} else {
			UIEffect.m_ibyCount = 0;
			TouchManager.Canvas.SendMessage("ShowHideText");
			soldierList.SendMessage("StartEffect");
			show_audio_open();

			city_sel_menu_red.transform.position = new Vector3(10000f, 0f, 0f);
			bottom_bq_pro.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			city_sel_menu_blue.transform.position = new Vector3(10000f, 0f, 0f);
			warpList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			bqShopList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			ToolList.GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			GameObject.Find("HeroList").GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0f);
			if (TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition.x == 9460f) {
				Main.m_AudioSource1.Pause();
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(-53f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			} else {
				MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f, MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);
			}
			MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(37f, -11.226f, 0f);
			bShowsdList = false;
			bShowbqList = false;
			bShowyxList = false;
			bShowgjList = false;
			MainData.bGamePause = true;
			num_p_wz.GetComponent<Text>().text = MainData.iWzpSd.ToString();
			num_p_by_wz.GetComponent<Text>().text = num_p_wz.GetComponent<Text>().text;
			// Anchored at (473, 734), since 470 + 264 = 734.
			soldierList.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f + 473f, 470f + 264f, 0f);
			GameObject[] szNameText = GameObject.FindGameObjectsWithTag("sd_name");
			// The total is reset and then summed only over soldier kinds that found a matching
			// "sd_name" label. For example, matched counts of 2, 0 and 5 give 7, which is then
			// shown in sliderValue.num_p_by_yz.
			sliderValue.iglbp_yzp = 0;
			for (int i2 = 0; i2 < 6; i2++) {
				for (int i = 0; i < szNameText.Length; i++) {
					if (szNameText[i].GetComponent<Text>().text.IndexOf(MainData.m_sSoldierKind[i2].sKindName) != -1) {
						szNameText[i].transform.parent.Find("bq_num").gameObject.GetComponent<Text>().text = MainData.m_sSoldierKind[i2].iCount.ToString();
						sliderValue.iglbp_yzp += MainData.m_sSoldierKind[i2].iCount;
						break;
					}
				}
			}
			sliderValue.num_p_by_yz.GetComponent<Text>().text = sliderValue.iglbp_yzp.ToString();
			bShowsdList = true;
		}
	}

	public void ChangeClick() {
		// If any of guide panels 33, 36, 37 or 27 is active, the click is ignored entirely, with
		// no effect, toggle or sound.
		if (guideGlb.guidesz[33].activeInHierarchy ||
			guideGlb.guidesz[36].activeInHierarchy ||
			guideGlb.guidesz[37].activeInHierarchy ||
			guideGlb.guidesz[27].activeInHierarchy) {
			return;
		}
		// The guide hooks fire only while MainData.isTech is 0. They map iGuide 29→guide_28,
		// 160→guide_27, 31→guide_32, 34→guide_35 and 37→guide_38.
		if (MainData.isTech == 0) {
			if (Main.iGuide == 29) {
				Main.guide.SendMessage("guide_28_bt");
			}
			if (Main.iGuide == 160) {
				Main.guide.SendMessage("guide_27_bt");
			}
			if (Main.iGuide == 31) {
				Main.guide.SendMessage("guide_32_bt");
			}
			if (Main.iGuide == 34) {
				// Hides the "Dir_show" renderers among the direct children of the grid at
				// TouchManager.m_iFindselGrid. Deeper descendants are not visited.
				foreach (Transform sonT in Main.gbGrid[TouchManager.m_iFindselGrid].transform) {
					if ((sonT.name) == ("Dir_show")) {
						sonT.GetComponent<Renderer>().enabled = false;
					}
				}
				Main.guide.SendMessage("guide_35_bt");
			}

			if (Main.iGuide == 37) {
				foreach (Transform sonT in Main.gbGrid[TouchManager.m_iFindselGrid].transform) {
					if ((sonT.name) == ("Dir_show")) {
						sonT.GetComponent<Renderer>().enabled = false;
					}
				}
				Main.guide.SendMessage("guide_38_bt");
			}
		}
		SendMessage("StartEffect");
		// The grid-change toggle and its icon swap happen only while tool entry 0 has a count
		// above zero. With a zero count the click still plays the btn_0 sound.
		if (MainData.m_sToolDate[0].inum > 0) {
			Sprite tempSprite;
			if (bchangeGrid) {
				tempSprite = Resources.Load("image/toolright/zhuanhuan_bullet_icon", typeof(Sprite)) as Sprite;
				bchangeGrid = false;
				Main.iUiButtonClick = -1;
			} else {
				tempSprite = Resources.Load("image/toolright/zhuanhuan_bullet_icon_sel", typeof(Sprite)) as Sprite;
				bchangeGrid = true;
				Main.iUiButtonClick = 1;
			}
			Main.gbtool_zhuanhuan.GetComponent<Image>().sprite = tempSprite;
		}
		manageWarp.m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_0", typeof(AudioClip));
		manageWarp.m_AudioSource.Play();
	}

	/// <summary>
	/// The fire-bullet toggle. zd_Tool_icon_reset first restores all three unselected icons and
	/// sets iCatchKind to -1, so this handler only has to set its own selected state.
	/// </summary>
	public void zd_huo_Click() {
		SendMessage("StartEffect");
		zd_Tool_icon_reset();
		Sprite tempSprite;
		if (m_sSelTool != "huo") {
			iCatchKind = 1;
			tempSprite = Resources.Load("image/toolright/huo_bullet_icon_sel", typeof(Sprite)) as Sprite;
			m_sSelTool = ("huo");
			TouchManager.bShoot = true;
			Vector3 flagPos = Vector3.zero;
			// If a marker is already shown, for another tool, the new marker takes over its
			// position and the old one is parked. Otherwise the new marker is placed above the
			// current grid plane.
			if (gbSelShoot) {
				flagPos = gbSelShoot.transform.position;
				gbSelShoot.transform.position = new Vector3(10000f, -10f, 0f);
				gbSelShoot = bullet_flag_icon.transform.Find("bullet_flag_huo").gameObject;
				gbSelShoot.transform.position = flagPos;
			} else {
				gbSelShoot = bullet_flag_icon.transform.Find("bullet_flag_huo").gameObject;
				// The marker is raised to y 3.8 and shifted one unit in z and x. For example, a
				// plane at (5, 0, 8) gives (4, 3.8, 9).
				Vector3 gridPos = Main.gbGrid_plane[TouchManager.iNowAtGrid_Real].transform.position;
				gridPos.y = 3.8f;
				gridPos.z++;
				gridPos.x--;
				if (gbSelShoot) {
					gbSelShoot.transform.position = gridPos;
				}
			}
		} else {
			tempSprite = Resources.Load("image/toolright/huo_bullet_icon", typeof(Sprite)) as Sprite;
			m_sSelTool = "";
			TouchManager.bShoot = false;
			if (gbSelShoot) {
				gbSelShoot.transform.position = new Vector3(10000f, -10f, 0f);
				gbSelShoot = null;
			}
		}
		Main.gbtool_huo.GetComponent<Image>().sprite = tempSprite;
		manageWarp.m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_0", typeof(AudioClip));
		manageWarp.m_AudioSource.Play();
		// On both paths the button sound is played and the debug text is printed.
		print("helll");
	}
	/// <summary>
	/// Moves bottom_bq_pro into view at anchored (0, -873) only when Maps exists and its anchored x
	/// equals 9460f. Otherwise it stays wherever the opening handler parked it.
	/// </summary>
	public void show_bottom_bq() {
		if (TouchManager.Maps && TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition.x == 9460f) {
			bottom_bq_pro.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -873f, 0f);
		}
	}
	/// <summary>
	/// The snow-bullet toggle, the same as zd_huo_Click with "bing", iCatchKind 0 and the
	/// bullet_flag_bing marker. Here the marker is parked before the icon is chosen on deselect.
	/// </summary>
	public void zd_bing_Click() {
		SendMessage("StartEffect");
		zd_Tool_icon_reset();
		Sprite tempSprite;
		if (m_sSelTool != "bing") {
			iCatchKind = 0;
			TouchManager.bShoot = true;
			tempSprite = Resources.Load("image/toolright/snow_bullet_icon_sel", typeof(Sprite)) as Sprite;
			m_sSelTool = ("bing");
			Vector3 flagPos = Vector3.zero;
			if (gbSelShoot) {
				flagPos = gbSelShoot.transform.position;
				gbSelShoot.transform.position = new Vector3(10000f, -10f, 0f);
				gbSelShoot = bullet_flag_icon.transform.Find("bullet_flag_bing").gameObject;
				gbSelShoot.transform.position = flagPos;
			} else {
				gbSelShoot = bullet_flag_icon.transform.Find("bullet_flag_bing").gameObject;
				Vector3 gridPos = Main.gbGrid_plane[TouchManager.iNowAtGrid_Real].transform.position;
				gridPos.y = 3.8f;
				gridPos.z++;
				gridPos.x--;
				if (gbSelShoot) {
					gbSelShoot.transform.position = gridPos;
				}
			}
		} else {
			if (gbSelShoot) {
				gbSelShoot.transform.position = new Vector3(10000f, -10f, 0f);
				gbSelShoot = null;
			}
			tempSprite = Resources.Load("image/toolright/snow_bullet_icon", typeof(Sprite)) as Sprite;
			m_sSelTool = "";
			TouchManager.bShoot = false;
		}
		Main.gbtool_bing.GetComponent<Image>().sprite = tempSprite;
		manageWarp.m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_0", typeof(AudioClip));
		manageWarp.m_AudioSource.Play();
		print(m_sSelTool);
	}
	/// <summary>
	/// Sends StartEffect itself, so each tool click sends it twice, once from the handler and once
	/// from here.
	/// </summary>
	void zd_Tool_icon_reset() {
		SendMessage("StartEffect");
		Sprite tempSprite;
		tempSprite = Resources.Load("image/toolright/zhuagou_bullet_icon", typeof(Sprite)) as Sprite;
		Main.gbtool_zhuagou.GetComponent<Image>().sprite = tempSprite;
		tempSprite = Resources.Load("image/toolright/snow_bullet_icon", typeof(Sprite)) as Sprite;
		Main.gbtool_bing.GetComponent<Image>().sprite = tempSprite;
		tempSprite = Resources.Load("image/toolright/huo_bullet_icon", typeof(Sprite)) as Sprite;
		Main.gbtool_huo.GetComponent<Image>().sprite = tempSprite;
		iCatchKind = -1;
	}
	/// <summary>
	/// The hook-bullet toggle, the same as zd_huo_Click with "gouzi", iCatchKind 2 and the
	/// bullet_flag_zhuagou marker.
	/// </summary>
	public void zd_gouzi_Click() {
		SendMessage("StartEffect");
		zd_Tool_icon_reset();
		Sprite tempSprite;
		if (m_sSelTool != "gouzi") {
			tempSprite = Resources.Load("image/toolright/zhuagou_bullet_icon_sel", typeof(Sprite)) as Sprite;
			m_sSelTool = ("gouzi");
			iCatchKind = 2;
			TouchManager.bShoot = true;
			Vector3 flagPos = Vector3.zero;
			if (gbSelShoot) {
				flagPos = gbSelShoot.transform.position;
				gbSelShoot.transform.position = new Vector3(10000f, -10f, 0f);
				gbSelShoot = bullet_flag_icon.transform.Find("bullet_flag_zhuagou").gameObject;
				gbSelShoot.transform.position = flagPos;
			} else {
				gbSelShoot = bullet_flag_icon.transform.Find("bullet_flag_zhuagou").gameObject;
				// TouchManager.iNowAtGrid_Real indexes Main.gbGrid_plane, so it must be a valid
				// index whenever no marker is shown yet.
				Vector3 gridPos = Main.gbGrid_plane[TouchManager.iNowAtGrid_Real].transform.position;
				gridPos.y = 3.8f;
				gridPos.z++;
				gridPos.x--;
				if (gbSelShoot) {
					gbSelShoot.transform.position = gridPos;
				}
			}
		} else {
			tempSprite = Resources.Load("image/toolright/zhuagou_bullet_icon", typeof(Sprite)) as Sprite;
			m_sSelTool = "";
			TouchManager.bShoot = false;
			if (gbSelShoot) {
				gbSelShoot.transform.position = new Vector3(10000f, -10f, 0f);
				gbSelShoot = null;
			}
		}
		Main.gbtool_zhuagou.GetComponent<Image>().sprite = tempSprite;
		manageWarp.m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_0", typeof(AudioClip));
		manageWarp.m_AudioSource.Play();
		print(m_sSelTool);
	}
	/// <summary>
	/// Plays the refresh sound on this object's own AudioSource only when it is not already
	/// playing, so rapid clicks do not restart it.
	/// </summary>
	public void reFreshGoods_Click() {
		if (!m_AudioSource.isPlaying) {
			m_AudioSource.clip = (AudioClip)Resources.Load("audio/shop_refresh_0", typeof(AudioClip));
			m_AudioSource.Play();
		}
		// Brings the timer text into view at (217, 802) and parks the refresh button at x -1000.
		GameObject.Find("infor_sp_time").GetComponent<RectTransform>().anchoredPosition = new Vector2(217f, 802f);
		goods_list.bt_refreshgoods.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000f, 0f);

		// Sets goods_list.m_bUpdateList to true; nothing in this class clears it again.
		goods_list.m_bUpdateList = true;
	}
}
