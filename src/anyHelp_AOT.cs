/// <summary>
/// Drives small UI reward and feedback effects in a Unity scene: a reward popup that grants a
/// random soldier bonus and launches a flying icon, several scale pulse animations, a flashing grid
/// cell and a per-group battle voice player. Each effect is a MonoBehaviour whose Update runs a
/// step-numbered state machine. A start method sets the step to 0, and the machine parks on a step
/// no branch handles (10, 5 or 100) when finished. Steps are gated by a seconds accumulator and
/// sized by Time.deltaTime, so the pace follows frame time. State is shared with the rest of the
/// program through static fields on MainData, Main, TouchManager and op_soldier, and through the
/// two static GameObjects looked up here.
/// </summary>
public class scaleADGUiEffect_grid : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Seconds accumulated since the last animation step; Update only changes the scale once this
	/// passes the phase's gate (0.008 s or 0.01 s), then resets it to 0.
	/// </summary>
	private float fShowOkStepCt;
	/// <summary>
	/// Current uniform scale. Start sets it to 1.0 and StartEffect never resets it, so a replay
	/// begins from the value the previous run ended at, just above 1.1.
	/// </summary>
	private float fShowOkSc;
	public UnityEngine.Color backColorSel;
	/// <summary>
	/// Static, so every instance shares it and the last Start to run decides which object it holds;
	/// StartEffect reads its children by order and by name.
	/// </summary>
	public static UnityEngine.GameObject man_top; //实现位移的对象
	public static UnityEngine.GameObject coin_top; //实现位移的对象
	private UnityEngine.GameObject gbtp;
	private UnityEngine.GameObject from_start;
	private UnityEngine.GameObject sdName;
	private UnityEngine.GameObject fly_coins_text;
	private UnityEngine.AudioSource m_AudioSource;
	/// <summary>
	/// 0 for a scale-only run, 1 after StartEffectColor, which makes the end of the shrink phase
	/// turn the Text white.
	/// </summary>
	private int iKind;
	/// <summary>
	/// GameObject.Find returns only active objects, so any object inactive at this moment stays
	/// null here and later use of it throws.
	/// </summary>
	void Start()
	{
		fShowOkSc = 1.0f;
		iKind = 0;
		man_top = UnityEngine.GameObject.Find("man_top");
		gbtp = UnityEngine.GameObject.Find("fly_man_text_1");
		coin_top = UnityEngine.GameObject.Find("coin_top");
		from_start = UnityEngine.GameObject.Find("from_start");
		sdName = UnityEngine.GameObject.Find("sdName");
		fly_coins_text = UnityEngine.GameObject.Find("fly_coins_text");
		m_AudioSource = GetComponent<UnityEngine.AudioSource>();
	}
	/// <summary>
	/// Plays a sound, restarts the scale pulse and grants the reward. Every child of man_top is
	/// filled from MainData.m_sSoldierKind by child order, so that list needs at least as many
	/// entries as man_top has children.
	/// </summary>
	public void StartEffect()
	{
		// Step 0 restarts the pulse in Update; iKind 0 leaves the Text color alone.
		iShowOkStep = 0;
		iKind = 0;
		MainData.iAdsKind = 2;
		m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/kuorong", typeof(UnityEngine.AudioClip));
		m_AudioSource.Play();
		if (MainData.iAdsKind == 2)
		{
			int i = 0;
			foreach (UnityEngine.Transform trans in scaleADGUiEffect_grid.man_top.transform)
			{
				UnityEngine.GameObject jlItem = trans.gameObject;
				UnityEngine.Sprite spriteKind = UnityEngine.Resources.Load("image/jl_rand/bg_icon_" + MainData.m_sSoldierKind[i].sTagName, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
				jlItem.transform.Find("sd_icon").GetComponent<UnityEngine.UI.Image>().sprite = spriteKind;
				jlItem.transform.Find("sdName").GetComponent<UnityEngine.UI.Text>().text = MainData.m_sSoldierKind[i].sKindName;
				jlItem.transform.Find("sd_num").GetComponent<UnityEngine.UI.Text>().text = MainData.m_sSoldierKind[i].iCount.ToString();
				i++;
			}
			int iYZPSdNum = 100;
			// Random.Range with int bounds excludes the maximum, so rand_i is 0 to 4 and a child
			// named jl_0 to jl_4 must exist under man_top, or trans_yzp is null.
			int rand_i = UnityEngine.Random.Range(0, 5);
			UnityEngine.Transform trans_yzp = scaleADGUiEffect_grid.man_top.transform.Find("jl_" + rand_i);
			// The coin panel is pushed far off-screen to x 10000 instead of being deactivated, so
			// only the soldier panel shows.
			scaleADGUiEffect_grid.coin_top.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000, 0, 0);
			trans_yzp.Find("sd_num").GetComponent<UnityEngine.UI.Text>().text = MainData.m_sSoldierKind[rand_i].iCount.ToString();
			UnityEngine.Sprite spriteGiven = UnityEngine.Resources.Load("image/jl_rand/bg_icon_" + MainData.m_sSoldierKind[rand_i].sTagName, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
			trans_yzp.Find("sd_icon").GetComponent<UnityEngine.UI.Image>().sprite = spriteGiven;
			transform.parent.Find("jiangli").GetComponent<UnityEngine.UI.Text>().text = "恭喜获得随机士兵:" + MainData.m_sSoldierKind[rand_i].sKindName + " " + iYZPSdNum.ToString() + " 名";
			// A fresh copy of the fly_man_text_1 template is made on each call and parented to the
			// canvas; FlyManJl receives the start position, the amount and the label to update.
			UnityEngine.GameObject flyText = UnityEngine.Object.Instantiate(gbtp);
			flyText.transform.SetParent(TouchManager.Canvas.transform);
			flyText.GetComponent<UnityEngine.UI.Image>().sprite = spriteGiven;
			FlyManJl flyMan = flyText.GetComponent<FlyManJl>();
			flyMan.vFrom = from_start.GetComponent<UnityEngine.RectTransform>().anchoredPosition;
			flyMan.fValue = iYZPSdNum;
			flyMan.istep = 0;
			// ifrom is read before the count is raised and ito after it, so the animation runs
			// from the old to the new count; e.g. a count of 250 gives ifrom 250 and ito 350.
			flyMan.ifrom = MainData.m_sSoldierKind[rand_i].iCount;
			MainData.m_sSoldierKind[rand_i].iCount += iYZPSdNum;
			flyMan.ito = MainData.m_sSoldierKind[rand_i].iCount;
			flyMan.renshu = trans_yzp.Find("sd_num").gameObject;

			// The same 100 is added to the overall soldier totals so they stay in step with the
			// per-kind count.
			MainData.m_iMaxSd += iYZPSdNum;
			MainData.m_iMaxSdOld += iYZPSdNum;
			MainData.iYzpSd += iYZPSdNum;

			// The saved JSON data holds counts as strings, so the new total is written back in
			// that form before SaveDatabq_sd is sent.
			MainData.m_jsonInitTemp.sdNumber[rand_i] = MainData.m_sSoldierKind[rand_i].iCount.ToString();
			// A Unity object tests false when it is null or destroyed, so each label is updated
			// only if it exists in the current scene.
			if (TouchManager.yzp_num) TouchManager.yzp_num.GetComponent<UnityEngine.UI.Text>().text = MainData.iYzpSd.ToString();
			if (TouchManager.num_wzp_ask) TouchManager.num_wzp_ask.GetComponent<UnityEngine.UI.Text>().text = MainData.iYzpSd.ToString();
			if (TouchManager.num_enm_ask) TouchManager.num_enm_ask.GetComponent<UnityEngine.UI.Text>().text = MainData.m_iMaxenmSd.ToString();
			Main.donotdes.SendMessage("SaveDatabq_sd");
			MainData.iCubeManMax += iYZPSdNum;
			// fPb is the unfilled share of the bar: e.g. iCubeManMax 300 against MAX_VALUE 1000
			// gives 0.7. Both sides are cast to float to avoid integer division, and
			// Image.fillAmount clamps results outside 0 to 1.
			float fPb = 1.0f - (float)MainData.iCubeManMax / (float)Main.MAX_VALUE;
			if (Main.UnEnbl_pro_center) Main.UnEnbl_pro_center.GetComponent<UnityEngine.UI.Image>().fillAmount = fPb;
		}
		else
		{
			scaleADGUiEffect_grid.man_top.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(10000, 0, 0);
			scaleADGUiEffect_grid.coin_top.GetComponent<UnityEngine.RectTransform>().localPosition = new UnityEngine.Vector3(-549.2f, 415, 0);
			scaleADGUiEffect_grid.coin_top.transform.Find("coin_num_jl").GetComponent<UnityEngine.UI.Text>().text = MainData.iCoinsNum.ToString();
			MainData.iCoinsNumShow = MainData.iCoinsNum;
			jsonGlb.jsonTemp.sGlbData[0].numCoins += fightfinish.iNewCoins*2;
			Main.donotdes.SendMessage("SaveDatabq_sd");
			transform.parent.Find("jiangli").GetComponent<UnityEngine.UI.Text>().text = "恭喜获得金币: " + (fightfinish.iNewCoins * 3).ToString();
			UnityEngine.GameObject flyText = UnityEngine.Object.Instantiate(fly_coins_text);
			flyText.transform.SetParent(op_soldier.canvas_0.transform);
			FlyCoinsJL flyCoins = flyText.GetComponent<FlyCoinsJL>();
			flyCoins.vFrom = from_start.GetComponent<UnityEngine.RectTransform>().anchoredPosition;
			flyCoins.fValue = fightfinish.iNewCoins * 3;
			flyCoins.renshu = scaleADGUiEffect_grid.coin_top.transform.Find("coin_num_jl").gameObject;
			flyCoins.istep = 0;
			flyCoins.ifrom = MainData.iCoinsNumShow;
			flyCoins.ito = jsonGlb.jsonTemp.sGlbData[0].numCoins;
		}
	}
	/// <summary>
	/// Closes the ad popup: plays a tip sound, clears the pause flag and moves Main.AdsBack
	/// off-screen to x 10000 rather than disabling it.
	/// </summary>
	public void hideADS()
	{
		m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/tip_5", typeof(UnityEngine.AudioClip));
		m_AudioSource.Play();
		MainData.bGamePause = false;
		Main.AdsBack.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(10000, 0, 0);
	}
	/// <summary>
	/// Restarts the pulse with the Text turned red (1, 9/255, 9/255) after storing its old color in
	/// backColorSel. Private and not called in this class, so other objects reach it only through
	/// Unity's by-name messages.
	/// </summary>
	private void StartEffectColor()
	{
		iShowOkStep = 0;
		backColorSel = GetComponent<UnityEngine.UI.Text>().color;
		GetComponent<UnityEngine.UI.Text>().color = new UnityEngine.Color(1.0f, 0x09 / 255.0f, 0x09 / 255.0f);
		iKind = 1;
	}
	/// <summary>
	/// Starts at 10, a value no phase handles, so Update does nothing until a start method sets 0.
	/// </summary>
	private int iShowOkStep = 10;
	void Update()
	{
		// Grow phase. At 60 fps deltaTime is about 0.0167 s, above the 0.008 s gate, so each frame
		// adds about 0.167; 1.0 passes 1.8 in about five frames, where the shown scale is clamped
		// to 1.8.
		if (iShowOkStep == 0)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.008f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc += UnityEngine.Time.deltaTime * 10;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.8f)
				{
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.8f, 1.8f, 1.8f);
					iShowOkStep = 1;
					fShowOkStepCt = 0.0f;
				}
			}
		} 
		// The phases are separate ifs, not else-ifs, so the frame that ends one phase also runs
		// the next phase's first step whenever deltaTime alone passes its gate.
		if (iShowOkStep == 1)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.01f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc -= UnityEngine.Time.deltaTime * 10;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc < 0.6f)
				{
					if (iKind == 1) GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Color.white;
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(0.6f, 0.6f, 0.6f);
					iShowOkStep = 2;
					fShowOkStepCt = 0.0f;
				}
			}
		}

		// Overshoot phase: grows from the 0.6 floor past 1.1, then snaps the shown scale to 1.0
		// and parks on step 10, while fShowOkSc keeps its value above 1.1.
		if (iShowOkStep == 2)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.008f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc += UnityEngine.Time.deltaTime * 5;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.1f)
				{
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
					iShowOkStep = 10;
					fShowOkStepCt = 0.0f;
				}
			}
		}
	}
}
/// <summary>
/// Runs the same three-phase pulse as the reward popup (up to 1.8, down to 0.6, past 1.1, rest at
/// 1.0), with no reward logic; its start methods are private and reached only through Unity
/// messaging.
/// </summary>
public class scaleBIGUiEffect : UnityEngine.MonoBehaviour
{
	private float fShowOkStepCt;
	private float fShowOkSc;
	public UnityEngine.Color backColorSel;
	private int iKind;
	void Start()
	{
		fShowOkSc = 1.0f;
		iKind = 0;
	}
	private void StartEffect()
	{
		iShowOkStep = 0;
		iKind = 0;
	}
	private void StartEffectColor()
	{
		iShowOkStep = 0;
		backColorSel = GetComponent<UnityEngine.UI.Text>().color;
		GetComponent<UnityEngine.UI.Text>().color = new UnityEngine.Color(1.0f, 0x09 / 255.0f, 0x09 / 255.0f);
		iKind = 1;
	}
	/// <summary>
	/// Image variant: makes the Image opaque white during the pulse, and iKind 2 sets it to black
	/// at alpha 143/255 when the shrink phase ends.
	/// </summary>
	private void StartEffectColor_0()
	{
		iShowOkStep = 0;
		backColorSel = GetComponent<UnityEngine.UI.Image>().color;
		GetComponent<UnityEngine.UI.Image>().color = new UnityEngine.Color(1.0f, 1.0f, 1.0f,1.0f);
		iKind = 2;
	}
	private int iShowOkStep = 10;
	void Update()
	{
		if (iShowOkStep == 0)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.008f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc += UnityEngine.Time.deltaTime * 10;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.8f)
				{
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.8f, 1.8f, 1.8f);
					iShowOkStep = 1;
					fShowOkStepCt = 0.0f;
				}
			}
		}
		if (iShowOkStep == 1)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.01f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc -= UnityEngine.Time.deltaTime * 10;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc < 0.6f)
				{
					if (iKind == 1) GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Color.white;
					if (iKind == 2) GetComponent<UnityEngine.UI.Image>().color = new UnityEngine.Color(0,0,0,143f/255.0f);
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(0.6f, 0.6f, 0.6f);
					iShowOkStep = 2;
					fShowOkStepCt = 0.0f;
				}
			}
		}
		
		if (iShowOkStep == 2)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.008f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc += UnityEngine.Time.deltaTime * 5;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.1f)
				{
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
					iShowOkStep = 10;
					fShowOkStepCt = 0.0f;
				}
			}
		}
	}
}
/// <summary>
/// Runs a gentler pulse: rate 5 instead of 10, peaking at 1.2 and dipping to 0.8 before settling at
/// 1.0.
/// </summary>
public class scaleUiEffect : UnityEngine.MonoBehaviour
{
	private float fShowOkStepCt;
	private float fShowOkSc;
	public UnityEngine.Color backColorSel;
	private int iKind;
	void Start()
	{
		fShowOkSc = 1.0f;
		iKind = 0;
	}
	private void StartEffect()
	{
		iShowOkStep = 0;
		iKind = 0;
	}
	private void StartEffectColor()
	{
		iShowOkStep = 0;
		backColorSel = GetComponent<UnityEngine.UI.Text>().color;
		GetComponent<UnityEngine.UI.Text>().color = new UnityEngine.Color(1.0f, 0x09 / 255.0f, 0x09 / 255.0f);
		iKind = 1;
	}
	private int iShowOkStep = 10;
	void Update()
	{
		if (iShowOkStep == 0)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			// The first phase uses a 0.012 s gate; at 60 fps each frame still passes it and adds
			// about 0.083, so 1.0 rises past 1.2 in three steps (1.083, 1.167, 1.25).
			if (fShowOkStepCt > 0.012f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc += UnityEngine.Time.deltaTime * 5;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.2f)
				{
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.2f, 1.2f, 1.2f);
					iShowOkStep = 1;
					fShowOkStepCt = 0.0f;
				}
			}
		} 
		if (iShowOkStep == 1)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.01f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc -= UnityEngine.Time.deltaTime * 5;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc < 0.8f)
				{
					if (iKind == 1) GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Color.white;
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(0.8f, 0.8f, 0.8f);
					iShowOkStep = 2;
					fShowOkStepCt = 0.0f;
				}
			}
		}
		
		if (iShowOkStep == 2)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.01f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc += UnityEngine.Time.deltaTime * 5;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.1f)
				{
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
					iShowOkStep = 10;
					fShowOkStepCt = 0.0f;
				}
			}
		}
	}
}
/// <summary>
/// Show and hide animation for a window: it grows past 1.1 and settles at 1.0, then either stays
/// (step 100) or, when bHide is set, waits, pops out to 1.3, shrinks and moves off-screen, ending
/// on step 5.
/// </summary>
public class scaleWinEffect : UnityEngine.MonoBehaviour
{
	private float fShowOkStepCt;
	private float fShowOkSc;
	public UnityEngine.Color backColorSel;
	/// <summary>
	/// Set by the start method that ran, and read only when the settle phase ends to choose step 2
	/// (hide after a wait) or step 100 (stay shown).
	/// </summary>
	private bool bHide;
	void Start()
	{
		fShowOkSc = 1.0f;
	}
	/// <summary>
	/// The 0.3 scale is seen only until the first step, because phase 0 then writes fShowOkSc,
	/// which is 1.0 on the first run and 0.9 after any earlier run.
	/// </summary>
	private void StartEffect()
	{
		bHide = false;
		iShowOkStep = 0;
		GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(0.3f, 0.3f, 0.3f);
	}
	/// <summary>
	/// Accepted only from step 5 (already hidden) or 10 (never started); calls while running or
	/// after a plain show (step 100) are ignored. Starting from 0.9, it first grows to 1.1 and
	/// settles before the 2 s wait and the hide.
	/// </summary>
	private void StartEffectHide()
	{
		if (iShowOkStep == 5 || iShowOkStep == 10)
		{
			bHide = true;
			iShowOkStep = 0;
			fShowOkSc = 0.9f;
			GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(0.3f, 0.3f, 0.3f);
		}
	}
	/// <summary>
	/// Skips the pop-in: step 30 waits 0.5 s, then enters the shrink phase from 0.9. Its first step
	/// already drops below 0.9 (e.g. 0.9 - 0.0167 * 5 = 0.817), so the window leaves the screen
	/// right after the wait.
	/// </summary>
	private void StartEffectHide_0()
	{
		bHide = true;
		iShowOkStep = 30;
		fShowOkSc = 0.9f;
		GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(0.3f, 0.3f, 0.3f);
	}
	private void StartEffectColor()
	{
		iShowOkStep = 0;
		backColorSel = GetComponent<UnityEngine.UI.Text>().color;
		GetComponent<UnityEngine.UI.Text>().color = new UnityEngine.Color(1.0f, 0x09 / 255.0f, 0x09 / 255.0f);
	}
	/// <summary>
	/// Starts at 10, which StartEffectHide accepts as an idle state and which Update has no branch
	/// for.
	/// </summary>
	private int iShowOkStep = 10;
	void Update()
	{
		if (iShowOkStep == 0)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.012f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc += UnityEngine.Time.deltaTime * 2;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.1f)
				{
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.1f, 1.1f, 1.1f);
					iShowOkStep = 1;
					fShowOkStepCt = 0.0f;
				}
			}
		} 
		if (iShowOkStep == 1)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.01f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc -= UnityEngine.Time.deltaTime * 2;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				// Below 1.0 the shown scale snaps to 1.0, while fShowOkSc drops to 0.9, so the
				// step 3 pop-out starts from below the resting size.
				if (fShowOkSc < 1.0f)
				{
					fShowOkSc = 0.9f;
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
					if (bHide)
					{
						iShowOkStep = 2;
					}
					else
					{
						iShowOkStep = 100;
					}
					fShowOkStepCt = 0.0f;
				}
			}
		}
		if (iShowOkStep == 2) //wait
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 2.0f)
			{
				fShowOkStepCt = 0.0f;
				iShowOkStep = 3;
			}
		}
		if (iShowOkStep == 30) //wait
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.5f)
			{
				fShowOkStepCt = 0.0f;
				iShowOkStep = 4;
			}
		}
		if (iShowOkStep == 3)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.01f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc += UnityEngine.Time.deltaTime * 5;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.3f)
				{
					// Reset to 1.0 so step 4 shrinks from 1.0 down past 0.9.
					fShowOkSc = 1.0f;
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
					iShowOkStep = 4;
					fShowOkStepCt = 0.0f;
				}
			}
		}
		if (iShowOkStep == 4)
		{
			fShowOkStepCt += UnityEngine.Time.deltaTime;
			if (fShowOkStepCt > 0.01f)
			{
				fShowOkStepCt = 0.0f;
				fShowOkSc -= UnityEngine.Time.deltaTime * 5;
				GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc < 0.9f)
				{
					fShowOkSc = 0.9f;
					GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
					// Hidden by moving far off to x 10000, not by deactivating; no start method in
					// this class changes anchoredPosition.
					GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(10000,1,1);
					iShowOkStep = 5;
					fShowOkStepCt = 0.0f;
				}
			}
		}
	}
}
public class GridSub : UnityEngine.MonoBehaviour
{
	public UnityEngine.Camera cam;
	private bool battackdir;
	private float timeHit;
	private UnityEngine.Color oldColor;
	private float fCountFlash;
	private UnityEngine.Color sColorYL = new UnityEngine.Color(253f / 255.0f, 177f / 255.0f, 0f);
	public bool m_bFlash;
	public float m_fFlashMAX = 1.0f;

	/// <summary>
	/// Caches the starting color so the flash can return to it. Renderer.material gives this
	/// renderer its own material instance, so the flashing does not change other objects that share
	/// the asset.
	/// </summary>
	void Start()
	{
		oldColor = gameObject.GetComponent<UnityEngine.Renderer>().material.color;
	}

	void Update()
	{
		// Swaps the color every m_fFlashMAX seconds; the first swap sets sColorYL because
		// battackdir starts false. Clearing m_bFlash stops the swapping and leaves whichever color
		// was set last.
		if (m_bFlash)
		{
			fCountFlash += UnityEngine.Time.deltaTime;
			if (fCountFlash > m_fFlashMAX)
			{
				fCountFlash = 0.0f;
				if (battackdir) GetComponent<UnityEngine.Renderer>().material.color = oldColor;
				else GetComponent<UnityEngine.Renderer>().material.color = sColorYL;
				battackdir = !battackdir;
			}
		}
	}
}
public class GroupAudio : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Static, so all instances share one source, and the last instance to run Start replaces it
	/// with its own AudioSource.
	/// </summary>
	public static UnityEngine.AudioSource m_AudioSource;
	public int iGroupIndex;
	private float fCheckState;
	/// <summary>
	/// Set from outside: 0 or 1 starts a delayed reply (after 1.5 s or 5 s), -1 means none; it
	/// returns to -1 once the delay runs out.
	/// </summary>
	public int iPlayKind = -1;
	private int iPlayIndexOld;
	private float fAnsowCount;
	void Start()
	{
		m_AudioSource = GetComponent<UnityEngine.AudioSource>();
		iPlayKind = -1;
	}
	void Update()
	{
		if (iPlayKind == 0)
		{
			fAnsowCount += UnityEngine.Time.deltaTime;
			if (fAnsowCount > 1.5f)
			{
				fAnsowCount = 0.0f;
				iPlayKind = -1;
				if (m_AudioSource && m_AudioSource.isPlaying == false)
				{
					m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/fight_cmd/ansower_" + UnityEngine.Random.Range(0, 1).ToString(), typeof(UnityEngine.AudioClip));
					m_AudioSource.Play();
				}
				// Here the saved index is written back even when the source was busy, while the
				// case-1 branch below writes it back only when its clip played.
				op_soldier.sGroupState[iGroupIndex].iPlayAdIndex = iPlayIndexOld;
			}
		}

		if (iPlayKind == 1)
		{
			fAnsowCount += UnityEngine.Time.deltaTime;
			if (fAnsowCount > 5.0f)
			{
				fAnsowCount = 0.0f;
				iPlayKind = -1;
				if (m_AudioSource.isPlaying == false)
				{
					m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/fight_cmd/ansower_" + UnityEngine.Random.Range(0, 1).ToString(), typeof(UnityEngine.AudioClip));
					m_AudioSource.Play();
					op_soldier.sGroupState[iGroupIndex].iPlayAdIndex = iPlayIndexOld;
				}
			}
		}
		// Once a second, a group whose iPlayAdIndex is 2 gets the attack clip if nothing is
		// playing; iPlayIndexOld records that value, which the reply branches later restore.
		fCheckState += UnityEngine.Time.deltaTime;
		if (fCheckState > 1.0f)
		{
			fCheckState = 0.0f;
			if (op_soldier.sGroupState[iGroupIndex].iPlayAdIndex == 2 && m_AudioSource && m_AudioSource.isPlaying == false)
			{
				m_AudioSource.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("audio/fight_cmd/fight_attch", typeof(UnityEngine.AudioClip));
				m_AudioSource.Play();
				iPlayIndexOld = op_soldier.sGroupState[iGroupIndex].iPlayAdIndex;
			}
		}
	}
}
