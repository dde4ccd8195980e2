/*
 * Plays a pop scale animation on a UI element and, in StartEffect, grants a reward chosen by
 * MainData.iAdsKind. Kind 0 adds 100 soldiers of a random kind and splits them into groups; kind 3
 * credits coins and shows the coin panel. Start must run first, because it looks up the panels and
 * fly text templates by name. Each reward path spawns a copy of a fly text object and gives it a
 * start position, an amount, and from and to values for its own counting animation.
 * StartEffectColor runs the same pop while tinting the Text red, and the Text turns white when the
 * shrink ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class scaleADGUiEffect : MonoBehaviour {
	/// <summary>
	/// 10 is idle; 0 grows, 1 shrinks and 2 regrows.
	/// </summary>
	private int iShowOkStep = 10;
	//启动步骤
	float fShowOkStepCt = 0.0f;
	/// <summary>
	/// Not reset between runs, so a later pop starts from just above 1.1, where the last run
	/// stopped.
	/// </summary>
	float fShowOkSc = 0.0f;
	public Color backColorSel;
	private string skind = "wait";
	/// <summary>
	/// Static, so every instance shares the objects found by whichever Start ran last.
	/// </summary>
	public static GameObject man_top;
	public static GameObject coin_top;
	GameObject gbtp;
	GameObject from_start;
	GameObject sdName;
	GameObject fly_coins_text;
	AudioSource m_AudioSource;
	/// <summary>
	/// 1 marks a colour pop, which makes the shrink phase reset the Text to white.
	/// </summary>
	int iKind;
	// Use this for initialization
	void Start () {
		fShowOkSc = 1.0f;
		iKind = 0;
		// GameObject.Find returns only active objects, so these panels must be active when Start
		// runs.
		man_top = GameObject.Find ("man_top");
		gbtp = GameObject.Find ("fly_man_text_1");
		coin_top = GameObject.Find ("coin_top");
		from_start = GameObject.Find ("from_start");
		sdName = GameObject.Find ("sdName");
		fly_coins_text = GameObject.Find ("fly_coins_text");
		m_AudioSource = GetComponent<AudioSource> ();
	}

	public void StartEffect(){
		iShowOkStep = 0;
		iKind = 0;
		m_AudioSource.clip = (AudioClip)Resources.Load("audio/kuorong",typeof(AudioClip));
		m_AudioSource.Play();
		// Switches the ad panel buttons, then fills the soldier panel and grants the soldiers.
		if (MainData.iAdsKind == 0) {
			fightfinish.iStep = 0;
			callTransVel.iStep = 10;
			fightfinish.AdsBack.transform.Find ("fenpei_proud_1").gameObject.SetActive (false);
			fightfinish.AdsBack.transform.Find ("ads_re_fight").gameObject.SetActive (true);
			//增加士兵：
			int i = 0;
			// Children are matched to soldier kinds in child order, so man_top must not have more
			// children than m_sSoldierKind has entries.
			foreach (Transform item in man_top.transform) {
				Sprite sp7 = Resources.Load ("image/jl_rand/bg_icon_" + MainData.m_sSoldierKind [i].sTagName, typeof(Sprite)) as Sprite;
				item.Find ("sd_icon").GetComponent<Image>().sprite = sp7;
				item.Find ("sdName").GetComponent<Text>().text = MainData.m_sSoldierKind[i].sKindName;
				item.Find ("sd_num").GetComponent<Text>().text = MainData.m_sSoldierKind[i].iCount.ToString ();
				i++;
			}
			//随机增加某一个士兵的人数
			int iGivenNum = 100;
			// The integer Range excludes its upper bound, so iSd is 0 to 4 and matches children
			// "jl_0" to "jl_4".
			int iSd = UnityEngine.Random.Range (0, 5);//随机一个士兵
			Transform item0 = man_top.transform.Find("jl_" + iSd.ToString ());
			RectTransform rt = coin_top.GetComponent<RectTransform> ();
			// Moves the coin panel to x 10000 to hide it, while the soldier panel is placed on
			// screen.
			rt.localPosition = new Vector3 (10000.0f, 0f, 0f);
			// Shows the count from before the grant; the fly text then counts it up.
			item0.Find ("sd_num").GetComponent<Text>().text = MainData.m_sSoldierKind[iSd].iCount.ToString ();
			Sprite sp = Resources.Load ("image/jl_rand/bg_icon_" + MainData.m_sSoldierKind [iSd].sTagName, typeof(Sprite)) as Sprite;
			item0.Find ("sd_icon").GetComponent<Image>().sprite = sp;
			skind = "士兵";
			RectTransform rt2 = man_top.GetComponent<RectTransform> ();
			rt2.localPosition = new Vector3 (-734f, 399f, 0f);
			transform.parent.Find("jiangli").GetComponent<Text>().text = "恭喜获得随机士兵:" + MainData.m_sSoldierKind[iSd].sKindName + " "+iGivenNum.ToString()+" 名";
			GameObject go = GameObject.Instantiate (gbtp);
			go.transform.SetParent (op_soldier.canvas_0.transform);
			FlyManJl fc = go.GetComponent<FlyManJl> ();
			fc.vFrom = from_start.GetComponent<RectTransform> ().anchoredPosition;
			fc.fValue = iGivenNum;
			//设置推进动画效果
			fc.istep = 0;
			// For example, a kind holding 250 gives a from value of 250 and, after the 100 are
			// added, a to value of 350.
			fc.ifrom = MainData.m_sSoldierKind [iSd].iCount;
			MainData.m_sSoldierKind[iSd].iCount += iGivenNum;
			fc.ito = MainData.m_sSoldierKind [iSd].iCount;
			fc.renshu = item0.Find("sd_num").gameObject;
			//增加士兵总数
			MainData.m_iMaxSd += iGivenNum;
			MainData.m_iMaxSdOld += iGivenNum;
			MainData.m_jsonInitTemp.sdNumber [iSd] = MainData.m_sSoldierKind [iSd].iCount.ToString ();
			Main.donotdes.SendMessage ("SaveDatabq_sd");
			InitFightMap.HpBack_renshu.GetComponent<Text> ().text = MainData.m_iMaxSd.ToString ();
			//更新最大士兵数量
			//把这些士兵加入到军队中去
			//添加该组
			int iLastCount = 0;
			int iFullCount = 0;
			int iOtherNum = 0;
			// Splits the grant into full groups of iGroupMax plus a remainder. With a maximum of
			// 30, 100 gives three groups of 30 and one of 10. A grant equal to the maximum becomes
			// a single remainder group.
			if (iGivenNum > MainData.iGroupMax) {
				iFullCount = iGivenNum / MainData.iGroupMax;
				iLastCount = iGivenNum - MainData.iGroupMax * iFullCount;
			} else {
				iLastCount = iGivenNum;
			}
			if(iFullCount > 0){
				for (int j = 0; j < iFullCount; j++) {
					// Each group fills slot iGroupCount, is added to both selection lists, and
					// then advances the count; the arrays must have a free slot.
					GroupIndexSel.m_sGroupIndexInfor[GroupIndexSel.iGroupCount].sName = MainData.m_sSoldierKind[iSd].sKindName;
					GroupIndexSel.m_sGroupIndexInfor[GroupIndexSel.iGroupCount].sTagName = MainData.m_sSoldierKind[iSd].sTagName;
					GroupIndexSel.m_sGroupIndexInfor[GroupIndexSel.iGroupCount].iCount = MainData.iGroupMax;
					GroupIndexSel.m_iSelIndex.Add (GroupIndexSel.iGroupCount);
					//加入MainData.m_iListGroup_sd
					MainData.m_iListGroup_sd.Add(GroupIndexSel.iGroupCount);
					GroupIndexSel.iGroupCount++;
				}
			}
			if(iLastCount > 0){
				GroupIndexSel.m_sGroupIndexInfor[GroupIndexSel.iGroupCount].sName = MainData.m_sSoldierKind[iSd].sKindName;
				GroupIndexSel.m_sGroupIndexInfor[GroupIndexSel.iGroupCount].sTagName = MainData.m_sSoldierKind[iSd].sTagName;
				GroupIndexSel.m_sGroupIndexInfor[GroupIndexSel.iGroupCount].iCount = iLastCount;
				GroupIndexSel.m_iSelIndex.Add (GroupIndexSel.iGroupCount);
				MainData.m_iListGroup_sd.Add(GroupIndexSel.iGroupCount);
				GroupIndexSel.iGroupCount++;
			}
		}else if(MainData.iAdsKind == 3){
			RectTransform rt2 = man_top.GetComponent<RectTransform> ();
			rt2.localPosition = new Vector3 (10000f, 0f, 0f);
			RectTransform rt = coin_top.GetComponent<RectTransform> ();
			rt.localPosition = new Vector3 (-535f, 405f, 0f);
			coin_top.transform.Find ("coin_num_jl").GetComponent<Text> ().text = MainData.iCoinsNum.ToString ();
			MainData.iCoinsNumShow = MainData.iCoinsNum;
			// With 40 new coins, the stored total rises by 80, while the label and fly value show
			// 120.
			jsonGlb.jsonTemp.sGlbData [0].numCoins += fightfinish.iNewCoins*2;
			Main.donotdes.SendMessage ("SaveDatabq_sd");
			transform.parent.Find("jiangli").GetComponent<Text>().text = "恭喜获得金币: " + (fightfinish.iNewCoins * 3).ToString();
			fightfinish.AdsBack.transform.Find ("ads_re_fight").gameObject.SetActive (false);
			fightfinish.AdsBack.transform.Find ("fenpei_proud_1").gameObject.SetActive (true);
			fightfinish.AdsBack.transform.Find ("Back_MainMap").GetComponent<RectTransform> ().localPosition = new Vector3 (10000.0f, 0.0f, 0.0f);
			fightfinish.AdsBack.transform.Find ("fenpei_proud_1").GetComponent<RectTransform> ().localPosition = new Vector3 (10000.0f, 0.0f, 0.0f);
			// Both buttons are first moved to x 10000, then only the one for this state is placed
			// at (596, -370).
			if (MainData.iCityOldState == 1) {
				//第一关不属于战场，有自己的事件回调
				fightfinish.AdsBack.transform.Find ("Back_MainMap").GetComponent<RectTransform> ().localPosition = new Vector3 (596.0f, -370.0f, 0.0f);
			} else {
				fightfinish.AdsBack.transform.Find ("fenpei_proud_1").GetComponent<RectTransform> ().anchoredPosition = new Vector3 (596.0f, -370.0f, 0.0f);
			}
			//初始化数字起点
			GameObject go = GameObject.Instantiate (fly_coins_text);
			go.transform.SetParent (op_soldier.canvas_0.transform);
			FlyCoinsJL fc = go.GetComponent<FlyCoinsJL> ();
			fc.vFrom = from_start.GetComponent<RectTransform> ().anchoredPosition;
			fc.fValue = fightfinish.iNewCoins*3;
			//初始化总动画效果
			fc.renshu = coin_top.transform.Find ("coin_num_jl").gameObject;
			fc.istep = 0;
			// The fly text counts from the coin total shown before this grant up to the saved
			// total.
			fc.ifrom = MainData.iCoinsNumShow;
			fc.ito = jsonGlb.jsonTemp.sGlbData [0].numCoins;
		}
	}
	void StartEffectColor(){
		iShowOkStep = 0;
		backColorSel = GetComponent<Text> ().color;
		// Red tint: full red with green and blue at 9 of 255.
		GetComponent<Text> ().color = new Color (255/(float)(255), 9/(float)(255), 9/(float)(255));
		iKind = 1;
	}
	// Update is called once per frame
	void Update () {
		if (iShowOkStep == 0) {
			fShowOkStepCt += Time.deltaTime;
			// Grows from the current scale to 1.8. At 60 fps each frame adds about 0.167, so
			// starting from 1.0 takes 5 frames.
			if (fShowOkStepCt > 0.008f) {
				fShowOkStepCt = 0f;
				fShowOkSc += Time.deltaTime * 10f;
				GetComponent<RectTransform> ().localScale = new Vector3 (fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.8f) {
					GetComponent<RectTransform> ().localScale = new Vector3 (1.8f, 1.8f, 1.8f);
					iShowOkStep = 1;
					fShowOkStepCt = 0f;
				}
			}
		}
		if (iShowOkStep == 1) {
			fShowOkStepCt += Time.deltaTime;
			if (fShowOkStepCt > 0.01f) {
				fShowOkStepCt = 0f;
				fShowOkSc -= Time.deltaTime * 10f;
				GetComponent<RectTransform> ().localScale = new Vector3 (fShowOkSc, fShowOkSc, fShowOkSc);
				// Clamps at 0.6. A colour pop turns the Text white at this point, before the
				// regrow.
				if (fShowOkSc < 0.6f) {
					if (iKind == 1) {
						GetComponent<Text> ().color = Color.white;
					}
					GetComponent<RectTransform> ().localScale = new Vector3 (0.6f, 0.6f, 0.6f);
					iShowOkStep = 2;
					fShowOkStepCt = 0f;
				}
			}
		}
		if (iShowOkStep == 2) {
			fShowOkStepCt += Time.deltaTime;
			if (fShowOkStepCt > 0.008f) {
				fShowOkStepCt = 0f;
				// Regrows at half speed until past 1.1, then snaps to 1.0 and returns to idle.
				fShowOkSc += Time.deltaTime * 5f;
				GetComponent<RectTransform> ().localScale = new Vector3 (fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.1f) {
					GetComponent<RectTransform> ().localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					iShowOkStep = 10;
					fShowOkStepCt = 0f;
				}
			}
		}
	}
}
