/*
 * Sets up and runs one battle. Awake caches scene objects by name, mostly into static fields that
 * other scripts read. InitFight checks that a starting team was picked, records the catapult
 * count, names the fight map scene and additively loads the loader scene. While bLoadOk_0 is set,
 * Update calls LoadAddOK every half second until the map's Cube_PlayPos marker exists; LoadAddOK
 * then has BuildFightShape spawn both armies, group leaders, flag icons and catapults into the
 * op_soldier and enm_Ctl_AI group tables. Update then fades the UI in, plays a flashing start
 * banner once bCountReady is set, and counts the fight timer down once per second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake writes its references into static fields, so a second instance of this component would
/// overwrite every cached reference the first one set.
/// </summary>
public class InitFightMap : MonoBehaviour
{

    /// <summary>
    /// Set by LoadAddOK only after the fight map has been found and both armies have been built.
    /// </summary>
    public static bool bLoadOk=false;
 
    /// <summary>
    /// Shared clock for the start banner in Update. Steps 0 and 1 reset it each time they fire, and
    /// step 2 measures its delay from the last reset.
    /// </summary>
    public static float fCountRd=0f;
    /// <summary>
    /// Parent object under which BuildFightShape places every player group leader.
    /// </summary>
    public static GameObject gbCubeCenterGroup;

    bool bint;
    float fstcount;
    /// <summary>
    /// Player soldier prototypes, one per troop tag. BuildFightShape clones them and deactivates
    /// them once every clone exists.
    /// </summary>
    public static GameObject gbCubeSoldier;
    public static GameObject gbSphereSoldier;
    public static GameObject gbCapsuleSoldier;
    public static GameObject gbCylinderSoldier;
    public static GameObject gbdunbing;

    /// <summary>
    /// Enemy soldier prototypes. gbCubeSoldier_enm is also the source of every enemy group leader,
    /// whatever the group's tag.
    /// </summary>
    public static GameObject gbCubeSoldier_enm;
    public static GameObject gbSphereSoldier_enm;
    public static GameObject gbCapsuleSoldier_enm;
    public static GameObject gbCylinderSoldier_enm;
    public static GameObject gbdunbing_enm;

    
    /// <summary>
    /// Player spawn marker from the fight map. LoadAddOK takes its presence as the sign that the
    /// map scene has loaded.
    /// </summary>
    public static GameObject Cube_PlayPos;
    /// <summary>
    /// Marker whose position places the catapult group, adjusted in BuildFightShape.
    /// </summary>
    GameObject Cube_Playtsj;
    public static GameObject Cube_EnmPos;
    public static GameObject CanvasFlag;
    public static GameObject Canvas;
    public static GameObject sp_text_man;
    public static GameObject enmHpBack_renshu;
    public static GameObject HpBack_renshu;

    public static GameObject flag_in;
    public static bool m_bWallDown;
    GameObject group_toushiji=null;
    /// <summary>
    /// HUD roots found at the end of BuildFightShape; they stay null until a map has been built.
    /// </summary>
    public static GameObject enmHpCenter=null;
    public static GameObject HpCenter=null;
    public static AudioSource enmHpCenter_AD;
    public static AudioSource HpCenter_AD;
    public static AudioSource Fight_AudioSource;
    public static GameObject Map_sa_tip = null;
    public static GameObject timer_ui=null;
    public static GameObject fightBack=null;

    public static GameObject gbBoomEffect=null;
    public static GameObject FireballMissileFire=null;
    public static GameObject FX_Explosion_wall=null;
    public static GameObject randBoxAreaGroup=null;
    /// <summary>
    /// Start banner stage: 0 waits 2 s, 1 flashes the banner, 2 waits 0.25 s, and -1 means
    /// finished. Start does not reset it, so the sequence runs once per component instance.
    /// </summary>
    int istartStep = 0;
    /// <summary>
    /// Accumulates frame time so the fight timer ticks once per second.
    /// </summary>
    public float fCountSort=0f;
    /// <summary>
    /// Gate for the start banner in Update. LoadAddOK sets it when the help screen is skipped.
    /// </summary>
    public static bool bCountReady=false;
    /// <summary>
    /// While true, the fight timer in Update is blocked. Start sets it, and step 2 of the banner
    /// clears it.
    /// </summary>
    public static bool bFinishFight=true;
    public static bool bFinishFight_0=true;
    /// <summary>
    /// While true, Update calls LoadAddOK every 0.5 s. LoadAddOK clears it once the map marker is
    /// found.
    /// </summary>
    public static bool  bLoadOk_0=false;
   
    /// <summary>
    /// Turned on at the end of the start banner and never turned off here.
    /// </summary>
    public bool bstartCount=false;

    GameObject Cloud_group=null;
    GameObject zr_Mask_glb=null;
    GameObject CameraMain=null;
    GameObject level_num_fight=null;
    public static GameObject timeout_text=null;
    public bool bStartFt=true;
    int iCount=0;
    /// <summary>
    /// Fade clock for the UI. 0 means idle; LoadAddOK sets it to 1, and Update advances it until it
    /// passes 6 and returns it to 0.
    /// </summary>
    float fCldMove=0f;
    /// <summary>
    /// Catapult count copied in InitFight from m_sbqKind[5]. BuildFightShape clones this many
    /// catapults, so InitFight must have run on this same instance first, or none are built.
    /// </summary>
    int iCountTSj;

    GameObject debugTxt;
    /// <summary>
    /// Countdown of banner flashes for step 1, set to 5 when step 1 begins.
    /// </summary>
    public int iCountRdSub=3;
    public static GameObject city_sel_menu_red=null;
    public static GameObject city_sel_menu_blue=null;
	public static GameObject help_ui = null;
    /// <summary>
    /// Runs after Awake, so every object used here comes from the lookups in Awake. It resets the
    /// per-fight flags and hides the flag canvas until the fade in Update restores it.
    /// </summary>
    void Start()
	{

		city_sel_menu_red.SetActive (false);
		city_sel_menu_blue.SetActive (false);
        Debug.Log ("##########InitFightMap");
        Fight_AudioSource = Canvas.GetComponent<AudioSource>();
        bstartCount=false;
        bCountReady=false;
        // Alpha 0 with interaction and raycasts off makes the flag canvas invisible and
        // click-through until the fade ends.
        InitFightMap.CanvasFlag.GetComponent<CanvasGroup>().alpha=0f;
        InitFightMap.CanvasFlag.GetComponent<CanvasGroup>().interactable=false;
        InitFightMap.CanvasFlag.GetComponent<CanvasGroup>().blocksRaycasts=false;
        fCountRd=0f;
        fCountSort=0f;
       
        bLoadOk=false;
        bLoadOk_0=false;
        // bFinishFight true keeps the timer block in Update idle until the banner sequence
        // finishes.
        bFinishFight_0=false;
        bFinishFight=true;

        MainData.bGamePause=false;

        // Only when the mask object was found does the background loop start and the mask move to
        // the screen centre.
        if (zr_Mask_glb)
		{



            Fight_AudioSource.clip=(AudioClip)Resources.Load("audio/fight_backGround_1",typeof(AudioClip));
            Fight_AudioSource.Play();

			Vector2 pos1 = zr_Mask_glb.GetComponent<RectTransform>().anchoredPosition;
			zr_Mask_glb.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}
		// The help panel is centred and hidden. LoadAddOK shows it when the techfight preference
		// is 0.
		help_ui.GetComponent<RectTransform> ().anchoredPosition =new Vector2(0,0);
		help_ui.SetActive (false);


        
	}
 

		
	/// <summary>
	/// GameObject.Find returns only active objects, so each named object must be active when this
	/// runs. Otherwise its field stays null and the first later dereference throws.
	/// </summary>
	void Awake()
	{
		gbCubeSoldier = GameObject.Find("CubeSoldier");
		gbSphereSoldier = GameObject.Find("SphereSoldier");
		gbCapsuleSoldier = GameObject.Find("CapsuleSoldier");
		gbCylinderSoldier = GameObject.Find("CylinderSoldier");
		gbdunbing = GameObject.Find("Cubedunbing");
		sp_text_man = GameObject.Find("sp_main_icon");

		InitFightMap.CanvasFlag = GameObject.Find("CanvasFlag");
		debugTxt= GameObject.Find("debugTxt");
		city_sel_menu_red = GameObject.Find("city_sel_menu_red");
		city_sel_menu_blue = GameObject.Find("city_sel_menu_blue");
        Canvas = GameObject.Find("Canvas");
        Cloud_group=GameObject.Find("Cloud_group");
        CameraMain=GameObject.Find("Camera");
        zr_Mask_glb = GameObject.Find("zr_Mask_glb");
        
        group_toushiji=GameObject.Find("group_toushiji");
        enmHpBack_renshu=GameObject.Find("renshu_enm");
        HpBack_renshu=GameObject.Find("renshu_player");
        gbCubeSoldier_enm = GameObject.Find("CubeSoldier_enm");
        gbSphereSoldier_enm = GameObject.Find("SphereSoldier_enm");
        gbCapsuleSoldier_enm = GameObject.Find("CapsuleSoldier_enm");
        gbCylinderSoldier_enm =GameObject.Find("CylinderSoldier_enm");
        gbdunbing_enm = GameObject.Find("Cubedunbing_enm");
        fightBack=GameObject.Find("fightBack");
        timer_ui =GameObject.Find("timer_ui");
        timeout_text=GameObject.Find("timeout_text");
        // The timeout text and its image stay hidden until Update sees Fight_TimeOut reach zero.
        timeout_text.transform.GetComponent<Text>().enabled=false;
        timeout_text.transform.Find("Image").GetComponent<Image>().enabled=false;
        Map_sa_tip = GameObject.Find("Map_sa_tip");
        // The banner is parked far off-screen to the left until step 1 of the start sequence moves
        // it into view.
        Map_sa_tip.GetComponent<RectTransform>().anchoredPosition = new Vector2(-10000, -611.95f);
        gbBoomEffect=GameObject.Find("boomEffect");
        FireballMissileFire=GameObject.Find("FireballMissileFire");
        // SendMessage calls init_date on every component of fightBack that defines it.
        fightBack.SendMessage("init_date");
        FX_Explosion_wall=GameObject.Find("FX_Explosion_wall");
        level_num_fight=GameObject.Find("level_num_fight");
		help_ui = GameObject.Find ("help_ui");

      bStartFt=true;


    }
    /// <summary>
    /// Hours are computed only so they can be subtracted; the result holds minutes and seconds. For
    /// example, 90 gives H 0, M 1, S 30, so "01:30". 3725 gives H 1, M floor(62.08 - 60) = 2, S
    /// 3725 - 120 - 3600 = 5, so "02:05".
    /// </summary>
    string GetTime(float time)
    {
        float H = Mathf.FloorToInt(time / 3600);
        float M = Mathf.FloorToInt(time / 60 - H * 60);
        float S = Mathf.FloorToInt(time - M * 60 - H * 3600);
        string result = M.ToString("00") + ":" + S.ToString("00");
        return result;
    }
    /// <summary>
    /// Four independent blocks run each frame: the start banner, the fight timer, polling for the
    /// loaded map, and the UI fade.
    /// </summary>
    void Update()
    {
        if(InitFightMap.bCountReady)
        {
            // After 2 s the banner text is set and a one-shot clip is assigned; step 1 plays it.
            if(istartStep==0)
            {
                InitFightMap.fCountRd+=Time.deltaTime;
                if(InitFightMap.fCountRd>2f)
                {
                    fCountRd=0f;
                    istartStep=1;
                    iCountRdSub=5;
                    Map_sa_tip.transform.Find("infor").GetComponent<Text>().text="战斗开始!";
                    Fight_AudioSource.clip=(AudioClip)Resources.Load("audio/yuanjun_ding_0",typeof(AudioClip));
                    Fight_AudioSource.loop=false;
                }  
            }
            // The stage checks are separate ifs, so a stage that advances in this frame also runs
            // its next stage in the same frame.
            if(istartStep==1)
            {
                fCountRd+=Time.deltaTime;
                // Ticks every 0.18 s. Starting from 5: 4 is even (show and play), 3 hides, 2 shows
                // and plays, 1 hides, 0 shows and plays. At -1 the odd branch hides the banner,
                // then the below-zero block shows it again and moves to step 2. That is three
                // flashes with sound over six ticks, about 1.08 s.
                if(fCountRd>0.18f)
                {
                    fCountRd=0f;
                    iCountRdSub--;
                    if(iCountRdSub%2==0)
                    {
                        Map_sa_tip.transform.Find("infor").GetComponent<Text>().color = Color.white;
                        Map_sa_tip.GetComponent<RectTransform>().anchoredPosition = new Vector2(-30,36f);
                        Fight_AudioSource.Play();
                    }
                    else
                    {
                        Map_sa_tip.transform.Find("infor").GetComponent<Text>().color = Color.white;
                        Map_sa_tip.GetComponent<RectTransform>().anchoredPosition =new Vector2(10000f, 36f);
                    }
                    if(iCountRdSub<0)
                    {
                        Map_sa_tip.transform.Find("infor").GetComponent<Text>().color = Color.white;
                        Map_sa_tip.GetComponent<RectTransform>().anchoredPosition = new Vector2(-30f, 36f);
                        istartStep=2;
                    }
                }
            }
            // fCountRd was reset by the last step-1 tick, so this fires 0.25 s later. It hides the
            // banner, switches to looping music and enables the fight timer.
            if(istartStep==2)
            {
                fCountRd+=Time.deltaTime;
                if(fCountRd>0.25f)
                {
                    Map_sa_tip.GetComponent<RectTransform>().anchoredPosition =new Vector2 (10000f, 36f);
                    istartStep=-1;
                    Fight_AudioSource.clip=(AudioClip)Resources.Load("audio/fight_bag",typeof(AudioClip));
                    Fight_AudioSource.loop=true;
                    Fight_AudioSource.Play();
                    bstartCount=true;
                    bFinishFight=false;
                }
            }                
        }
        // The timer runs only after the banner and stops while MainData.bGamePause is set.
        if(bstartCount &&!InitFightMap.bFinishFight &&!MainData.bGamePause)
        {
            fCountSort+=Time.deltaTime;
            if(fCountSort>1f)
            {
                fCountSort=0f;
                // The value is shown before it is decremented. With Fight_TimeOut at 90, the text
                // reads "01:30" and the field becomes 89.
                timer_ui.GetComponent<Text>().text=GetTime(MainData.Fight_TimeOut);
                MainData.Fight_TimeOut--;
                // The decrement continues after zero while the fight is running, so the value can
                // go negative; the timeout text stays visible.
                if(MainData.Fight_TimeOut<=0)
                {
                    timeout_text.transform.GetComponent<Text >().enabled=true;
                    timeout_text.transform.Find("Image").GetComponent<Image>().enabled=true;
                }              
            }
        }


        // Polls at most twice a second rather than every frame while waiting for the additive map
        // scene.
        if(bLoadOk_0)
        {
            fstcount+=Time.deltaTime;
            if(fstcount>0.5f)
            {
                fstcount=0f;
                LoadAddOK();
            }
        }


        // LoadAddOK starts the clock at 1. The fade starts once it passes 3 (about 2 s later) and
        // ends past 6 (about 5 s), when both canvases are forced to full alpha, made interactive,
        // and the clock returns to 0.
        if (fCldMove>0.0f)
        {
            fCldMove+=Time.deltaTime;
            if (fCldMove>3.0f)
            {
                // 0.7 per second over the 3 s window adds 2.1, so alpha reaches 1 before the snap
                // at 6. The snap mainly restores interaction.
                CanvasFlag.GetComponent<CanvasGroup>().alpha+=Time.deltaTime*0.7f;
                Canvas.GetComponent<CanvasGroup>().alpha+=Time.deltaTime*0.7f;

            }
            if (fCldMove>6.0f)
            {
                fCldMove=0f;
                CanvasFlag.GetComponent<CanvasGroup>().alpha=1f;
                CanvasFlag.GetComponent<CanvasGroup>().interactable=true;
                CanvasFlag.GetComponent<CanvasGroup>().blocksRaycasts=true;
                Canvas.GetComponent<CanvasGroup>().alpha=1f;
                Canvas.GetComponent<CanvasGroup>().interactable=true;
                Canvas.GetComponent<CanvasGroup>().blocksRaycasts=true;


            }



        }

    }






    /// <summary>
    /// Does nothing until the fight map provides Cube_PlayPos, so Update keeps polling. Once it is
    /// found, it clears bLoadOk_0 first, so the build below runs a single time.
    /// </summary>
    public void LoadAddOK()
    {
        InitFightMap.Cube_PlayPos=GameObject.Find("Cube_PlayPos");
        if (InitFightMap.Cube_PlayPos)
        {
            bLoadOk_0=false;
            Debug.Log("is load complete!");
            // The main canvas is hidden here; Update's fade brings it back with the flag canvas.
            Canvas.GetComponent<CanvasGroup>().alpha=0f;
            Canvas.GetComponent<CanvasGroup>().interactable=false;
            Canvas.GetComponent<CanvasGroup>().blocksRaycasts=false;



            for (int i=0; i<6; i++)
            {
                // Expects six children named Cloud_0 to Cloud_5 under Cloud_group; each gets
                // MoveStart.
                Cloud_group.transform.Find("Cloud_"+ i.ToString()).SendMessage("MoveStart");
            }
            // Starts the fade clock that Update advances.
            fCldMove=1f;
            // BuildFightShape reads the static Cube_PlayPos that was just set above.
            BuildFightShape();

            randBoxAreaGroup=GameObject.Find("randBoxAreaGroup");


            if (zr_Mask_glb)
            {

                Vector2 pos = zr_Mask_glb.GetComponent<RectTransform>().anchoredPosition;
                zr_Mask_glb.GetComponent<RectTransform>().anchoredPosition = new Vector2(-10000, pos.y);
                zr_Mask_glb.transform.Find("mask_pic").GetComponent<RectTransform>().anchoredPosition = new Vector2(-10000, pos.y);

            }


            // The same MainData.ijsonID index that InitFight used to choose the map, so the names
            // match the loaded map.
            int jsonRandMapIDNew=MainData.ijsonID;

         
         GameObject.Find("CityName_fight").GetComponent<Text>().text=json.jsonTemp.sMapItem[jsonRandMapIDNew].CityName;

		city_sel_menu_blue.transform.Find ("city_name").GetComponent<Text> ().text=json.jsonTemp.sMapItem[jsonRandMapIDNew].CityName;
		city_sel_menu_red.transform.Find ("city_name").GetComponent<Text> ().text=json.jsonTemp.sMapItem[jsonRandMapIDNew].CityName;



            MainData.sState = "startfight";

            bLoadOk=true;
            // PlayerPrefs.GetInt returns 0 for a missing key, so a player with no saved techfight
            // value sees the help screen. In that branch bCountReady stays false, and the banner
            // waits for it to be set elsewhere.
            if(PlayerPrefs.GetInt("techfight")==0){
				help_ui.SetActive (true);
            }else
            {
                 InitFightMap.bCountReady=true;
                 MainData.bGamePause=false;
            }

          UI_soldierButton.TeamSelIcon.SendMessage("checkButtonEbl");
          // The catapult button uses the coloured sprite when at least one catapult is available
          // and the gray one otherwise.
          if(MainData.m_sbqKind[5].iCount>0)
         {
            Sprite mySprite_1 = Resources.Load("image/button_team_sel/toushiji", typeof(Sprite)) as Sprite;
            UI_soldierButton.TeamSelIcon.transform.Find("toushiji").GetComponent<Image>().sprite=mySprite_1; 
         }else
         {
            Sprite mySprite = Resources.Load("image/button_team_sel/toushiji_gray", typeof(Sprite)) as Sprite; 
            UI_soldierButton.TeamSelIcon.transform.Find("toushiji").GetComponent<Image>().sprite=mySprite;
         }
        }
    }
    public void CallBack(Scene scene, LoadSceneMode sceneType)
    {


    }

    /// <summary>
    /// Fills the walk-area table, then either warns that no starting team was chosen or saves data
    /// and loads the fight map.
    /// </summary>
    public void InitFight()
    {
        int jsonRandMapIDNew=MainData.ijsonID;

         m_bWallDown = false;
        // Entries 1 to 8 of obMaskObj get names and states; entry 0 gets only a state here.
        MainData.obMaskObj.iState[0] = 1;
        MainData.obMaskObj.sAreaName[1] = "Not walkable";
        MainData.obMaskObj.iState[1] = 0;
        
        MainData.obMaskObj.sAreaName[2] = "Jump";
        MainData.obMaskObj.iState[2] = 1;
        
        MainData.obMaskObj.sAreaName[3] = "wall0";
        MainData.obMaskObj.iState[3] = 0;
        
        MainData.obMaskObj.sAreaName[4] = "wall1";
        MainData.obMaskObj.iState[4] = 0;
        
        MainData.obMaskObj.sAreaName[5] = "wall2";
        MainData.obMaskObj.iState[5] = 0;
        
        MainData.obMaskObj.sAreaName[6] = "wall3";
        MainData.obMaskObj.iState[6] = 0;
        
        MainData.obMaskObj.sAreaName[7] = "wall4";
        MainData.obMaskObj.iState[7] = 0;
        
        MainData.obMaskObj.sAreaName[8] = "wall5";
        MainData.obMaskObj.iState[8] = 0;
        
        MainData.iCombinedmask = 5;
        debugTxt.GetComponent<Text>().text = "ggg ";

        // The level label and the fight map kind both come from the sMapItem entry at
        // MainData.ijsonID.
        level_num_fight.GetComponent<Text>().text=json.jsonTemp.sMapItem[jsonRandMapIDNew].MapId .ToString() ;
       int iRandMap=json.jsonTemp.sMapItem[jsonRandMapIDNew].MapFightKindId;
        // With zero selected teams, only feedback runs (error sound, effect and floating text),
        // and no scene is loaded.
        if (MainData.iSf_Sel_count == 0)
        {
            GroupIndexSel.m_AudioSource.clip=(AudioClip)Resources.Load("audio/error",typeof(AudioClip));
            GroupIndexSel.m_AudioSource.Play();
            GroupIndexSel.zr_itemback_0.SendMessage("StartEffect");
			// The tip text is cloned and reparented to the canvas. Its scale is reset because
			// SetParent keeps the world transform.
			GameObject fly_text = GameObject.Instantiate(op_soldier.fly_tip_text);
			fly_text.transform.SetParent (op_soldier.canvas_0.transform);
			fly_text.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
			fly_text.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (27, 0f, 0f);
            fly_text.GetComponent<Text>().text="至少选择一组首发队伍,请先点击左侧按钮!";
            TextMovedByDOTween textMoved = fly_text.GetComponent<TextMovedByDOTween>();
            // The text is shown for 2 s with fShowTime; its fcount is set to 1.
            textMoved.fShowTime=2f;
            textMoved.fcount=1f;
        }
        else
        {

        PlayerPrefs.SetInt("full",1);
        // Must be recorded before loading, because BuildFightShape reads it later on this
        // instance.
        iCountTSj=MainData.m_sbqKind[5].iCount;
        MainData.fCaptureflag=0f;
		GroupIndexSel.m_AudioSource.clip=(AudioClip)Resources.Load("audio/start_fight",typeof(AudioClip));
		GroupIndexSel.m_AudioSource.Play();
		// Without a target, SendMessage calls StartEffect on the components of this GameObject.
		SendMessage("StartEffect");
        Main.donotdes.SendMessage("SaveDatabq_sd");
        debugTxt.GetComponent<Text>().text="移动"+iCountTSj.ToString(); 

        float bulletesCountDefbase=10f;

        // Uses the higher of the two levels. For example, iLeve 3, iLeveEnm 5 and bonus 2 give 10
        // + 2 + 5 × 20 = 112.
        if(MainData.iLeve>= MainData.iLeveEnm)
            MainData.fbulletCountMax=bulletesCountDefbase+MainData.fAttackBonus+MainData.iLeve*20f;
        else
            MainData.fbulletCountMax=bulletesCountDefbase+MainData.fAttackBonus+MainData.iLeveEnm*20f;
        

         if(zr_Mask_glb)
         {
             Vector2 pos = zr_Mask_glb.GetComponent<RectTransform>().anchoredPosition;
             DestroyImmediate(GroupIndexSelUI.cloneSp_text_full);
             zr_Mask_glb.transform.Find("mask_pic").GetComponent<Image >().enabled =false ;

             zr_Mask_glb.transform.Find("zhenrong_back").GetComponent<RectTransform>().anchoredPosition = new Vector2(-10000, pos.y);
         }
        // The map scene name comes from MapFightKindId, for example 4 gives "fight_map_4". The
        // loader scene is loaded additively, so the current scene and this component stay alive to
        // poll for the map.
        Globe.nextSceneName = "fight_map_" + iRandMap.ToString();
		SceneManager.LoadScene("loadfight", LoadSceneMode.Additive);

        }
    }

    /// <summary>
    /// Player slots are spawned first at Cube_PlayPos, then enemy slots at Cube_EnmPos, then
    /// catapults. Each group is filled in a square grid, and the cell after its last soldier
    /// becomes the hidden group leader. It destroys the catapult template at the end, so it can run
    /// only once per loaded map.
    /// </summary>
    private void BuildFightShape(bool onlyMap = false)
    {
        int iSetCountX = 25;
        int iSetCountZ = 8;

        float fSetPosX = 1.5f;//单独位置距离X
        float fSetPosZ = 1.5f;//单独位置距离Z
        Color teamColor = new Color(17.0f / 255f, 231.0f / 255f, 186.0f / 255f);
        print("iCount  " + iCount);
        float addAllGroupSelfAdding = 11f;
        int sdSelfAddingXZ = 9;//自增行数
        string tagName = "";

        int iPerLineMax = iSetCountZ * iSetCountX / 5;//单行最大数量


        gbCubeCenterGroup = GameObject.Find("CubeCenterGroup");
        flag_in = GameObject.Find("flag_in");

        Cube_EnmPos = GameObject.Find("Cube_EnmPos");
        Cube_Playtsj = GameObject.Find("Cube_Playtsj");

        int addAllGroup = 0;
        int iSetCount = 0;
        int iSetCountKind = 0;

        // m_iMaxSd sums the counts of the first five soldier kinds, skipping any tagged toushiji.
        // The player HUD shows this total at the end.
        MainData.m_iMaxSd = 0;
        bool bBreakLoop = false;
        for (int i = 0; i < 5; i++)
        {
            if (MainData.m_sSoldierKind[i].sTagName != "toushiji")
            {
                MainData.m_iMaxSd += MainData.m_sSoldierKind[i].iCount;
            }
        }
 
        MainData.m_iMaxSdOld = MainData.m_iMaxSd;


        bBreakLoop = false;//跳出循环
        // Only starter slots whose iIndex_sf is not -1 are spawned, and each such index is removed
        // from m_iListGroup_sd.
        for (int j = 0; j < 5; j++)
        {
            if (GroupIndexSel.m_sGroupIndex_sf[j].iIndex_sf != -1)
            {
                MainData.m_iListGroup_sd.Remove(GroupIndexSel.m_sGroupIndex_sf[j].iIndex_sf);
                iSetCountKind = 0;
                bBreakLoop = false;
                tagName = GroupIndexSel.m_sGroupIndex_sf[j].sTagName;

                iSetCountX = (GroupIndexSel.m_sGroupIndex_sf[j].iCount) / sdSelfAddingXZ + 2;
                // Both grid sides are floor(sqrt(count)) + 1, and the earlier iSetCountX value is
                // replaced. Count 10 gives 4, so 16 cells. Because that side squared always
                // exceeds count, every soldier fits and a free cell remains for the leader.
                sdSelfAddingXZ = (int)Mathf.Sqrt(GroupIndexSel.m_sGroupIndex_sf[j].iCount) + 1;
                iSetCountX = (int)Mathf.Sqrt(GroupIndexSel.m_sGroupIndex_sf[j].iCount) + 1;

               for (int x = 0; x < sdSelfAddingXZ; x++)
               {
                    for (int z = 0; z < iSetCountX; z++)
                    {
                        // True once count soldiers exist, so the next cell holds the leader. A
                        // count of 0 makes the leader in the first cell, with no soldiers.
                        if (iSetCountKind > GroupIndexSel.m_sGroupIndex_sf[j].iCount - 1)
                        {

                            op_soldier.sGroupState[op_soldier.iAddAllGroup].sGroupName = tagName;
                            op_soldier.sGroupState[op_soldier.iAddAllGroup].isFormation = false;
                            // tagName must be one of the five player tags, because Duizhang is
                            // dereferenced right after the tag checks.
                            GameObject Duizhang = null;
                            if (tagName == "bubing")
                            {
                                Duizhang = Instantiate(gbCubeSoldier);
                            }
                            if (tagName == "maobing")
                            {
                                Duizhang = Instantiate(gbSphereSoldier);
                            }
                            if (tagName == "gongjian")
                            {
                                Duizhang = Instantiate(gbCapsuleSoldier);
                            }
                            if (tagName == "qibing")
                            {
                                Duizhang = Instantiate(gbCylinderSoldier);
                            }
                            if (tagName == "dunbing")
                            {
                                Duizhang = Instantiate(gbdunbing);
                            }
                            op_soldier.sGroupState[op_soldier.iAddAllGroup].gbCenter = Duizhang;
                            // The leader is made invisible (renderer off, children deactivated)
                            // and serves as the group's centre object.
                            Duizhang.GetComponent<Renderer>().enabled = false;
                            foreach (Transform child in Duizhang.transform)
                            {
                                child.gameObject.SetActive(false);
                            }
                            // Column z gives x = z × 1.5 + Cube_PlayPos.x. Row x gives z = x × 1.5
                            // + group index × 11 + Cube_PlayPos.z. For row 2 of group 1 with the
                            // marker at z 0, that is 3 + 11 = 14.
                            Vector3 InitPos = new Vector3(z * fSetPosX + Cube_PlayPos.transform.position.x,
                                                          3.6f,
                                                          x * fSetPosZ + op_soldier.iAddAllGroup * addAllGroupSelfAdding + Cube_PlayPos.transform.position.z);
                            Duizhang.transform.position = InitPos;

 
                            GameObject flag_tm = CanvasFlag.transform.Find("flagNew_" + tagName).gameObject;
                            if (tagName == "gongjian")
                            {
                                // iSetCountKind equals the soldier count here, so an archer
                                // group's total arrows is soldiers × per-soldier maximum, for
                                // example 8 × 30 = 240.
                                op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowMax = MainData.iArrowMax;
                                op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowCountMax = iSetCountKind * op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowMax;
                                op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowCountMaxDef = iSetCountKind * op_soldier.sGroupState[op_soldier.iAddAllGroup].iArrowMax;
                            }

                            // The template is moved off view before cloning, so each clone starts
                            // there too.
                            flag_tm.transform.localPosition = new Vector3(1000, 1000, 0);
                            GameObject flag_tm_Process = GameObject.Instantiate(flag_tm);

                            op_soldier.sGroupState[op_soldier.iAddAllGroup].gbflag_Icon_Process
                            = flag_tm_Process.transform.Find("mask").transform.Find("blood_center").gameObject;

                            // The cast prevents integer division. For example, 15 soldiers with
                            // iGroupMax 20 fill 0.75.
                            op_soldier.sGroupState[op_soldier.iAddAllGroup].gbflag_Icon_Process.GetComponent<Image>().fillAmount
                                = (float)GroupIndexSel.m_sGroupIndex_sf[j].iCount / MainData.iGroupMax;

                            op_soldier.sGroupState[op_soldier.iAddAllGroup].gbflag_Icon
                                = flag_tm_Process;
                            flag_tm_Process.name = "flag_Icon_" + op_soldier.iAddAllGroup;
                            // SetParent keeps the world transform, so the scale is reset to 1
                            // afterwards.
                            flag_tm_Process.transform.SetParent(flag_tm.transform.parent);
                            flag_tm_Process.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                            flag_tm_Process.transform.Find("cir_attch").GetComponent<RectTransform>().position = new Vector3(1000 * 10, -1.3f, 0f);

                            op_soldier.sGroupState[op_soldier.iAddAllGroup].bFlagMove = true;
                            Duizhang.name = tagName + "Center_" + op_soldier.iAddAllGroup;

                            Duizhang.transform.parent = gbCubeCenterGroup.transform ;

                            // Each player leader gets a fully 3D audio source at half volume and a
                            // GroupAudio tied to its group index.
                            Duizhang.AddComponent<AudioSource>().spatialBlend=1.0f;
                            Duizhang.GetComponent<AudioSource>().volume=0.5f;
                            Duizhang.AddComponent<GroupAudio>();
                            Duizhang.GetComponent<GroupAudio>().iGroupIndex=op_soldier.iAddAllGroup;
                            Duizhang.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);  


                
                            // Leader speed depends on the tag: 15 for qibing, 6 for gongjian, 4
                            // for bubing and maobing, 3 for dunbing. All player groups wait 0.5.
                            Navsoldier navCenter = Duizhang.GetComponent<Navsoldier>();
                            if (tagName == "bubing")//步兵
                            {
                                navCenter.fMoveSpeed = 4f;
                                op_soldier.sGroupState[op_soldier.iAddAllGroup].fListspeedWait = 0.5f;

                            }
                            if (tagName == "maobing")//矛兵
                            {
                                navCenter.fMoveSpeed =4f;
                                op_soldier.sGroupState[op_soldier.iAddAllGroup].fListspeedWait = 0.5f;

                            }
                            if (tagName == "qibing")//骑兵
                            {
                                navCenter.fMoveSpeed = 15f;
                                op_soldier.sGroupState[op_soldier.iAddAllGroup].fListspeedWait = 0.5f;
                            }
                            if (tagName == "dunbing")//盾兵
                            {
                                navCenter.fMoveSpeed = 3f;
                                op_soldier.sGroupState[op_soldier.iAddAllGroup].fListspeedWait = 0.5f;

                            }
                            if (tagName == "gongjian")//弓箭
                            {
                                navCenter.fMoveSpeed = 6f;
                                 op_soldier.sGroupState[op_soldier.iAddAllGroup].fListspeedWait = 0.5f;
                            }

                            // Advances the shared group counter. The break leaves the column loop,
                            // and bBreakLoop then ends the row loop.
                            op_soldier.iAddAllGroup++;
                            addAllGroup++;
                            bBreakLoop = true;
                            break;
                        }

                        // Incremented before the soldier is made, so iSetCountKind counts soldiers
                        // created for this group so far.
                        iSetCountKind++;
                        iSetCount++;
                        // As for the leader, tagName must match one of the five tags, or obj stays
                        // null.
                        GameObject obj = null;
                        if (tagName == "bubing")//步兵
                        {
                            obj = Instantiate(gbCubeSoldier);
                        }
                        if (tagName == "maobing")//矛兵
                        {
                            obj = Instantiate(gbSphereSoldier);
                        }
                        if (tagName == "gongjian")//弓箭
                        {
                            obj = Instantiate(gbCapsuleSoldier);
                        }
                        if (tagName == "qibing")//骑兵
                        {
                            obj = Instantiate(gbCylinderSoldier);
                        }
                        if (tagName == "dunbing")//盾兵
                        {
                            obj = Instantiate(gbdunbing);
                        }

                        {
                            // Hides the renderer of any child named selsd.
                            foreach (Transform child in obj.transform)
                            {
                                if (child.name == "selsd")
                                {
                                    child.gameObject.GetComponent<Renderer>().enabled = false;
                                }
                            }

                            obj.name = "Soldier" + op_soldier.iSoldierCount;
                            // The soldier goes into slot isdCount of its group, and isdCount grows
                            // below, so the group arrays must hold the largest group size.
                            op_soldier.sGroupState[op_soldier.iAddAllGroup].m_gbList[op_soldier.sGroupState[op_soldier.iAddAllGroup].isdCount] = obj;
                            Navsoldier _sd = obj.GetComponent<Navsoldier>();
                            op_soldier.sGroupState[op_soldier.iAddAllGroup].m_Navsoldier[op_soldier.sGroupState[op_soldier.iAddAllGroup].isdCount] = _sd;
                            _sd.iGroupIndex = op_soldier.iAddAllGroup;
                            // Per-tag stats. fsBonusTo on player soldiers names enemy tags with
                            // the enm_ prefix.
                            if (tagName == "bubing")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 4f;
                                _sd.fMeleeAttack = 10f;
                                _sd.fHPCountMax = 10f;
                            }
                            if (tagName == "maobing")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 4f;
                                _sd.fMeleeAttack = 8f;
                                _sd.fsBonusTo = "enm_qibing";
                                _sd.fAttackBonus = MainData.fAttackBonus;
                                _sd.fHPCountMax = 10f;
                            }
                            if (tagName == "qibing")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 15f;
                                _sd.fsBonusTo = "enm_gongjian";
                                _sd.fAttackBonus = MainData.fAttackBonus;
                                _sd.fMeleeAttack = 8f;
                                _sd.fHPCountMax = 10f;
                            }
                            if (tagName == "dunbing")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 3f;
                                _sd.fHPCountMax = 20f;
                                _sd.fMeleeAttack = 4f;
                            }
                            if (tagName == "gongjian")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 6f;
                                _sd.fMeleeAttack = 1f;
                                _sd.fsBonusTo = "enm_maobing";
                                _sd.fAttackBonus = MainData.fAttackBonus;
                                _sd.fHPCountMax = 5f;
                            }


                            // SetLayer applies the player layer to the whole hierarchy. Assigning
                            // a tag that is not defined in Unity's tag list throws.
                            SetLayer(obj, LayerMask.NameToLayer("player"));
                            obj.tag = tagName;
                            // Accessing .material gives each clone its own material instance, so
                            // recolouring leaves the prototype's shared material unchanged.
                            obj.GetComponent<Renderer>().material.color = teamColor;

                            obj.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);  
                            // Same cell formula as the leader, so soldiers and leader share one
                            // grid.
                            Vector3 vIntPos = new Vector3(z * fSetPosX + Cube_PlayPos.transform.position.x,
                                                          3.6f,
                                                          x * fSetPosZ + op_soldier.iAddAllGroup * addAllGroupSelfAdding + Cube_PlayPos.transform.position.z);
                            obj.transform.position =vIntPos;
                            op_soldier.iSoldierCount++;
                            op_soldier.sGroupState[op_soldier.iAddAllGroup].isdCount++;
                            op_soldier.sGroupState[op_soldier.iAddAllGroup].iAliveCount++;
                            op_soldier.iSceneSDCount++;

                            op_soldier.m_iSdCount++;

                        }
                    }
                    if (bBreakLoop == true)
                    {
                        break;
                    }
                }
            }
        }
 
 

        // The prototypes are deactivated only after all clones exist, so the clones stay active.
        gbCubeSoldier.SetActive(false);
        gbCapsuleSoldier.SetActive(false);
        gbCylinderSoldier.SetActive(false);
        gbdunbing.SetActive(false);
        gbSphereSoldier.SetActive(false);


        // Enemy groups are spaced 12 apart in z and tinted red.
        addAllGroupSelfAdding = 12f;

        teamColor = new Color(246.0f / 255f, 60.0f / 255f, 60.0f / 255f);
        bBreakLoop = false;//跳出循环
        addAllGroup = 0;
        for (int i = 0; i < 5; i++)
        {
            // Enemy slots spawn when their count is positive. Their z offset uses the local
            // addAllGroup, which restarts at 0.
            if (GroupIndexSel.m_sGroupIndex_sf_enm[i].iCount > 0)
            {
                iSetCountKind = 0;
                bBreakLoop = false;
                tagName = GroupIndexSel.m_sGroupIndex_sf_enm[i].sTagName;
                sdSelfAddingXZ = (int)Mathf.Sqrt(GroupIndexSel.m_sGroupIndex_sf_enm[i].iCount) + 1;
                iSetCountX = (int)Mathf.Sqrt(GroupIndexSel.m_sGroupIndex_sf_enm[i].iCount) + 1;
                for (int x = 0; x < sdSelfAddingXZ; x++)
                {
                    for (int z = 0; z < iSetCountX; z++)
                    {
                        GameObject obj = null;
                        if (iSetCountKind > GroupIndexSel.m_sGroupIndex_sf_enm[i].iCount - 1)
                        {
                            if (tagName == "enm_gongjian")
                            {
                                enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowMax = MainData.iArrowMax;
                                enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowCountMax = iSetCountKind * enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowMax;
                                enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowCountMaxDef = iSetCountKind * enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowMax;
                            }

                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].sGroupName = tagName;
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].isFormation = false;
                            // Every enemy leader is cloned from the cube prototype, whatever the
                            // group's tag.
                            GameObject Duizhang = Instantiate(gbCubeSoldier_enm);
                            Duizhang.GetComponent<Renderer>().enabled = false;
                            if (Duizhang != null)
                            {
                                foreach (Transform child in Duizhang.transform)
                                {
                                    child.gameObject.SetActive(false);
                                }
                            }
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].gbCenter = Duizhang;

                            // Same grid formula as the player side, with Cube_EnmPos as origin and
                            // 12 as group spacing.
                            Vector3 InitPos_enm = new Vector3(z * fSetPosX + Cube_EnmPos.transform.position.x,
                                                              3.6f,
                                                              x * fSetPosZ + addAllGroup * addAllGroupSelfAdding + Cube_EnmPos.transform.position.z);
                            Duizhang.transform.position =InitPos_enm;


                            GameObject flag_tm = CanvasFlag.transform.Find("flagNew_" + tagName).gameObject;
                            flag_tm.transform.localPosition = new Vector3(1000, 1000, 0);


                            GameObject flag_tm_Process = GameObject.Instantiate(flag_tm);
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].gbflag_Icon_Process
                            = flag_tm_Process.transform.Find("mask").transform.Find("blood_center").gameObject;
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].gbflag_Icon
                             = flag_tm_Process;

                            flag_tm_Process.name = "flag_enm_Icon_" + enm_Ctl_AI.iAddAllGroup;
                            flag_tm_Process.transform.Find("cir_attch").GetComponent<RectTransform>().position = new Vector3(1000 * 10, -1.3f, 0f);
                            // Enemy flags show the soldier count as text; no fill amount is set.
                            flag_tm_Process.transform.Find("num_sd").GetComponent<Text>().text =GroupIndexSel.m_sGroupIndex_sf_enm[i].iCount.ToString();
                            flag_tm_Process.transform.SetParent(flag_tm.transform.parent);
                            flag_tm_Process.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].bFlagMove = true;
                            Duizhang.name = tagName + "Center_" + enm_Ctl_AI.iAddAllGroup;
                            // Enemy leaders are also listed in m_gbCenterEnm, in creation order.
                            enm_Ctl_AI.m_gbCenterEnm[enm_Ctl_AI.iCountcenter] = Duizhang;
                            enm_Ctl_AI.iCountcenter++;
                            Navsoldier_enm navCenter = Duizhang.GetComponent<Navsoldier_enm>();

                            if (tagName == "enm_bubing")//步兵
                            {
                                navCenter.fMoveSpeed = 4f;
                                enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;

                            }
                            if (tagName == "enm_maobing")//矛兵
                            {
                                navCenter.fMoveSpeed =4f;
                                enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;

                            }
                            if (tagName == "enm_qibing")//骑兵
                            {
                                // The enemy qibing leader moves at 10, compared with 15 for the
                                // player's.
                                navCenter.fMoveSpeed = 10f;
                                enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;
                            }
                            if (tagName == "enm_dunbing")//盾兵
                            {
                                navCenter.fMoveSpeed = 3f;
                                enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;

                            }
                            if (tagName == "enm_gongjian")//弓箭
                            {
                                navCenter.fMoveSpeed = 6f;
                                enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;
                            }
                            // Every enemy group starts with status "wait".
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].sStrStatus = "wait";

                            enm_Ctl_AI.iAddAllGroup++;
                            addAllGroup++;
                            bBreakLoop = true;
                            break;
                        }
                        iSetCountKind++;
                        iSetCount++;

                        // tagName must be one of the five enm_ tags, or obj stays null.
                        if (tagName == "enm_bubing")//步兵
                        {
                            obj = Instantiate(gbCubeSoldier_enm);
                        }
                        if (tagName == "enm_maobing")//矛兵
                        {
                            obj = Instantiate(gbSphereSoldier_enm);
                        }
                        if (tagName == "enm_gongjian")//弓箭
                        {
                            obj = Instantiate(gbCapsuleSoldier_enm);
                        }
                        if (tagName == "enm_qibing")//骑兵
                        {
                            obj = Instantiate(gbCylinderSoldier_enm);
                        }
                        if (tagName == "enm_dunbing")//盾兵
                        {
                            obj = Instantiate(gbdunbing_enm);
                        }



                        {
                            foreach (Transform child in obj.transform)
                            {
                                if (child.name == "selsd")
                                {
                                    child.gameObject.GetComponent<Renderer>().enabled = false;
                                }
                            }

                            obj.name = "enmSoldier" + enm_Ctl_AI.iSoldierCount;
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].m_gbList[enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].isdCount] = obj;
                            Navsoldier_enm _sd = obj.GetComponent<Navsoldier_enm>();
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].m_Navsoldier_enm[enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].isdCount] = _sd;
                            _sd.iGroupIndex = enm_Ctl_AI.iAddAllGroup;
                            if (tagName == "enm_bubing")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 4f;
                                _sd.fMeleeAttack = 10f;
                                _sd.fHPCountMax = 10f;
                            }
                            if (tagName == "enm_maobing")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 4f;
                                _sd.fMeleeAttack = 8f;
                                // Enemy bonus targets name player tags without the enm_ prefix.
                                _sd.fsBonusTo = "qibing";
                                _sd.fAttackBonus = MainData.fAttackBonus;
                                _sd.fHPCountMax = 10f;
                            }
                            if (tagName == "enm_qibing")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 10f;
                                _sd.fsBonusTo = "gongjian";
                                _sd.fAttackBonus = MainData.fAttackBonus;
                                _sd.fMeleeAttack = 8f;
                                _sd.fHPCountMax = 10f;
                            }
                            if (tagName == "enm_dunbing")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 3f;
                                _sd.fHPCountMax = 20f;
                                _sd.fMeleeAttack = 4f;
                            }
                            // Enemy archers differ from the player's: move speed 4, melee 0.5 and
                            // HP 2.
                            if (tagName == "enm_gongjian")
                            {
                                _sd.fAttackRange = 10f;
                                _sd.fbulletCountMax = 20f;
                                _sd.fbulletSpeed = 20f;
                                _sd.fMoveSpeed = 4f;
                                _sd.fsBonusTo = "maobing";
                                _sd.fAttackBonus = MainData.fAttackBonus;
                                _sd.fMeleeAttack = 0.5f;
                                _sd.fHPCountMax = 2f;
                            }


                            SetLayer(obj, LayerMask.NameToLayer("enemy"));
                            obj.tag = tagName;
                            obj.GetComponent<Renderer>().material.color = teamColor;
                            // Enemies face -90 degrees of yaw, opposite to the player's +90.
                            obj.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);  

                            Vector3 vIntPosenm = new Vector3(z * fSetPosX + Cube_EnmPos.transform.position.x,
                                                             3.6f,
                                                             x * fSetPosZ + addAllGroup * addAllGroupSelfAdding + Cube_EnmPos.transform.position.z);
                            obj.transform.position = vIntPosenm;

                            enm_Ctl_AI.iSoldierCount++;
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].isdCount++;
                            enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iAliveCount++;
                            enm_Ctl_AI.iSceneSDCount++;
                            enm_Ctl_AI.m_iSdenmCount++;
                        }
                    }

                    if (bBreakLoop == true)
                    {

                        break;
                    }
                }
            }
        }

        // Enemy prototypes are hidden after cloning, as on the player side.
        gbCubeSoldier_enm.SetActive(false);
        gbCapsuleSoldier_enm.SetActive(false);
        gbCylinderSoldier_enm.SetActive(false);
        gbdunbing_enm.SetActive(false);
        gbSphereSoldier_enm.SetActive(false);

        #region 初始化投石器
        // The catapult group takes Cube_Playtsj's position, with y set to 4.6 and x 7 left of
        // Cube_PlayPos. The camera x goes 15 further left. With Cube_PlayPos.x 20, the group sits
        // at 13 and the camera at -2.
        Vector3 tpos = Cube_Playtsj.transform.position;
        tpos.y = 4.6f;
        tpos.x = Cube_PlayPos.transform.position.x - 7f;
        group_toushiji.transform.position = tpos;
        Vector3 cTpos = CameraMain.transform.position;
        cTpos.x = tpos.x - 15f;
        CameraMain.transform.position = cTpos;

        GameObject gb_toushiji = group_toushiji.transform.Find("toushiji").gameObject;
        // Because the template is inactive, clones start inactive. The toushiqi added to each
        // clone gets Awake only when the clone is activated at the loop end, after its position,
        // scale and tables are set.
        gb_toushiji.SetActive(false);
        float fTsjOffsetX = 0f;
        float fTsjOffsetZ = 0f;
        float fTsjSpace = 9.0f;
        tagName = "toushiji";
        GameObject gbFlagTsj = GameObject.Find("flag_" + tagName);
        // Runs zero times when iCountTSj is 0.
        for (int i = 0; i < iCountTSj; i++)
        {

            GameObject gbClone = GameObject.Instantiate(gb_toushiji);
            gbClone.AddComponent<toushiqi>();
            gbClone.name = "clonetsj_" + i;
            gbClone.transform.SetParent(group_toushiji.transform);
            // Catapults are spaced 9 apart along local x; clone 2 sits at 18.
            gbClone.transform.localPosition = new Vector3(i * fTsjSpace - fTsjOffsetX, 0f, fTsjOffsetZ);
            gbClone.transform.Rotate(new Vector3(0, -90.0f, 0.0f));
            gbClone.transform.localScale=new Vector3(0.6f,0.6f,0.6f);
            // Catapult groups use op_soldier slots starting at iTsjGroupFrom, one slot per
            // catapult.
            op_soldier.sGroupState[op_soldier.iTsjGroupFrom + i].gbCenter = gbClone;

            // Ammunition is tsjdanyao per catapult and is not multiplied by anything, unlike
            // archer groups.
            op_soldier.sGroupState[op_soldier.iTsjGroupFrom + i].iArrowMax = MainData.tsjdanyao;
            op_soldier.sGroupState[op_soldier.iTsjGroupFrom + i].iArrowCountMax = op_soldier.sGroupState[op_soldier.iTsjGroupFrom + i].iArrowMax;

            gbFlagTsj.transform.localPosition = new Vector3(1000, 1000, 0);
            GameObject flag_tm_Process = GameObject.Instantiate(gbFlagTsj);
            op_soldier.sGroupState[op_soldier.iTsjGroupFrom + i].gbflag_Icon
                = flag_tm_Process;
            flag_tm_Process.name = "flag_Icon_" + (op_soldier.iTsjGroupFrom + i);
            flag_tm_Process.transform.SetParent(gbFlagTsj.transform.parent);
            flag_tm_Process.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            gbClone.SetActive(true);
        }

        // Children are destroyed from last to first, so the remaining indices stay valid while the
        // template is emptied.
        for (int i = gb_toushiji.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(gb_toushiji.transform.GetChild(i).gameObject);
        }

        DestroyImmediate(gb_toushiji);
        #endregion

        op_soldier.iCheckGroupIndex = -1;//上一个检测群体
        enmHpCenter=GameObject.Find("enmHpCenter");
        HpCenter=GameObject.Find("HpCenter");

        // The enemy total comes from MainData.m_iMaxenmSd; the player total is the m_iMaxSd
        // computed at the top of this method.
        enmHpCenter.transform.Find("renshu_enm").gameObject.GetComponent<Text>().text=MainData.m_iMaxenmSd.ToString();
        HpCenter.transform.Find("renshu_player").gameObject.GetComponent<Text>().text=MainData.m_iMaxSd.ToString();
        enmHpCenter.transform.Find("lvenm_num").transform.Find("num").gameObject.GetComponent<Text>().text=MainData.iLeveEnm.ToString();
        HpCenter.transform.Find("lv_num").transform.Find("num").gameObject.GetComponent<Text>().text=MainData.iLeve.ToString();

        // The audio sources on the two count labels are cached in statics for other scripts.
        enmHpCenter_AD=enmHpCenter.transform.Find("renshu_enm").gameObject.GetComponent<AudioSource>();
        HpCenter_AD=HpCenter.transform.Find("renshu_player").gameObject.GetComponent<AudioSource>();
    }


    /// <summary>
    /// Splits str2 on '|' and returns true for an exact match of a piece. "qibing" against
    /// "bubing|qibing" is true, and "qi" is false.
    /// </summary>
    bool isInSplit(string str1, string str2)
    {
        string[] sArray1 = str2.Split('|');
        for (int i = 0; i < sArray1.Length; i++)
        {
            if (str1 == sArray1[i])
            {
                return true;
            }

        }
        return false;

    }

    /// <summary>
    /// Recursive and depth-first: sets the layer on obj and then on every descendant. A null object
    /// stops that branch.
    /// </summary>
    private void SetLayer(GameObject obj, int layer)
    {
        if (obj == null)
        {
            return;
        }

        obj.layer = layer;

        Transform t = obj.transform;

        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

}
