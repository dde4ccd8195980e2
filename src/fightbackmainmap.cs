/*
 * Button handlers for the post-battle screen. Both re-entry methods hide the result and ad panels
 * by moving them off-screen, switch to looping battle music on the canvas_0 audio source, clear
 * the finish flags and reset the step counters of fightfinish and callTransVel; the ad variant
 * also adds time and spawns a floating notice. The two exit methods set a new MainData.sState,
 * send BackGroundControl to the Directional Light and change screen orientation; back_mainMenu
 * first zeroes battle and touch counters.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

// 战斗返回50%地图场景返回
public class fightbackmainmap : MonoBehaviour {
	private float fct;
	
	AudioSource m_AudioSource;
	
	void Start(){
		
	}
	void Awake(){
		// Cached here because back_fenpei plays through this object's own AudioSource, so that
		// component must exist before a button is pressed.
		m_AudioSource = this.GetComponent<AudioSource>();
	}
	//观看广告时间转换
	public void reenterFight_time()
	{
		// Moving the panel to x = 10000 hides it without deactivating it.
		fightfinish.AdsBack.GetComponent<RectTransform>().anchoredPosition = new Vector3(10000 , 0 , 0);
		
		InitFightMap.Fight_AudioSource.Stop();
		
		if(GroupAudio.m_AudioSource)
		{
			GroupAudio.m_AudioSource.Stop();
		}
		// This local shadows the field, so battle music plays on canvas_0's source rather than on
		// this object's.
		AudioSource m_AudioSource = op_soldier.canvas_0.GetComponent<AudioSource>();
		m_AudioSource.clip = (AudioClip)Resources.Load("audio/fight_bag" , typeof(AudioClip));
		m_AudioSource.Play();
		m_AudioSource.loop = true;
		
		MainData.sState = "startfight";
		GameObject m_flyText = Instantiate(op_soldier.fly_tip_text);
		m_flyText.transform.SetParent(op_soldier.canvas_0.transform);
		m_flyText.GetComponent<RectTransform>().localScale = new Vector3(1 , 1 , 1);
		m_flyText.GetComponent<RectTransform>().anchoredPosition = new Vector3(27 , 0 , 0);
		m_flyText.GetComponent<Text>().text = "时间增加"+" "+"3 分钟"+",继续攻城!";
		TextMovedByDOTween m_fly = m_flyText.GetComponent<TextMovedByDOTween>();
		m_fly.fShowTime = 1.0f;
		m_fly.fcount = 1.0f;
		
		// Adds 3 * 60 = 180 to Fight_TimeOut, matching the "3 分钟" in the notice above.
		MainData.Fight_TimeOut += 3 * 60;
		fightfinish.CanvasFlag.GetComponent<CanvasGroup>().alpha = 1;
		// Both finish flags are cleared, so the fight can run again.
		InitFightMap.bFinishFight = false;
		InitFightMap.bFinishFight_0 = false;
		fightfinish.fight_result.GetComponent<RectTransform>().anchoredPosition = new Vector3(10000,0,0);
		callTransVel.fCountLoop = 10;
		fightfinish.iStep = 0;
		callTransVel.iStep = 10;
		MainData.bGamePause = false;
		fightfinish.mission_text.SetActive(true );
		fightfinish.Close_fight.SetActive(true);
		rightTopInfor.rightTop.SetActive(true);
	}
	//重新进入战场
	public void reenterFight()
	{
		fightfinish.AdsBack.GetComponent<RectTransform>().anchoredPosition = new Vector3(10000 , 0 , 0);
		
		InitFightMap.Fight_AudioSource.Stop();
		if(GroupAudio.m_AudioSource)
		{
			GroupAudio.m_AudioSource.Stop();
		}
		AudioSource m_AudioSource = op_soldier.canvas_0.GetComponent<AudioSource>();
		m_AudioSource.clip = (AudioClip)Resources.Load("audio/fight_bag" , typeof(AudioClip));
		m_AudioSource.Play();
		m_AudioSource.loop = true;
		
		MainData.sState = "startfight";
		fightfinish.Close_fight.SetActive(true);
		MainData.bGamePause = false;
		fightfinish.mission_text.SetActive(true );
		fightfinish.CanvasFlag.GetComponent<CanvasGroup>().alpha = 1;
		InitFightMap.bFinishFight = false;
		InitFightMap.bFinishFight_0 = false;
		fightfinish.fight_result.GetComponent<RectTransform>().anchoredPosition = new Vector3(10000,0,0);
		fightfinish.iStep = 0;
		callTransVel.iStep = 10;
	}
    //返回命中分配
	//detail:命中等级分配来的
    public void back_fenpei(){
		GameObject.Find("Directional Light").SendMessage("BackGroundControl",true );
        MainData.sState = "LuckWheel";
		// The map clip is loaded only when nothing is playing, so a clip that is already running
		// is not restarted.
		if(!m_AudioSource.isPlaying){
			m_AudioSource.clip = (AudioClip)Resources.Load ("audio/enter_map",typeof(AudioClip));
			m_AudioSource.Play();
		}
		Screen.orientation = ScreenOrientation.Landscape;

    }
	
	
	
  	//点击getcoin出现战斗总结面板
  	public void back_mainMenu()
  	{
		// Counters and touch lists are reset so the next battle does not inherit this one's
		// selections.
		MainData.iSf_Sel_count = 0;
		MainData.iCubeManMaxTemp = 1;
		
		TouchManager.mListGreen.Clear();
		TouchManager.mMoveListGreen.Clear();
		TouchManager.iMeetAtOld = 0;
		TouchManager.bBooming = false;
		UIEffect.m_ibyCount = 0;
		UIEffect.m_ibqCount = 0;
		bagrongliang.iBagStarNum = 0;
		
		GameObject.Find("Directional Light").SendMessage("BackGroundControl",true );
		Main.iOldcubeNum = -1;
		Main.iOldcubeyzp = -1;
        MainData.sState = "exitToMap_0";
        // The result panel's mask_lay child is shown as the state switches to exitToMap_0 and the
        // screen turns to portrait.
        fightfinish.fight_result.transform.Find("mask_lay").gameObject.SetActive(true );
		Screen.orientation = ScreenOrientation.Portrait;
  	}
	
	void Update(){
        
	}
}
