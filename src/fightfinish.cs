/*
 * Runs the end-of-battle flow for a fight scene as a frame-driven state machine held in the static
 * iStep. While the fight runs, Update checks both sides' soldier counts every two seconds. A win
 * shows a first result panel with fireworks, and iknow then moves the flow on to build the full
 * victory screen; a loss shows the defeat screen at once. Both paths work out experience and coins
 * from the two sides' levels and losses, count them up on screen with a DOTween sequence, add them
 * to the global save data and ask Main.donotdes to save. Awake must find the scene objects before
 * Start and Update use them.
 */
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;
/// <summary>
/// Steps held in iStep: 0 watches the fight, 1 waits on the first result panel, 3 builds the
/// victory screen, 7 waits half a second and then starts the counters, 8 waits for the coin counter
/// to finish. Step 9 has no handler, so the flow stops there.
/// </summary>
public class fightfinish : MonoBehaviour  {

	/// <summary>
	/// Timer shared by steps 7 and 8. Each step resets it to zero when it fires, and Start sets it
	/// to 0 before any step reads it.
	/// </summary>
	private float fys=-1f;
	private GameObject result_bg;
	private 	int iShowResult = 0;
	/// <summary>
	/// Unpaused time since the last result check. It is reset once it passes 2 seconds.
	/// </summary>
	private float fCheckResult= 0f;
	/// <summary>
	/// Found in Awake, and looked up again in step 3 or on a loss if it is null by then.
	/// </summary>
	public static GameObject fight_result;
	GameObject player;
	GameObject enm;
	GameObject city_name;
	public static int iStep;
	int newHpValue=0;
	/// <summary>
	/// Holds the counting tweens. OnDestroy kills it.
	/// </summary>
	private Sequence mScoreSequence;
	private bool bStarCt= false;
	private AudioSource m_AudioSource;
	GameObject susscesFireWork;
	GameObject result_first;
	/// <summary>
	/// Coins awarded by the latest result. Step 8 compares the coin counter text against it to know
	/// when counting is done.
	/// </summary>
	public static int iNewCoins = 0;
	GameObject win_infor_ext;
	public static GameObject AdsBack;
	public static GameObject Sun_Shines_02;
	GameObject ads_re_fight_time;
	public static GameObject ads_re_fight;
	GameObject ads_re_gd3;
	public static GameObject CanvasFlag;
	GameObject hp_icon;
	GameObject gd_icon;
	public static GameObject fenpei_proud;
	GameObject Back_MainMap;
	GameObject gbpro;
	GameObject jiacheng;
	public static GameObject mission_text;
	public static GameObject Close_fight;
    /// <summary>
    /// Relies on Awake having filled fight_result and result_bg, since Unity runs Awake before
    /// Start. The result panels are parked far off-screen by position rather than deactivated, and
    /// later steps show them by setting a position back on screen.
    /// </summary>
    void Start () {
		susscesFireWork = GameObject.Find("susscesFireWork");
		AdsBack = GameObject.Find("AdsBack");
		iShowResult = 0;
		fys = 0f;

		iStep = 0;
		bStarCt = false;
		jiacheng = GameObject.Find("jiacheng");

		result_first = GameObject.Find("result_first");
		fight_result.transform.Find("mask_lay").gameObject.SetActive(false);
		result_first.GetComponent<RectTransform>().anchoredPosition = new Vector3(100000f,0f,0f);
		jiacheng.GetComponent<RectTransform>().anchoredPosition = new Vector3(-10000f,0f,0f);
		win_infor_ext = result_bg.transform.Find("win_infor_ext").gameObject;
	}
	/// <summary>
	/// GameObject.Find only returns active objects, so Sun_Shines_02 is found first and deactivated
	/// only afterwards. Every other object looked up here must also be active when the scene loads.
	/// </summary>
	void Awake() {

		Sun_Shines_02 = GameObject.Find("Sun_Shines_02");
		Sun_Shines_02.SetActive(false);
			// With auto kill off, the sequence stays alive after it completes, so OnDestroy can
			// still Kill it.
			mScoreSequence = DOTween.Sequence();
        mScoreSequence.SetAutoKill(false);


		ads_re_fight_time = GameObject.Find("ads_re_fight_time");
		ads_re_fight = GameObject.Find("ads_re_fight_0");
		ads_re_gd3 = GameObject.Find("ads_re_gd3");
		CanvasFlag = GameObject.Find("CanvasFlag");
		hp_icon = GameObject.Find("hp_icon");
		gd_icon = GameObject.Find("gd_icon");


		fight_result = GameObject.Find("fight_result");
		Back_MainMap = GameObject.Find("Back_MainMap_0");
		fenpei_proud = GameObject.Find("fenpei_proud_0");
		gbpro = GameObject.Find("process");
		result_bg = GameObject.Find("result_bg");
		mission_text = GameObject.Find("mission_text");
		Close_fight = GameObject.Find("Close_fight");
	}
	void OnDestroy() {
		mScoreSequence.Kill();
	}
	/// <summary>
	/// Each of these three handlers forwards to Main.donotdes by message name, with ad_0 to ad_2
	/// sending OnClick_0 to OnClick_2.
	/// </summary>
	public void ad_0() {
    	Main.donotdes.SendMessage("OnClick_0");
    }
	public void ad_1() {
    	Main.donotdes.SendMessage("OnClick_1");
    }
	public void ad_2() {
    	Main.donotdes.SendMessage("OnClick_2");
    }
	/// <summary>
	/// Moves the five result buttons to x 10000, off-screen, at one shared y. Both the win and the
	/// loss path call it first, then bring back only the buttons that outcome needs.
	/// </summary>
	public void reset () {
		ads_re_fight.GetComponent<RectTransform>().anchoredPosition =new Vector2(10000f,-392.3f);
		ads_re_gd3.GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f,-392.3f);
		ads_re_fight_time.GetComponent<RectTransform>().anchoredPosition =new Vector2(10000f,-392.3f);
		Back_MainMap.GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f,-392.3f);
		fenpei_proud.GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f,-392.3f);

	}
	/// <summary>
	/// Advances the flow only from step 1 to step 3, where the next Update builds the victory
	/// screen. From any other step it just hides the first result panel and the sun-shine effect.
	/// </summary>
	public void iknow () {
		if (iStep ==1)
		{
			iStep = 3;
		}
			result_first.GetComponent<RectTransform>().anchoredPosition = new Vector3(100000f,0f,0f);
			Sun_Shines_02.SetActive(false);
	}
	/// <summary>
	/// Steps 7, 8 and 3 are handled before the pause and bFinishFight guards, so they keep running
	/// after the fight is flagged finished; the guards stop only the step 0 check. When iknow sets
	/// step 3, the step 7 test has already been passed over that frame, so counting starts on a
	/// later frame.
	/// </summary>
	void Update(){
		if( iStep == 7)
		{
			fys = fys+Time.deltaTime;
			if (fys > 0.5f) {
				// Step 8 is set before the rewards are worked out, so this block runs only once
				// per result.
				iStep = 8;

				int iGiveHp = 0;
				fys = 0f;
				int iHpOld = 0;
				InitFightMap.Fight_AudioSource.Stop();
				if (GroupAudio.m_AudioSource) {
					GroupAudio.m_AudioSource.Stop();
				}
				int iLvGap,iLvCoins,iKillCoins,iLvAdd;
				// If the enemy is below the player's level, XP is iLeveEnm divided by the level
				// gap, times 2, using integer division, with a minimum of 2. Coins take 700 off
				// per level of gap. Example: player 10, enemy 6 gives gap 4, 6/4 = 1, XP 2; coins
				// are 6*500 - 2800 + 0 = 200.
				if (MainData.iLeveEnm<MainData.iLeve)
				{
					iLvGap = MainData.iLeve - MainData.iLeveEnm;
					iLvCoins = (MainData.iLeveEnm - MainData.iLeve)*700 ;
					iKillCoins = 0;

					newHpValue = MainData.iLeveEnm /iLvGap *2;
					 if (newHpValue <2)
					{
						newHpValue= 2;

					}
					jiacheng.transform.Find("base").GetComponent<Text>().text = "基础经验: "+newHpValue.ToString();
					jiacheng.transform.Find("killenm").GetComponent<Text>().text ="杀敌加成: "+ 0.ToString();
					jiacheng.transform.Find("level").GetComponent<Text>().text = "等级加成: "+0.ToString() ;
				}
				else
				{
					// Enemy losses minus player losses, each counted as the old total minus the
					// current one. Example: enemy 500 to 200 and player 300 to 200 gives 300 - 100
					// = 200.
					int iKillGap = (MainData.m_iMaxenmSdOld - MainData.m_iMaxenmSd)-  (MainData.m_iMaxSdOld - MainData.m_iMaxSd);
					// Example with enemy level 5, player level 3 and iKillGap 200: iLvAdd is 8 and
					// iLvGap is 300/10 = 30, so XP is 5*4 + 8 + 30 = 58. Coins are 5*500 + 1200 +
					// 120 = 3820. iLvGap is floored at 0 once iKillGap drops below -100.
					if (MainData.iCityOldState == 1)
					{
						iLvCoins = (MainData.iLeveEnm - MainData.iLeve)*600 ;
						iKillCoins = (1000+iKillGap)/ 10;

						iLvAdd = (MainData.iLeveEnm - MainData.iLeve)*4;
						iLvGap = (100+iKillGap) /10 ;
						if (iLvGap <0)
						{
							iLvGap =0;
						}
						newHpValue = MainData.iLeveEnm *4 + iLvAdd + iLvGap;
						if (newHpValue <5)
						{
							newHpValue= 5;

						}
						jiacheng.transform.Find("base").GetComponent<Text>().text = "基础经验: "+(MainData.iLeveEnm*6).ToString();
						jiacheng.transform.Find("killenm").GetComponent<Text>().text ="杀敌加成: "+iLvGap.ToString();
						jiacheng.transform.Find("level").GetComponent<Text>().text = "等级加成: "+iLvAdd.ToString() ;
					}
					else
					{
						// Other city states use larger factors: the kill terms are divided by 5
						// instead of 10, with 9 XP per enemy level and 10 per level of gap. XP
						// keeps the same floor of 5.
						iLvCoins = (MainData.iLeveEnm - MainData.iLeve)*600 ;
						iKillCoins = (1000+iKillGap)/ 5;

						iLvAdd = (MainData.iLeveEnm - MainData.iLeve)*10;
						iLvGap = (100+iKillGap) /5 ;
						if (iLvGap <0)
						{
							iLvGap =0;
						}
						newHpValue = MainData.iLeveEnm * 9+ iLvAdd + iLvGap;
						if (newHpValue <5)
						{
							newHpValue= 5;

						}
						jiacheng.transform.Find("base").GetComponent<Text>().text = "基础经验: "+(MainData.iLeveEnm*10).ToString();
						jiacheng.transform.Find("killenm").GetComponent<Text>().text ="杀敌加成: "+iLvGap.ToString();
						jiacheng.transform.Find("level").GetComponent<Text>().text = "等级加成: "+iLvAdd.ToString() ;
					}
				}
				// Places the bonus breakdown panel by the digit count of XP. One to four digits
				// have set positions; five or more leave it where it was, which is off-screen from
				// Start unless an earlier result moved it.
				if (newHpValue.ToString().Length == 1)
				{
					jiacheng.GetComponent<RectTransform>().anchoredPosition =new Vector3(-161f,0f,0f);
				}
				else if(newHpValue.ToString().Length == 2)
				{
					jiacheng.GetComponent<RectTransform>().anchoredPosition = new Vector3(-121f,0f,0f);
				}
				else if(newHpValue.ToString().Length == 3)
				{
					jiacheng.GetComponent<RectTransform>().anchoredPosition = new Vector3(-75f,0f,0f);
				}
				else if(newHpValue.ToString().Length == 4)
				{
					jiacheng.GetComponent<RectTransform>().anchoredPosition = new Vector3(-31f,0f,0f);
				}

				// the sequence made in Awake has started and takes no more tweens: a new one counts the XP, then the coins
				mScoreSequence.Kill();
				// Each tween runs for its digit count divided by 2, in whole seconds. One digit
				// takes 0 seconds and jumps at once, two or three digits take 1 second, and four
				// take 2. Both counters start from iHpOld, which is 0, and floor the tweened float
				// so the text shows whole numbers. The coin tween is appended, so it runs after
				// the XP count.
				mScoreSequence = DOTween.Sequence();
				 mScoreSequence.Append(DOTween
                     .To(value => {
                          double ct= System.Math.Floor(value);
						win_infor_ext.transform.Find("hp_icon").Find("hp_value").GetComponent<Text>().text = ct+"";

                     }, iHpOld, newHpValue, newHpValue.ToString().Length/2));  //动画持续时间
				 // Coins are 500 per enemy level plus the level term and the kill term, never
				 // below 100. In the example above this gives 3820.
				 iNewCoins = MainData.iLeveEnm* 500+iLvCoins+ iKillCoins;
				 if(iNewCoins< 100)
				 {
					 iNewCoins = 100;
				 }
				 mScoreSequence.Append(DOTween
                     .To(value => {
                          double je= System.Math.Floor(value);
						win_infor_ext.transform.Find("gd_icon").Find("gd_value").GetComponent<Text>().text = je+"";

                     }, iHpOld, iNewCoins, iNewCoins.ToString().Length/2));  //动画持续时间
				// The source is stopped first, so isPlaying is false and the counting clip is
				// always loaded and looped. Step 8 stops it once counting ends.
				m_AudioSource = op_soldier.canvas_0.GetComponent<AudioSource>();
				m_AudioSource.Stop();
				m_AudioSource.loop = true;
				if (!m_AudioSource.isPlaying) {

					 m_AudioSource.clip = Resources.Load("audio/dididi_count", typeof(AudioClip)) as AudioClip;
					 m_AudioSource.Play ();	

				}		
				// 统计杀敌
				jsonGlb.jsonTemp.sGlbData[0].numMan = jsonGlb.jsonTemp.sGlbData[0].numWzp+iGiveHp;
				jsonGlb.jsonTemp.sGlbData[0].lvnum+=newHpValue;
				jsonGlb.jsonTemp.sGlbData[0].numCoins+=iNewCoins;
				Main.donotdes.SendMessage("SaveDatabq_sd");
			}
		}
		if( iStep == 8)
		{
			// Polls every 0.1 seconds. The coin tween's last value floors to exactly iNewCoins,
			// and a whole double prints without decimals, so the text matches iNewCoins.ToString()
			// only once counting has finished.
			fys = fys+Time.deltaTime;
			if (fys > 0.1f) {
				fys = 0f;

				if (win_infor_ext.transform.Find("gd_icon").Find("gd_value").GetComponent<Text>().text == iNewCoins.ToString())
				{
						iStep = 9;
						m_AudioSource.Stop();
				}
			}
		}
		if( iStep == 3)
		{
					// Builds the victory screen in a single frame, then goes straight to step 7
					// with fys zeroed, which gives the half-second pause before counting.
					ShakeCamera.statShake = true;
			InitFightMap.Fight_AudioSource.Stop();
			if (GroupAudio.m_AudioSource) {
				GroupAudio.m_AudioSource.Stop();
				}
			fys = 0f;
			iStep = 7;
				
			int id = MainData.ijsonID;

		 	int m_iSoldier = MainData.m_iMaxSd ;
		 	int m_iSoldierDie = enm_Ctl_AI.m_iSdKillCount;
			int m_iMaxenmSd = MainData.m_iMaxenmSd;
		 	int enm_iSoldierDie = op_soldier.m_iSdKillCount;
		 player = result_bg.transform.Find("player").gameObject;

		// This local hides the field of the same name. Both come from the same child of result_bg,
		// and the tween callbacks in step 7 use the field set in Start.
		GameObject win_infor_ext = result_bg.transform.Find("win_infor_ext").gameObject;
		 city_name = win_infor_ext.transform.Find("city_name").gameObject;
		enm = result_bg.transform.Find("enm").gameObject;
		if (!fight_result) {
		fight_result = GameObject.Find("fight_result");
		}
		fight_result.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,0f,0f);
		rightTopInfor.rightTop.SetActive(false);   

		  Sprite m_sp = Resources.Load ("image/fightscenes/victry", typeof(Sprite)) as Sprite;	
		if (!result_bg) {
		result_bg = GameObject.Find("result_bg");
		}
		 result_bg.GetComponent<Image> ().sprite = m_sp; 
		 MainData.sState = "finishfight";
		 int iSdSum = 0;
		 for (int i=0; i<5; i++)
		 {
			 iSdSum = iSdSum + MainData.m_sSoldierKind[i].iCount;
		 }
		// Each side's losses are shown as its old count minus its current one.
		player.transform.Find("play_txt_0").GetComponent<Text>().text =MainData.m_iMaxSdOld.ToString();
        player.transform.Find("play_txt_1").GetComponent<Text>().text =(MainData.m_iMaxSdOld-MainData.m_iMaxSd).ToString();
        player.transform.Find("play_txt_2").GetComponent<Text>().text = MainData.m_iMaxSd.ToString();
        player.transform.Find("finish_lv").transform.Find("num").GetComponent<Text>().text =MainData.iLeve.ToString();
		    enm.transform.Find("play_txt_0").GetComponent<Text>().text = MainData.m_iMaxenmSdOld.ToString();
			enm.transform.Find("play_txt_1").GetComponent<Text>().text = (MainData.m_iMaxenmSdOld-MainData.m_iMaxenmSd).ToString(); 
			enm.transform.Find("play_txt_2").GetComponent<Text>().text = MainData.m_iMaxenmSd.ToString();
			enm.transform.Find("finish_lv").transform.Find("num").GetComponent<Text>().text = MainData.iLeveEnm.ToString();
			hp_icon.SetActive(true);
			gd_icon.SetActive(true);
			// The counter texts are cleared, so the tweens fill them from blank.
			win_infor_ext.transform.Find("gd_icon").Find("gd_value").GetComponent<Text>().text = "";
			win_infor_ext.transform.Find("hp_icon").Find("hp_value").GetComponent<Text>().text = "";

			CanvasFlag.GetComponent<CanvasGroup>().alpha = 0f;

		 string[] arr_enm_sd = (json.jsonTemp.sMapItem[id].sdNumber).Split(',');
		string[] arr_enm_order = (json.jsonTemp.sMapItem[id].sdOrderList).Split(',');

			// Marks the fought map item with state 1 and 2 stars. The next item gets state 2 only
			// if it exists and still has state 0, and then the map JSON save is requested.
			json.jsonTemp.sMapItem[id].State = 1;
			json.jsonTemp.sMapItem[id].StarNum = 2;
			if (id+1 < json.jsonTemp.sMapItem.Count && json.jsonTemp.sMapItem[id+1].State == 0) {
				json.jsonTemp.sMapItem[id+1].State = 2;
			}
			Main.donotdes.SendMessage ("SaveJson");

		}

		if (MainData.bGamePause)
		 return;
	 	if (InitFightMap.bFinishFight)
		 return;
		if (MainData.sState == "startfight") 
		{
			if( iStep == 0)
			{
			// Time is added only on frames that get past the pause guard, so the check runs once
			// per 2 seconds of play.
			fCheckResult = fCheckResult+Time.deltaTime;
			if (fCheckResult > 2) {
				fCheckResult = 0f;
				int m_iSoldier = MainData.m_iMaxSd ;
 				int m_iSoldierDie = enm_Ctl_AI.m_iSdKillCount;
				int m_iMaxenmSd = MainData.m_iMaxenmSd;
 				int enm_iSoldierDie = op_soldier.m_iSdKillCount;
				// Win if the enemy is gone or down to 1, if the player outnumbers it more than 10
				// to 1 by integer division, or if the enemy has under 5 and fewer than the player.
				// The leading m_iMaxenmSd <= 0 test short-circuits before the division. Example:
				// 55 against 5 gives 11, a win; 50 against 5 gives 10, which is not.
				if (m_iMaxenmSd <=0 || (m_iMaxenmSd> 0 && m_iSoldier/m_iMaxenmSd> 10)
					|| (MainData.m_iMaxenmSd < 5 && (MainData.m_iMaxSd > MainData.m_iMaxenmSd ) ) || m_iMaxenmSd <= 1 )
				{
					reset ();
					mission_text.SetActive(false);
					Close_fight.SetActive(false);
					rightTopInfor.rightTop.SetActive(false);   
					InitFightMap.timeout_text.transform.GetComponent<Text>().enabled =false;
					InitFightMap.timeout_text.transform.Find("Image").GetComponent<Image>().enabled =false;
					InitFightMap.Fight_AudioSource.Stop();
					if (GroupAudio.m_AudioSource) {
						GroupAudio.m_AudioSource.Stop();
					}
					iStep = 1;

					// Plays the particle system on each direct child of the firework object. Every
					// child needs a ParticleSystem component.
					foreach( Transform effect in susscesFireWork.transform){
						effect.gameObject.GetComponent<ParticleSystem>().Play();
					}
					m_AudioSource = op_soldier.canvas_0.GetComponent<AudioSource>();
				m_AudioSource.Stop();
				m_AudioSource.loop = false;
					result_bg.transform.Find("win_infor_ext").gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(35f,43f,0f);
					m_AudioSource.loop = false;
				m_AudioSource.clip = Resources.Load("audio/firework", typeof(AudioClip)) as AudioClip;
				m_AudioSource.Play ();		
					// Only one exit button comes on screen: Back_MainMap when iCityOldState is 1,
					// fenpei_proud otherwise.
					if (MainData.iCityOldState == 1)
					{
						Back_MainMap.gameObject.GetComponent<RectTransform>().anchoredPosition  = new Vector3(31f,-405f,0f);
					}
					else{
					fenpei_proud.gameObject.GetComponent<RectTransform>().anchoredPosition  = new Vector3(31f,-405f,0f);
					}
					 ads_re_gd3.GetComponent<RectTransform>().anchoredPosition = new Vector3(34f,-282f,0f);
					 CanvasFlag.GetComponent<CanvasGroup>().alpha = 0f;

					// gbpro first holds the process object found in Awake, then is pointed at
					// rightTopInfor, and both are hidden.
					if (gbpro) {
						gbpro.SetActive(false);
					}
					gbpro = GameObject.Find("rightTopInfor");
					if (gbpro) {
						gbpro.SetActive(false);
					}
					Sprite m_sp = Resources.Load ("image/fightscenes/victry_0", typeof(Sprite)) as Sprite;	
					result_first.GetComponent<RectTransform>().anchoredPosition = new Vector3(35f,0f,0f);
		 			result_first.transform.Find("result_first_0").gameObject.GetComponent<Image> ().sprite = m_sp; 
					result_first.transform.Find("result_first_0").gameObject.GetComponent<RectTransform>().anchoredPosition  = new Vector3(-35f,100f,0f);

					Sun_Shines_02.SetActive(true);
					// With bFinishFight set, the next Update returns at the guard, so the win test
					// is not repeated. The flow waits in step 1 until iknow is called.
					InitFightMap.bFinishFight =   true;
					InitFightMap.bFinishFight_0 =   true;

				}

				// Runs in the same tick after the win test. It is a loss if the player is gone, if
				// the enemy outnumbers the player more than 10 to 1, if the player has under 5 and
				// fewer than the enemy, or if time has run out. The m_iSoldier <= 0 test comes
				// first, which keeps the division from reaching zero.
				if( m_iSoldier <=0 || m_iMaxenmSd /m_iSoldier >10 || 
				(MainData.m_iMaxSd < 5 && (MainData.m_iMaxenmSd > MainData.m_iMaxSd))  || MainData.Fight_TimeOut <=0 )
				{
					reset ();
					mission_text.SetActive(false);
					Close_fight.SetActive(false);
					rightTopInfor.rightTop.SetActive(false);   
					InitFightMap.Fight_AudioSource.Stop();
					if (GroupAudio.m_AudioSource) {
						GroupAudio.m_AudioSource.Stop();
					}
					m_AudioSource = op_soldier.canvas_0.GetComponent<AudioSource>();
					m_AudioSource.Stop();
					m_AudioSource.loop = false;
					iStep = 1;
					m_AudioSource.clip = Resources.Load("audio/lost_0", typeof(AudioClip)) as AudioClip;
					m_AudioSource.Play ();	
					// A timeout shows ads_re_fight_time. Any other loss hides the countdown text
					// and shows ads_re_fight instead.
					if(MainData.Fight_TimeOut <=0)
					ads_re_fight_time.GetComponent<RectTransform>().anchoredPosition = new Vector3(35f,-273f,0f);
					else
					{
						InitFightMap.timeout_text.transform.GetComponent<Text>().enabled =false;
						InitFightMap.timeout_text.transform.Find("Image").GetComponent<Image>().enabled =false;
						ads_re_fight.GetComponent<RectTransform>().anchoredPosition = new Vector3(35f,-273f,0f);
					}
					
					InitFightMap.bFinishFight_0 =   true;
					InitFightMap.bFinishFight =   true;

		int id = MainData.ijsonID;

		 player = result_bg.transform.Find("player").gameObject;

		 enm = result_bg.transform.Find("enm").gameObject;

		if (!fight_result) {
		fight_result = GameObject.Find("fight_result");
		}
		fight_result.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,0f,0f);
		Back_MainMap.GetComponent<RectTransform>().anchoredPosition = new Vector3(33f,-409f,0f);
		  Sprite m_sp = Resources.Load ("image/fightscenes/defeat", typeof(Sprite)) as Sprite;	
		if (!result_bg) {
		result_bg = GameObject.Find("result_bg");
		}
		 result_bg.GetComponent<Image> ().sprite = m_sp; 
		 MainData.sState = "finishfight";
        player.transform.Find("play_txt_0").GetComponent<Text>().text =MainData.m_iMaxSdOld.ToString();
        player.transform.Find("play_txt_1").GetComponent<Text>().text =(enm_Ctl_AI.m_iSdKillCount).ToString();
        player.transform.Find("play_txt_2").GetComponent<Text>().text = m_iSoldier.ToString();
        player.transform.Find("play_txt_3").GetComponent<Text>().text = "0";
        player.transform.Find("finish_lv").transform.Find("num").GetComponent<Text>().text =MainData.iLeve.ToString();
		    enm.transform.Find("play_txt_0").GetComponent<Text>().text = (MainData.m_iMaxenmSdOld).ToString();
			enm.transform.Find("play_txt_1").GetComponent<Text>().text = (op_soldier.m_iSdKillCount).ToString(); 
			enm.transform.Find("play_txt_2").GetComponent<Text>().text = m_iMaxenmSd.ToString();
			// Unity's integer Random.Range excludes its upper bound, so 30 soldiers gives a value
			// from 10 to 14. When both bounds are equal, the call returns that bound.
			enm.transform.Find("play_txt_3").GetComponent<Text>().text = UnityEngine.Random.Range(m_iSoldier/3,m_iSoldier/2).ToString();
			enm.transform.Find("finish_lv").transform.Find("num").GetComponent<Text>().text =MainData.iLeveEnm.ToString();
			result_bg.transform.Find("win_infor_ext").gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(100000f,0f,0f);
			// A reward is given only when the enemy started with fewer than 100 more soldiers than
			// the player. It jumps straight to step 8, skipping step 7's delay, and brings the
			// counter panel back on screen. Otherwise the flow stays at step 1 with that panel
			// off-screen.
			if(MainData.m_iMaxenmSdOld - MainData.m_iMaxSdOld<100)
			{
				iStep = 8;
				result_bg.transform.Find("win_infor_ext").gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(35f,43f,0f);
				int iGiveHp = 0;
				fys = 0f;
				int iHpOld = 0;
				InitFightMap.Fight_AudioSource.Stop();
				if (GroupAudio.m_AudioSource) {
					GroupAudio.m_AudioSource.Stop();
				}
				int iLvGap,iLvCoins,iKillCoins,iLvAdd;
				// Example: player 10 and enemy 6 give 6/4/5 = 0, which is raised to 2 XP. iLvCoins
				// is -4/10, which C# truncates to 0, so coins come to 30.
				if (MainData.iLeveEnm<MainData.iLeve)
				{
					iLvGap = MainData.iLeve - MainData.iLeveEnm;
					iLvCoins = (MainData.iLeveEnm - MainData.iLeve)/ 10 ;
					iKillCoins = 0;

					newHpValue = MainData.iLeveEnm /iLvGap /5;
					 if (newHpValue <2)
					{
						newHpValue= 2;

					}
					jiacheng.transform.Find("base").GetComponent<Text>().text = "基础经验: "+newHpValue.ToString();
					jiacheng.transform.Find("killenm").GetComponent<Text>().text ="杀敌加成: "+ 0.ToString();
					jiacheng.transform.Find("level").GetComponent<Text>().text = "等级加成: "+0.ToString() ;
				}
				else
				{
					int iKillGap = (MainData.m_iMaxenmSdOld - MainData.m_iMaxenmSd)-  (MainData.m_iMaxSdOld - MainData.m_iMaxSd);
					// Smaller factors than a win. Example with enemy level 5, player level 3 and
					// iKillGap 200: iLvAdd is 1 and iLvGap is 3, so XP is 5 + 1 + 3 = 9. Coins are
					// 25 + 10 + 12 = 47.
					if (MainData.iCityOldState == 1)
					{
						iLvCoins = (MainData.iLeveEnm - MainData.iLeve)*5 ;
						iKillCoins = (1000+iKillGap)/ 100;

						iLvAdd = (MainData.iLeveEnm - MainData.iLeve)/2;
						iLvGap = (100+iKillGap) /100 ;
						if (iLvGap <0)
						{
							iLvGap =0;
						}
						newHpValue = MainData.iLeveEnm  + iLvAdd + iLvGap;
						if (newHpValue <2)
						{
							newHpValue= 2;

						}
						jiacheng.transform.Find("base").GetComponent<Text>().text = "基础经验: "+(MainData.iLeveEnm/5).ToString();
						jiacheng.transform.Find("killenm").GetComponent<Text>().text ="杀敌加成: "+iLvGap.ToString();
						jiacheng.transform.Find("level").GetComponent<Text>().text = "等级加成: "+iLvAdd.ToString() ;
					}
					else
					{
						// Other city states divide the kill terms by 50 and the level gap by 5,
						// and keep XP at 5 or more.
						iLvCoins = (MainData.iLeveEnm - MainData.iLeve)*20 ;
						iKillCoins = (1000+iKillGap)/ 50;

						iLvAdd = (MainData.iLeveEnm - MainData.iLeve)/5;
						iLvGap = (100+iKillGap) /50 ;
						if (iLvGap <0)
						{
							iLvGap =0;
						}
						newHpValue = MainData.iLeveEnm + iLvAdd + iLvGap;
						if (newHpValue <5)
						{
							newHpValue= 5;

						}
						jiacheng.transform.Find("base").GetComponent<Text>().text = "基础经验: "+(MainData.iLeveEnm/2).ToString();
						jiacheng.transform.Find("killenm").GetComponent<Text>().text ="杀敌加成: "+iLvGap.ToString();
						jiacheng.transform.Find("level").GetComponent<Text>().text = "等级加成: "+iLvAdd.ToString() ;
					}
				}
				if (newHpValue.ToString().Length == 1)
				{
					jiacheng.GetComponent<RectTransform>().anchoredPosition =new Vector3(-161f,0f,0f);
				}
				else if(newHpValue.ToString().Length == 2)
				{
					jiacheng.GetComponent<RectTransform>().anchoredPosition = new Vector3(-121f,0f,0f);
				}
				else if(newHpValue.ToString().Length == 3)
				{
					jiacheng.GetComponent<RectTransform>().anchoredPosition = new Vector3(-75f,0f,0f);
				}
				else if(newHpValue.ToString().Length == 4)
				{
					jiacheng.GetComponent<RectTransform>().anchoredPosition = new Vector3(-31f,0f,0f);
				}

				 // Each duration here is the full digit count in seconds, so 9 XP counts for 1
				 // second and 47 coins for 2.
				 mScoreSequence.Append(DOTween
                     .To(value => {
                          double ki= System.Math.Floor(value);
						win_infor_ext.transform.Find("hp_icon").Find("hp_value").GetComponent<Text>().text = ki+"";

                     }, iHpOld, newHpValue, newHpValue.ToString().Length));  //动画持续时间
				 // Coins are 5 per enemy level plus the level and kill terms, never below 10.
				 iNewCoins = MainData.iLeveEnm* 5+iLvCoins+ iKillCoins;
				 if(iNewCoins< 10)
				 {
					 iNewCoins = 10;
				 }
				 mScoreSequence.Append(DOTween
                     .To(value => {
                          double kj= System.Math.Floor(value);
						win_infor_ext.transform.Find("gd_icon").Find("gd_value").GetComponent<Text>().text = kj+"";

                     }, iHpOld, iNewCoins, iNewCoins.ToString().Length));  //动画持续时间
				m_AudioSource = op_soldier.canvas_0.GetComponent<AudioSource>();
				m_AudioSource.Stop();
				m_AudioSource.loop = true;
				if (!m_AudioSource.isPlaying) {

					 m_AudioSource.clip = Resources.Load("audio/dididi_count", typeof(AudioClip)) as AudioClip;
					 m_AudioSource.Play ();	

				}		
				// 统计杀敌
				jsonGlb.jsonTemp.sGlbData[0].numMan = jsonGlb.jsonTemp.sGlbData[0].numWzp+iGiveHp;
				jsonGlb.jsonTemp.sGlbData[0].lvnum+=newHpValue;
				jsonGlb.jsonTemp.sGlbData[0].numCoins+=iNewCoins;
				Main.donotdes.SendMessage("SaveDatabq_sd");
							
			}
			// Runs after every loss, rewarded or not: the flag canvas is hidden and a save is
			// requested again.
			CanvasFlag.GetComponent<CanvasGroup>().alpha = 0f;
				Main.donotdes.SendMessage("SaveDatabq_sd");

				}
				
			}												
		}
	}

	}
}
