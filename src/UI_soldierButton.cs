/*
 * Turns clicks on the unit-type buttons into a selection of one friendly group, the hero or a
 * catapult, and shows the matching on-field markers, aim lines, button highlight, sounds and
 * floating tip text. Each type method sets tempSel and calls ButtonLeftClick, which picks the
 * group index and passes it to GroupSel. GroupSel first clears whatever m_iListOldSel recorded,
 * then marks the new choice and records it. checkButtonEbl must run before clicks for button
 * highlighting, because it fills bHas. Update times the short pressed-sprite flash that
 * ButtonLeftClick starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Mouse clicks reach this component through IPointerClickHandler; the unit-type methods below can
/// also be called directly.
/// </summary>
public class UI_soldierButton : MonoBehaviour, IPointerClickHandler {

	public UnityEngine.Events.UnityEvent leftClick;
	public UnityEngine.Events.UnityEvent middleClick;
	public UnityEngine.Events.UnityEvent rightClick;

	//选中兵种按钮相关
	private string tempSel = ""; //临时的
	/// <summary>
	/// Static, like OldtempSel, TeamSelIcon and m_iListOldSel, so every instance of this component
	/// reads and writes the same value.
	/// </summary>
	public static string sSelSoldier = ""; //当前生效的按钮
	/// <summary>
	/// Unit type of the last successful selection; ButtonLeftClick compares it with tempSel to
	/// decide between taking the first group and cycling to the next.
	/// </summary>
	public static string OldtempSel = "";

	/// <summary>
	/// Group index last chosen through ButtonLeftClick; the starting point when the same type is
	/// clicked again.
	/// </summary>
	private int iOldIndex = -1;

	public static GameObject TeamSelIcon = null; 

	/// <summary>
	/// Sends each mouse button to its own inspector-assigned UnityEvent; other buttons are ignored.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData){
		if (eventData.button == PointerEventData.InputButton.Left) {
			this.leftClick.Invoke ();
		} else if (eventData.button == PointerEventData.InputButton.Middle) {
			this.middleClick.Invoke ();
		} else if (eventData.button == PointerEventData.InputButton.Right) {
			this.rightClick.Invoke ();
		}
	}

	GameObject gbHero;

	void Start()
	{
		// TeamSelIcon must exist in the scene, otherwise the GetComponent call below throws; Hero
		// may be missing and is null-checked before use.
		gbHero = GameObject.Find ("Hero");
		TeamSelIcon = GameObject.Find ("TeamSelIcon");

		ADTeamSelIcon = TeamSelIcon.GetComponent<AudioSource> ();
	}

	AudioSource ADTeamSelIcon;

	/// <summary>
	/// Picks the group index for tempSel: 10001 for catapults, otherwise a group from
	/// op_soldier.sGroupState whose sGroupName equals tempSel, then selects it or shows a failure
	/// tip.
	/// </summary>
	void ButtonLeftClick()
	{
		if (tempSel=="") {
			return;
		}

		bool bFirst = false;
		bool bRealSel = false;
		int iGpIndex = -1;
		int iFirstIndex = -1;

		//找实际对应的按钮
		if (tempSel == "toushiji") {
			iGpIndex = 10001;
		} else {
			for (int i = 0; i < 5; i++) {
				if (MainData.m_sdKindValue [i].sTagName == tempSel && bHas [i]) {
					// A positive count means the previous button is still showing its pressed
					// sprite, so its normal sprite is put back before the new one takes the flash.
					if (fCgIconCount > 0.0f) {
						TeamSelIcon.transform.Find (sCgIconSel).GetComponent<Image> ().sprite = Resources.Load ("image/button_team_sel/" + sCgIconSel, typeof(Sprite)) as Sprite;
					}
					sCgIconSel = tempSel;
					var spriteSel = Resources.Load ("image/button_team_sel/" + tempSel + "_down", typeof(Sprite)) as Sprite;
					TeamSelIcon.transform.Find (tempSel).GetComponent<Image> ().sprite = spriteSel;
					// Update adds frame time and restores the normal sprite once the count passes
					// 0.65, so the pressed sprite shows for about 0.15 seconds.
					fCgIconCount = 0.5f;
					break;
				}
			}

			//找第一个符合的组，选中按钮与选中组一致
			for (int i = 0; i < op_soldier.iAddAllGroup; i++) {
				if (op_soldier.sGroupState [i].sGroupName == tempSel) {
					if (iFirstIndex == -1) {
						iFirstIndex = i;
					}
					iGpIndex = i;

					// A different type from last time stops at the first match.
					if (OldtempSel != tempSel) {
						break;
					} else {
						if (bFirst) {
							bRealSel = true;
							iGpIndex = i;
							break;
						} else if (iOldIndex == i) {
							iGpIndex = i;
							bFirst = true;
						}
					}
				}
			}

			//如果没找到下一个，则从第一个开始查找
			if (bFirst && !bRealSel) {
				iGpIndex = iFirstIndex;
			}
		}
		
		int iTipKind = -1;

		//看有没有这个兵种
		if (iGpIndex==10001 && MainData.m_sbqKind [5].iCount <= 0) {
			iTipKind = 1;
		}

		if (iTipKind == -1) {
			if (iGpIndex != -1) {
				iOldIndex = iGpIndex;
				OldtempSel = tempSel;
				rightTopInfor.iSelGroupIdTemp = iGpIndex;
				// Indices 10000 and above (hero, catapult) are stored as -1 here.
				op_soldier.iSelGroupIndexOld = iGpIndex < 10000 ? iGpIndex : -1;

				//选中兵种
				GroupSel (iGpIndex, false);
			} else {
				iTipKind = 2;
			}
		}

		//头顶提示
		if (iTipKind != -1) {
			
			//当前位置增加提示文字
			GameObject text_temp = GameObject.Instantiate (op_soldier.fly_tip_text);
			text_temp.transform.SetParent (op_soldier.canvas.transform);

			//位置缩放固定
			text_temp.transform.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);

			// Each tip shows for 2 seconds at a fixed offset on the op_soldier canvas; the error
			// sound is skipped while the icon's audio source is still playing.
			text_temp.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (27, 0, 0);

			if (iTipKind == 1) {
				text_temp.transform.GetComponent<Text> ().text = "投石器尚未解锁!";
			} else {
				text_temp.transform.GetComponent<Text> ().text="没有这个兵种!";
            }

			TextMovedByDOTween textMoved = text_temp.transform.GetComponent<TextMovedByDOTween> ();
			textMoved.fShowTime = 2;
			textMoved.fcount = 1;

			if (!ADTeamSelIcon.isPlaying) {
				ADTeamSelIcon.clip = (AudioClip)Resources.Load ("audio/error", typeof(AudioClip));
				ADTeamSelIcon.Play ();
			}
		}
	}


	void ButtonMiddleClick()
	{
		Debug.Log ("Button Middle Click");
	}

	/// <summary>
	/// Indices chosen in the last GroupSel call; the next call with bMul false hides their markers
	/// and lines before a new choice.
	/// </summary>
	public static List<int> m_iListOldSel=new List<int>();

	//选中兵种
	void GroupSel(int iGpIndex,bool bMul)
	{
		if (!bMul) {
			//把原来选中兵种背景设置为不可见，把瞄准线设置为不可见
			for (int ii = 0; ii < m_iListOldSel.Count; ii++) {
				int oldGroupIndex = m_iListOldSel [ii];

				if (oldGroupIndex < 10000) {
					for (int i = 0; i < op_soldier.sGroupState [oldGroupIndex].isdCount; i++) {
						GameObject gbTempChild = op_soldier.sGroupState [oldGroupIndex].m_gbList [i];

						if (gbTempChild) {
							foreach (Transform child in gbTempChild.transform) {
								if (child.name == "selsd") {
									child.gameObject.GetComponent<Renderer> ().enabled = false;
								}
							}
						}
					}

					// A direction line is hidden by dropping its point count to zero.
					if (op_soldier.sGroupState [oldGroupIndex].gbLineDir) {
						op_soldier.sGroupState [oldGroupIndex].gbLineDir.GetComponent<LineRenderer> ().positionCount = 0;
						op_soldier.sGroupState [oldGroupIndex].bSel = false;
					}

					if (op_soldier.sGroupState [oldGroupIndex].gbLineBz) {
						LineRenderer line = op_soldier.sGroupState [oldGroupIndex].gbLineBz.GetComponent<LineRenderer> ();
						Bezier bz = op_soldier.sGroupState [oldGroupIndex].gbLineBz.GetComponent<Bezier> ();

						line.positionCount = 0;
						line.startWidth = 0;
						line.endWidth = 0;
						// Bezier lines are collapsed to zero width with no points, and bDraw is
						// set on the Bezier component.
						bz.bDraw = true;

						op_soldier.sGroupState [oldGroupIndex].bSel = false;
					}
				}
			}

			GameObject[] gbTsj = GameObject.FindGameObjectsWithTag ("toushiji");

			//选中的投石机，取消瞄准线
			foreach (GameObject tsj in gbTsj) {
				// Catapult objects are named with a number after '_'; with iTsjGroupFrom at 20, a
				// name ending "_3" maps to group 20 + 3 = 23. Every catapult is cleared, not just
				// those in the list.
				int iGpIndex1 = int.Parse (tsj.name.Split (new char[] { '_' })[1]);
				iGpIndex1 = op_soldier.iTsjGroupFrom + iGpIndex1;

				if (op_soldier.sGroupState [iGpIndex1].gbLineBz) {
					LineRenderer line = op_soldier.sGroupState [iGpIndex1].gbLineBz.GetComponent<LineRenderer> ();
					Bezier bz = op_soldier.sGroupState [iGpIndex1].gbLineBz.GetComponent<Bezier> ();

					line.positionCount = 0;
					line.startWidth = 0;
					line.endWidth = 0;
					bz.bDraw = true;
				}
				op_soldier.sGroupState [iGpIndex1].bSel = false;
			}

			if (gbHero) {
				foreach (Transform child in gbHero.transform) {
					if (child.name == "selsd") {
						child.gameObject.GetComponent<Renderer> ().enabled = false;
					}
				}
			}

			GameObject[] gTsj = GameObject.FindGameObjectsWithTag ("toushiji");

			foreach (GameObject gb in gTsj) {
				foreach (Transform child in gb.transform) {
					if (child.name == "selsd") {
						child.gameObject.GetComponent<Renderer> ().enabled = false;
					}
				}
			}

			m_iListOldSel.Clear ();
		}


		if (iGpIndex == 10000) {
			//选中主角
			
			GameObject gb = gbHero;
			if (gb) {
				foreach (Transform child in gb.transform) {
					if (child.name == "selsd") {
						child.gameObject.GetComponent<Renderer> ().enabled = true;
					}
				}
			}

		} else if (iGpIndex == 10001) {
			GameObject en;

			//选中投石器
			GameObject[] gTsj = GameObject.FindGameObjectsWithTag ("toushiji");

			bool bExit = false;

			// Catapults can disappear between clicks, so a stale turn index is reset to 0 before
			// use.
			if (iOldTsjSel > gTsj.Length - 1) {
				iOldTsjSel = 0;
			}

			// Round-robin over tagged catapults: with three of them, successive clicks select 0,
			// 1, 2, 0. With none found, nothing is selected.
			for (int i = 0; i < gTsj.Length; i++) {
				if (i == iOldTsjSel) {
					foreach (Transform child in gTsj [i].transform) {
						if (child.name == "selsd") {
							child.gameObject.GetComponent<Renderer> ().enabled = true;

							op_soldier.gbToushijiSel = child.gameObject.transform.parent.gameObject;

							int iGroupIndex = op_soldier.iTsjGroupFrom + int.Parse (gTsj [i].name.Split (new char[] { '_' })[1]);

							op_soldier.sGroupState [iGroupIndex].bSel = true;

							//被联合攻击，播放动画
							if (op_soldier.sGroupState [iGroupIndex].attackGroupIndex != "") {
								en = enm_Ctl_AI.sGroupState [int.Parse (op_soldier.sGroupState [iGroupIndex].attackGroupIndex)].gbflag_Icon;
								en.transform.Find ("cir_attch").GetComponent<RectTransform> ().anchoredPosition = new Vector3 (1.7f, -1.3f, 0f);
								enm_Ctl_AI.sGroupState [int.Parse (op_soldier.sGroupState [iGroupIndex].attackGroupIndex)].fcountIconAtk = 1.0f;
							}

							playSoundGroupSel (iGpIndex);

							iOldTsjSel++;

							if (iOldTsjSel > gTsj.Length - 1) {
								iOldTsjSel = 0;
							}

							bExit = true;

							break;
						}
					}
				}
				
				if (bExit) {
					break;
				}
			}
		} else {
			//选中兵种
			for (int i = 0; i < op_soldier.sGroupState [iGpIndex].isdCount; i++) {
				GameObject gbTempChild = op_soldier.sGroupState [iGpIndex].m_gbList [i];

				if (gbTempChild) {
					foreach (Transform child in gbTempChild.transform) {
						if (child.name == "selsd") {
							child.gameObject.GetComponent<Renderer> ().enabled = true;

							op_soldier.sGroupState[iGpIndex].fcountIconAtk = 1.0f;
							GameObject en = op_soldier.sGroupState [iGpIndex].gbflag_Icon;
							en.transform.Find ("cir_attch").GetComponent<RectTransform> ().anchoredPosition = new Vector3 (1.7f, -1.3f, 0f);
							op_soldier.sGroupState[iGpIndex].gbflag_Icon.SendMessage ("StartEffect");

							playSoundGroupSel (iGpIndex);
						}
					}
				}
			}

			//被联合攻击，播放动画
			if (op_soldier.sGroupState [iGpIndex].attackGroupIndex != "") {
				enm_Ctl_AI.sGroupState [int.Parse (op_soldier.sGroupState [iGpIndex].attackGroupIndex)].fcountIconAtk = 1.0f;
				GameObject en = enm_Ctl_AI.sGroupState [int.Parse (op_soldier.sGroupState [iGpIndex].attackGroupIndex)].gbflag_Icon;
				en.transform.Find ("cir_attch").GetComponent<RectTransform> ().anchoredPosition = new Vector3 (1.7f, -1.3f, 0f);
				enm_Ctl_AI.sGroupState [int.Parse (op_soldier.sGroupState [iGpIndex].attackGroupIndex)].gbflag_Icon.SendMessage ("StartEffect");
			}

			op_soldier.sGroupState [iGpIndex].bSel = true;
		}

		// The hash set removes a repeated index from the record; the list's order is not relied
		// on.
		m_iListOldSel.Add (iGpIndex);
		m_iListOldSel = removeDuplicate (m_iListOldSel);
	}

	int iOldTsjSel=0;

	//播放选择声音
	void playSoundGroupSel(int iGroupIndex)
	{
		if (iGroupIndex == 10001) {
			ADTeamSelIcon.clip = (AudioClip)Resources.Load ("audio/fight_sel", typeof(AudioClip));
			ADTeamSelIcon.Play ();
		} else {
			if (!ADTeamSelIcon.isPlaying) {
				ADTeamSelIcon.clip = (AudioClip)Resources.Load ("audio/fight_sel", typeof(AudioClip));
				ADTeamSelIcon.Play ();

				op_soldier.sound_cmd.clip = (AudioClip)Resources.Load ("audio/fight_cmd/" + op_soldier.sGroupState [iGroupIndex].sGroupName + "_sel_" + Random.Range (0, 3).ToString (), typeof(AudioClip));
				op_soldier.sound_cmd.Play ();

				// Fails if op_soldier.gbCubeCenterGroup has no child of that name.
				GameObject gbCenter = op_soldier.gbCubeCenterGroup.transform.Find (op_soldier.sGroupState [iGroupIndex].sGroupName + "Center_" + iGroupIndex.ToString ()).gameObject;
				gbCenter.GetComponent<GroupAudio>().iPlayKind = 0;
			}
		}
	}

	//去除重复的
	List<int> removeDuplicate(List<int> list)
	{
		HashSet<int> hashSet = new HashSet<int>(list);
		List<int> result = new List<int>(hashSet);
		return result;
	}


	//更新当前选中兵种
	void UpdateSel()
	{
		//3先把地上的背景先隐藏
		for (int i = 0; i < op_soldier.iSoldierCount; i++) {
			GameObject gbTemp = GameObject.Find ("Soldier" + i.ToString ());

			if (gbTemp) {
				foreach (Transform child in gbTemp.transform) {
					if (child.name == "selsd") {
						child.gameObject.GetComponent<Renderer> ().enabled = false;
					}
				}

				//选择当前选择的，设置背景为可见
				string[] arr = sSelSoldier.Split ('|');

				for (int j = 0; j < arr.Length; j++) {
					if (gbTemp.CompareTag (arr [j].ToString ())) {
						foreach (Transform child in gbTemp.transform) {
							if (child.name == "selsd") {
								child.gameObject.GetComponent<Renderer> ().enabled = true;
							}
						}
					}
				}
			}
		}
	}

	//选中兵种按钮相关 兵种
	float fCgIconCount=0;
	string sCgIconSel = "";

	/// <summary>
	/// Ends the pressed-sprite flash: the count starts at 0.5 and the normal sprite returns once it
	/// exceeds 0.65.
	/// </summary>
	void Update(){
		if (fCgIconCount > 0.0f) {
			fCgIconCount=fCgIconCount+Time.deltaTime;

			if (fCgIconCount > 0.65f) {
				var spriteDown = Resources.Load ("image/button_team_sel/" + sCgIconSel, typeof(Sprite)) as Sprite;
				TeamSelIcon.transform.Find (sCgIconSel).GetComponent<Image> ().sprite = spriteDown;
				fCgIconCount = 0.0f;
			}
		}
	}
	//选中兵种按钮相关 兵种结束

	//选中兵种按钮相关 兵种是否有
	bool[] bHas=new bool[10];

	//检查按钮是可用
	public void checkButtonEbl()
	{
		for (int i = 0; i < 10; i++) {
			bHas [i] = false;
		}

		for (int i = 0; i < op_soldier.iAddAllGroup; i++) {
			for (int j = 0; j < op_soldier.sGroupState [i].isdCount; j++) {
				// One live soldier is enough to count the group, so the scan moves on after the
				// first non-null entry.
				if (op_soldier.sGroupState [i].m_gbList [j]) {

					//建立按钮与兵种组的关系
					for (int k = 0; k < 5; k++) {
						if (MainData.m_sdKindValue [k].sTagName == op_soldier.sGroupState [i].sGroupName) {
							bHas [k] = true;
							break;
						}
					}

					break;
				}
			}
		}

		for (int i = 0; i < 5; i++) {
			if (!bHas [i]) {
				//变灰
				foreach (Transform child in TeamSelIcon.transform) {
					if (MainData.m_sdKindValue [i].sTagName == child.name) {
						var spriteGray = Resources.Load ("image/button_team_sel/" + MainData.m_sdKindValue [i].sTagName + "_gray", typeof(Sprite)) as Sprite;
						child.GetComponent<Image> ().sprite = spriteGray;
						break;
					}
				}
			} else {
				//恢复
				foreach (Transform child in TeamSelIcon.transform) {
					if (MainData.m_sdKindValue [i].sTagName == child.name) {
						var spriteNormal = Resources.Load ("image/button_team_sel/" + MainData.m_sdKindValue [i].sTagName, typeof(Sprite)) as Sprite;
						child.GetComponent<Image> ().sprite = spriteNormal;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Like the other unit-type handlers, plays the button's effect and runs the selection for one
	/// fixed type name, which must match a child of TeamSelIcon.
	/// </summary>
	public void bubing()
	{
		tempSel = "bubing";
		TeamSelIcon.transform.Find (tempSel).SendMessage ("StartEffect");
		ButtonLeftClick ();
	}


	public void maobing()
	{
		tempSel = "maobing";
		TeamSelIcon.transform.Find (tempSel).SendMessage ("StartEffect");

		ButtonLeftClick ();
	}


	//选中兵种按钮 兵种结束
	//向左方向切换当前选中的兵
	public void velLeft()
	{
		// Only raises a flag in op_soldier; what acts on it is outside this class.
		op_soldier.bCreatNextenm = true;
	}

	//向右方向切换当前选中的兵
	public void velRight()
	{
		op_soldier.bCreatNext = true;
	}
		
	public void gongjian()
	{
		tempSel = "gongjian";
		TeamSelIcon.transform.Find (tempSel).SendMessage ("StartEffect");
		ButtonLeftClick ();
	}

	public void dunbing()
	{
		tempSel = "dunbing";
		TeamSelIcon.transform.Find (tempSel).SendMessage ("StartEffect");
		ButtonLeftClick ();
	}

	public void qibing()
	{
		tempSel = "qibing";
		TeamSelIcon.transform.Find (tempSel).SendMessage ("StartEffect");
		ButtonLeftClick ();
	}

	public void toushiji()
	{
		tempSel = "toushiji";
		TeamSelIcon.transform.Find (tempSel).SendMessage ("StartEffect");
		ButtonLeftClick ();
	}

	//取消选中
	public void cancelsel()
	{
		tempSel = "cancelsel";
		TeamSelIcon.transform.Find (tempSel).SendMessage ("StartEffect");

		op_soldier.iSelGroupIndexOld = -1;
		InitFightMap.fightBack.SendMessage("CancelSel");

		if (!ADTeamSelIcon.isPlaying) {
			ADTeamSelIcon.clip = (AudioClip)Resources.Load ("audio/btn_5", typeof(AudioClip));
			ADTeamSelIcon.Play ();
		}
	}
}
