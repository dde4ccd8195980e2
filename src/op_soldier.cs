/*
 * Runs the player's side of a real-time battle. It keeps a static table of group records, turns
 * taps on the battlefield into select, move, attack, wall and flag orders, and keeps each group's
 * screen icon, arrow bar and path line in step with its soldiers. Start builds all 120 records and
 * finds scene objects by name. Update uses several timers: it refreshes icons first, then (once
 * the map is loaded and the fight is running) re-aims attacking groups and redraws lines, and last
 * handles touch input. Orders reach soldiers through UpdateFormation, which gives each Navsoldier
 * a slot in a grid. Slots below iAddAllGroup hold soldier groups and slots from iTsjGroupFrom on
 * hold toushiji objects, while 10000 and 10001 stand for the hero and the selected toushiji in the
 * selection list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class op_soldier : MonoBehaviour
{
	// The int array which contains references to vertices for each triangle.
	// The indices are int's which are indices of the triangles int array.
	public int[] triangles;

	// The UV array (texture coordinates) of each vertex.
	// The size of this array should be the same as vertices[]
	public Vector2[] uvs;

	// The vertices of the mesh that make up the trail.
	// The size of this array should be equal to (triangles/3)+2.
	public Vector3[] vertices;

	// The normal of each vertex. The array size is the same as the vertices[]
	public Vector3[] normals;

	public float fCountDelt;
	
	/// <summary>
	/// Adds up frame time; the per-group attack and wait checks in Update run each time it passes
	/// fCheckTimeCount, and then it starts again from zero.
	/// </summary>
	private float fUpdateGroups = 0;
	/// <summary>
	/// Grows at ten times the frame time and resets after passing 10, so the gongjian arrow bars
	/// refresh about once per second while m_iSdCount is above zero.
	/// </summary>
	private float fUpdateIconPro = 0;
	

	/// <summary>
	/// Time since the last wall re-check; CheckUpdateHitWall acts when it passes 2 seconds.
	/// </summary>
	private float fUpdateHitWall=0;
	
	/// <summary>
	/// World point of the last accepted tap, with y forced to 2. A tapped flag_in or randBox_fight
	/// object replaces it with that object's position. It is the move target for selected groups
	/// and the arc end for a selected toushiji.
	/// </summary>
	public  static Vector3 m_worldPos;
	
	/// <summary>
	/// Split on '|' by BuildFightShape into at most ten entries, matching the ten-slot local arrays
	/// there.
	/// </summary>
	public static string sPlaysdTag= "bubing|maobing|dunbing|gongjian|qibing";
	
	public static bool m_bUpdatePos = false;
	
	public static int iSoldierCount = 0;
	
	/// <summary>
	/// Update hands a non-empty value to UpdateFight and then clears it, so each value is used in
	/// one frame only.
	/// </summary>
	public static int iCheckGroupIndex=-1;
	public static string attackGroupIndex="";

	public static int m_iSdCount = 0;
	
	/// <summary>
	/// Offset from a toushiji object's name number to its record slot: a name like "x_3" maps to
	/// sGroupState[103]. With 120 slots, numbers 0 to 19 fit.
	/// </summary>
	public static int iTsjGroupFrom=100; 

	/// <summary>
	/// Group picked by the last tap on a friendly soldier, or -1 after a hero or toushiji tap. Wall
	/// and flag_in orders are applied to this group.
	/// </summary>
	public static int iSelGroupIndexOld=-1;

	public static int m_iSdKillCount=0;
	public static int m_iSdenmKillCount=0;
	
	public static int iSceneSDCount = 0;
	
	/// <summary>
	/// Set elsewhere and used by TransportVelPro, which clears each flag and sets the matching
	/// transport step to 10.
	/// </summary>
	public static bool bCreatNext = false;
	public static bool bCreatNextenm = false;
	float timeHit = 0;
	float tempcount=0;
	bool bfff;
	GameObject Eff_Heal_2;
	GameObject DrawDirLine;
	GameObject DrawBzLine;
	Material matLineBlue;
	Material matLineRed;
	public static GameObject canvas;
	public static GameObject canvas_0;
	
	/// <summary>
	/// Parent object of the last tapped collider whose name contains "toushiji"; selection index
	/// 10001 refers to it.
	/// </summary>
	public  static GameObject gbToushijiSel=null;
	/// <summary>
	/// One record per group. Several fields use marker values: vMeetPos.x or vMeetPosDir.x of -1000
	/// means "not set", iArrowCountMax of -1000 marks a gongjian group out of arrows that now
	/// fights in melee, an empty attackGroupIndex means no enemy target, and the starting
	/// fdeltaAdjust of -5000 lets the first 1.5-second re-aim check pass at once.
	/// </summary>
	public class GroupState
	{	
		public string sGroupName;
		public bool isFormation;
		public Vector3 vPosStart;
		public Vector3 vPosFlag;
		public int isdCount;
		/// <summary>
		/// Fixed room for 110 soldiers; loops stop at isdCount. Entries become null once a soldier
		/// object is destroyed, so every loop tests the entry before use.
		/// </summary>
		public GameObject[] m_gbList = new GameObject[110];
		/// <summary>
		/// Kept in the same order as m_gbList, so index i in both arrays refers to the same
		/// soldier; UpdateIconPro reads it after checking m_gbList[i].
		/// </summary>
		public Navsoldier[] m_Navsoldier= new Navsoldier[110];
		public Vector3 vTargetPos;
		public Vector3 vTargetPosGJ;
		public bool bGJself;
		public Vector3 vSelfPos;
		public Vector3 vMeetPos; 
		public Vector3 vMeetPosDir;
		
		public int iAttackCount;
		public int iAttackCountMax;
		public Vector3 vAttackMoveDir;
		
		public string attackGroupIndex;
		public string attackWallIndex;
		public GameObject gbAttackWall;
		
		public bool bFlagMove;
		public bool bAdjustGroup;
		public bool bMoveToTarget; 
		/// <summary>
		/// Remaining arrows as read by the toushiji bar (divided by iArrowMax). The value -1000
		/// marks melee mode, which is why several checks test "&gt; -1000".
		/// </summary>
		public float iArrowCountMax;
		public float iArrowCountMaxDef;
		public int iArrowUseCount;
		public int iArrowMax;
		public float fHPCount;
		public float fHPCountMax; 
		public int iGroupIndex;
		public float fdeltaAdjust;
		/// <summary>
		/// Adds fCheckTimeCount on each check while enough soldiers are fighting. When it passes
		/// fListspeedWait the group re-forms at its meeting point.
		/// </summary>
		public float fAdjustCount; 
		public float fListspeedWait;
		public string attackFrontIndex;
		public bool bInitMeetPos;
		
		public bool bCheckMeet;
		
		/// <summary>
		/// Group order state. The code here writes "movenull", "movetarget" and "wait", and Update
		/// skips line drawing for "" and "wait".
		/// </summary>
		public string sStrStatus;
		public int iAliveCount;
		public int iAnimaInt;
		
		public GameObject gbCenter;
		public GameObject gbflag_Icon;
		public GameObject  gbLineDir;	
		public GameObject  gbLineBz;	
		public bool bSel;
		public List<int> iToolList =new List<int>();
		public int iPlayAdIndex;
		public GameObject gbflag_Icon_Process;
		/// <summary>
		/// Step of the one-time gongjian re-form. At 1, Update re-forms the group and moves it to
		/// 2. At 2, UpdateFormation leaves vTargetPosGJ alone. A new tap on the map sets the last
		/// picked group back to 0.
		/// </summary>
		public int iUpdateGongjianPos;
		public NavMeshPath path_center;
		public float fcountIconAtk;
		public float fCountSort;
		public GroupState()
		{
			fcountIconAtk = 0;
			bSel = false;
			iAnimaInt = 0;
			iArrowMax = 0;
			iAttackCount = 0;
			attackGroupIndex = ""; 
			sStrStatus = "";
			attackFrontIndex = "";
			attackWallIndex = "";
			bFlagMove = false;
			bAdjustGroup = false;
			bMoveToTarget = false; 
			bGJself = false;
			iAttackCountMax = 6;
			iArrowUseCount = 0;
			fHPCountMax = 10;
			fdeltaAdjust = -5000;
			vMeetPos.x = -1000;
			vMeetPosDir.x = -1000;
			fAdjustCount =0;
			bCheckMeet= false;
			gbCenter = null;
			gbAttackWall =null;
			gbflag_Icon = null;
			gbLineDir= null; 
			gbLineBz = null;
			iPlayAdIndex = -1;
			gbflag_Icon_Process =null;
			path_center = null;
			iUpdateGongjianPos = 0;
		}
	} 
	
	public static GameObject gbKillText = null;

	/// <summary>
	/// Start fills all 120 slots, so lookups never see null records. Only slots below iAddAllGroup
	/// and the toushiji slots from 100 are read in practice.
	/// </summary>
	public static GroupState[] sGroupState = new GroupState[120];
	
	public static int iGroupCount = 10;	//群体数量	
	/// <summary>
	/// Upper bound for most per-group loops and name lookups; Start sets it to zero.
	/// </summary>
	public static int iAddAllGroup = 0; //已经加载的群体数量
	
	/// <summary>
	/// Pairs a soldier with its distance to the formation target, so UpdateFormation can match
	/// sorted distances back to objects.
	/// </summary>
	private struct MoveObjTemp
	{
		public float fdis;
		public GameObject obj;
	}

	/// <summary>
	/// Sets the trail array sizes in Start; with 20 that gives 120 triangle indices and 42
	/// vertices.
	/// </summary>
	public  int quality = 20;
	public float anglefov =100;
	public float dist_min =0.8f;
	public float dist_max =1.0f;
	
	private bool btouchDown = false;
	private float fTouchCount = 0;
	private bool m_bTouchOnce = false;
	
	/// <summary>
	/// Start sets this to 0.1 and later to 0.3, so group checks run every 0.3 seconds and
	/// fAdjustCount grows by 0.3 per check.
	/// </summary>
	private float fCheckTimeCount = 0.3f;
	
	public static GameObject gbCubeCenterGroup;

	GameObject  bullet_tsq;
	public static GameObject TeamKillText;
	public static GameObject TeamKillImage;
    public static GameObject fly_tip_text;
    public static GameObject[] VenomSpell = new GameObject[10];
    private GameObject debugTxt;
	
	void Awake () 
	{
		Debug.Log("##########Navsoldier_awake");		
	}
	
	
	/// <summary>
	/// Recorded when a touch begins. A tap that started over UI is therefore ignored on release,
	/// even if the finger ends over the map.
	/// </summary>
	bool glbtouchedUI=false;
	
	GameObject gbFlag_in;
	/// <summary>
	/// Index, as a string, of the group bound to the tapped flag_in object; "-1" means none. While
	/// it is set, UpdateFormation shows the flag's renderer.
	/// </summary>
	string sFlag_in_index="-1";
	
	public static GameObject BlueSpellMain;
    AudioSource m_AudioSource;
	public static  AudioSource sound_cmd;
	GameObject gbHero;
	/// <summary>
	/// Must run before Update reads sGroupState, since it builds all 120 records. It also resets
	/// every static counter and flag, because static fields keep their values across scene loads.
	/// Scene objects are found by exact name, so a renamed object leaves its field null.
	/// </summary>
	void Start () 
	{
		Debug.Log("##########op_soldier");
		
		gbCubeCenterGroup = GameObject.Find("CubeCenterGroup");
		
		m_AudioSource = GetComponent<AudioSource>();
		sound_cmd= GameObject.Find("sound_cmd").GetComponent<AudioSource>();
		for(int i = 0; i < 120; i++)
		{
			sGroupState[i] = new GroupState();
		}
		sFlag_in_index  ="-1";
		// Trail buffers sized from quality: with 20 that is 20*2*3 = 120 triangle indices and
		// 20*2+2 = 42 vertices, with UVs and normals matching the vertex count.
		triangles = new int[(quality) * 2 * 3];
		
		vertices = new Vector3[quality * 2 + 2];
		uvs = new Vector2[vertices.Length];
		normals = new Vector3[vertices.Length];
		fCheckTimeCount = 0.1f;
	 
	 	gbHero = GameObject.Find("Hero");
		canvas = GameObject.Find("CanvasFlag");
		canvas_0 = GameObject.Find("Canvas");
		walDis = GameObject.Find("walDis");
		flag_in = GameObject.Find("flag_in");
		Eff_Heal_2= GameObject.Find("Eff_Heal_2");	
		DrawDirLine = GameObject.Find("DrawDirLine");
		DrawBzLine=GameObject.Find("DrawBzLine");
		
		gbKillText = GameObject.Find("KillText"); 
		

		// Only the first eight of the ten VenomSpell slots are filled, from objects named
		// VenomSpellMain_0 to VenomSpellMain_7.
		for (int i = 0 ; i < 8 ; i++)
		  {
		  	VenomSpell[i] =GameObject.Find("VenomSpellMain_"+i.ToString());  
		  }
        TeamKillImage = GameObject.Find("TeamKillImage");
        TeamKillText = GameObject.Find("TeamKillText");
        BlueSpellMain = GameObject.Find("BlueSpellMain");

        fly_tip_text = GameObject.Find("fly_tip_text");
		iGroupCount = 10;
		iAddAllGroup = 0;
		
		fUpdateIcon = 0;
		fUpdateIcontsj = 0;
		fUpdatePathLine = 0;
		m_bUpdatePos= false;
		timeHit = 0;
		tempcount=0;
		iSoldierCount = 0;
		iCheckGroupIndex=-1;
		attackGroupIndex="";
		m_iSdCount = 0;
		iSelGroupIndexOld =-1;
		m_iSdKillCount=0;
		m_iSdenmKillCount=0;
		iSceneSDCount = 0;
		bCreatNext = false;
		bCreatNextenm = false;
		// This later assignment wins, so group checks run every 0.3 seconds.
		fCheckTimeCount = 0.3f;
		btouchDown = false;
		fTouchCount = 0;
		m_bTouchOnce = false;
		HpCenter= GameObject.Find("HpCenter");
		
		matLineBlue= Resources.Load <Material>("Materials/fightline_blue");
		matLineRed= Resources.Load <Material>("Materials/fightline_red");		
		
		// Moves the four wall progress items far off-canvas. This file hides UI by moving it to
		// large offsets like this rather than disabling it.
		for(int i=0;i<4;i++)
		{
			GameObject gbw_pro =canvas.transform.Find("wall_pro_item_"+i).gameObject;
			gbw_pro.transform.localPosition = new Vector3(10000,10000,0);	
		}	
		
	}
	
	/// <summary>
	/// Checks the default (mouse) pointer; touch handling in Update uses the fingerId overload
	/// instead.
	/// </summary>
	bool IsTouchedUI()
	{
        bool bTouched = false;
        if(EventSystem.current.IsPointerOverGameObject())
        {
            bTouched = true;
        }
        return bTouched;
	}
	
	
	/// <summary>
	/// Replaces the first 50 group records with new ones and sets iCheckGroupIndex back to -1; the
	/// ids, colours and soldier objects looked up here stay local to the call.
	/// </summary>
	void BuildFightShape( bool onlyMap=false)
	{
		
	  	int width=25;	//7 6
		int height=8;
		
		for(int i = 0; i < 50; i++)
		{
			sGroupState[i] = new GroupState();
		} 
		
		Color col = new Color(17f/255,231f/255,186f/255);
		string[] strID = new string[10];
		Color[] colList = new Color[10];
		string[] sarr = sPlaysdTag.Split('|');
		for(int i=0;i<sarr.Length;i++)
		{
			strID[i] = sarr[i];
			colList[i]=col;
		}
	 
		int wordCenter = height*width/5;
		
	 	GameObject bui =GameObject.Find("CubeSoldier");
	 	GameObject bui0=GameObject.Find("SphereSoldier");
	 	GameObject bui1 =GameObject.Find("CapsuleSoldier");
	 	GameObject bui2=GameObject.Find("CylinderSoldier");
	 	
	 	
	 	iCheckGroupIndex=-1;

	}

	/// <summary>
	/// Depth-first recursion that sets the same layer on the object and every descendant; a null
	/// object ends that branch.
	/// </summary>
	void SetLayer(GameObject obj,int layer)
	{
		if(obj == null)
		{
			return;
		}
		obj.layer = layer;
		Transform trs = obj.transform;
		for(int i = 0; i < trs.childCount; i++)
		{
			SetLayer(trs.GetChild(i).gameObject,layer);
		}
	}

	/// <summary>
	/// Linear search of the loaded groups; returns the first record with that name, or -1.
	/// </summary>
	int getGroupIndexByname(string sname)
	{
		for(int i=0;i<iAddAllGroup;i++)
		{
			if(sGroupState[i].sGroupName == sname)
			{
				return  i;
			} 
		}
		return -1;
	}

	/// <summary>
	/// Without bMul, first clears every earlier selection: it hides the "selsd" child renderers,
	/// empties the direction line, collapses each Bezier arc to zero width, clears the hero and
	/// toushiji markers, and empties the list. It then shows the marker for the new pick (10000
	/// hero, 10001 gbToushijiSel, any other non -1 value a group) and records the pick. Passing -1
	/// clears the list.
	/// </summary>
	void GroupSel(int iGpIndex,bool bMul)
	{	
		if(!bMul)
		{	
			for(int i = 0; i < UI_soldierButton.m_iListOldSel.Count; i++)
				{
					int iI=UI_soldierButton.m_iListOldSel[i];
					// Values of 10000 and above stand for the hero or the toushiji and have no
					// group record here, so only real group indices are cleared in this loop.
					if(iI <10000)
					{
						for(int j = 0; j < sGroupState[iI].isdCount; j++)
						{
							GameObject gbsel1 = sGroupState[iI].m_gbList[j] ;
							if(gbsel1)
							{
								foreach(Transform trs in gbsel1.transform)
								{
									if(trs.name == "selsd")
									{
										trs.gameObject.GetComponent<Renderer>().enabled= false; 
									}
								}	
							}
						} 
						if(sGroupState[iI].gbLineDir)
						{	
							sGroupState[iI].gbLineDir.GetComponent<LineRenderer>().positionCount = 0;	 
							sGroupState[iI].bSel = false;
						}
						if(sGroupState[iI].gbLineBz)
						{	
							LineRenderer lineRender = sGroupState[iI].gbLineBz.GetComponent<LineRenderer>();
							Bezier bz = sGroupState[iI].gbLineBz.GetComponent<Bezier>();
							lineRender.positionCount = 0;	
							lineRender.startWidth = 0;
							lineRender.endWidth = 0;
							bz.bDraw = true;
							sGroupState[iI].bSel = false;
						}
					}
				}
			
			GameObject[] gbarr = GameObject.FindGameObjectsWithTag("toushiji");
			foreach(GameObject gbss in gbarr)
			{
				string []sarr = gbss.name.Split('_');						
				// The second '_' part of the name must be an integer, or int.Parse throws. The
				// number plus iTsjGroupFrom gives the record slot.
				int iGpIndexGJ = int.Parse(sarr[1]);
				iGpIndexGJ= iTsjGroupFrom+iGpIndexGJ; 
				// The arc object is created on first use so every toushiji has one to collapse.
				if( sGroupState[iGpIndexGJ].gbLineBz == null)
				{
					sGroupState[iGpIndexGJ].gbLineBz = Instantiate(DrawBzLine);
				}
				LineRenderer lineRender = sGroupState[iGpIndexGJ].gbLineBz.GetComponent<LineRenderer>();
				Bezier bz = sGroupState[iGpIndexGJ].gbLineBz.GetComponent<Bezier>();
				lineRender.positionCount = 0;	
				lineRender.startWidth = 0;
				lineRender.endWidth = 0;
				bz.bDraw = true;
				sGroupState[iGpIndexGJ].bSel = false; 
			 }
			{
				if(gbHero)
				{
					foreach(Transform trs in gbHero.transform)
					{
						if(trs.name == "selsd")
						{
							trs.gameObject.GetComponent<Renderer>().enabled= false; 
						}
					}	
				}
				GameObject[] gbarr_0 = GameObject.FindGameObjectsWithTag("toushiji");
				foreach(GameObject gbss in gbarr_0)
				{
					foreach(Transform gg in  gbss.transform)
					{
						if(gg.name == "selsd")
						{
							gg.gameObject.GetComponent<Renderer>().enabled= false; 
						}
					} 
				}
				UI_soldierButton.m_iListOldSel.Clear();
			}
		}
		if(iGpIndex==10000)
		{
			if(gbHero)
			{
				foreach(Transform trs in gbHero.transform)
				{
					if(trs.name == "selsd")
					{
						trs.gameObject.GetComponent<Renderer>().enabled= true; 
					}
				}	
			} 
		}
		else  if(iGpIndex==10001)
		{ 
			if(gbToushijiSel)
			{
				foreach(Transform trs in gbToushijiSel.transform)
				{
					if(trs.name == "selsd")
					{
						trs.gameObject.GetComponent<Renderer>().enabled= true; 
					}
				} 	
			}
		}
		else if(iGpIndex!=-1)
		{
			for(int i = 0; i < sGroupState[iGpIndex].isdCount; i++)
			{
				GameObject gbsel1 = sGroupState[iGpIndex].m_gbList[i] ;
				if(gbsel1)
				{
					foreach(Transform trs in gbsel1.transform)
					{
						if(trs.name == "selsd")
						{
							trs.gameObject.GetComponent<Renderer>().enabled= true; 
						}
					} 
				}
			} 
			// Highlights the enemy group this group is attacking: it sets that record's
			// fcountIconAtk to 1, moves its cir_attch marker into view and starts the icon effect.
			// For this class's own groups, UpdateIconPos hides the marker 3 seconds later.
			if(sGroupState[iGpIndex].attackGroupIndex !="")
			{
				enm_Ctl_AI.sGroupState[int.Parse(sGroupState[iGpIndex].attackGroupIndex)].fcountIconAtk=1;
				enm_Ctl_AI.sGroupState[int.Parse(sGroupState[iGpIndex].attackGroupIndex)].gbflag_Icon.transform.Find("cir_attch").GetComponent<RectTransform>().anchoredPosition = new Vector3(1.7f,-1.3f,0);
				enm_Ctl_AI.sGroupState[int.Parse(sGroupState[iGpIndex].attackGroupIndex)].gbflag_Icon.SendMessage("StartEffect");
			}
			sGroupState[iGpIndex].bSel =true;
		}
		if(iGpIndex!=-1)
		{
			UI_soldierButton.m_iListOldSel.Add(iGpIndex);
			// Duplicates are removed through a HashSet, so the list order is whatever the set
			// yields rather than the order of selection.
			UI_soldierButton.m_iListOldSel = removeDuplicate(UI_soldierButton.m_iListOldSel);
		}
		else
		{
			UI_soldierButton.m_iListOldSel.Clear();
		}
	}	
	/// <summary>
	/// Builds and returns a new list; the caller must store the result, as GroupSel does.
	/// </summary>
	private List<int> removeDuplicate(List<int> list) 
	{	
		 
  		 list = new List<int>(new HashSet<int>(list));
 	 	
  	 	 return list;
	}
	/// <summary>
	/// For the toushiji (10001) the select sound always restarts. For a group it plays only when
	/// the source is idle, together with one of three voice clips named group+"_sel_0".."_sel_2"
	/// (Random.Range with ints excludes the top value). It also sets iPlayKind on the centre object
	/// named group+"Center_"+index.
	/// </summary>
	void playSoundGroupSel(int iGroupIndex)
	{
		if(iGroupIndex == 10001)
		{
			m_AudioSource.clip =(AudioClip)Resources.Load("audio/fight_sel",typeof(AudioClip));
			m_AudioSource.Play();
		}
		else
		{
			if(!(m_AudioSource.isPlaying))
			{
				m_AudioSource.clip =(AudioClip)Resources.Load("audio/fight_sel",typeof(AudioClip));
				m_AudioSource.Play();
				sound_cmd.clip =(AudioClip)Resources.Load("audio/fight_cmd/"+sGroupState[iGroupIndex].sGroupName+"_sel_"+UnityEngine.Random.Range(0,3).ToString() ,typeof(AudioClip));
				sound_cmd.Play();
				gbCubeCenterGroup.transform.Find(sGroupState[iGroupIndex].sGroupName+"Center_"+iGroupIndex.ToString()).gameObject.GetComponent<GroupAudio>().iPlayKind=0;
			}
		}					
	}
	/// <summary>
	/// Same as GroupSel(-1,false): clears all selection markers and lines and empties the selection
	/// list.
	/// </summary>
	public void CancelSel()
	{
		GroupSel(-1,false);
	}
	
	/// <summary>
	/// Returns the flag of the first group with that name, or false when no loaded group matches.
	/// </summary>
	bool GetGroupFormation(string sname)
	{
		for(int i=0;i<iAddAllGroup;i++)
		{
			if(sGroupState[i].sGroupName == sname)
			{
				return  sGroupState[i].isFormation ;
			}
		}
		return false;
	}	
	/// <summary>
	/// Changes only the first group with that name and does nothing if none matches.
	/// </summary>
	void SetGroupFormationstate(string sname,bool bstate)
	{
		for(int i=0;i<iAddAllGroup;i++)
		{
			if(sGroupState[i].sGroupName == sname)
			{
				 sGroupState[i].isFormation = bstate;
				 return;
			}
		}
	}
	void UpdateFight(string sname)
	{
	}
	
	private  float fUpdateIcon=0;
	private  float fUpdateIcontsj=0;
	private  float fUpdatePathLine=0;
	GameObject walDis;
	GameObject HpCenter;
	GameObject flag_in;
	GameObject RobHpBack;

	/// <summary>
	/// Fill = (live soldiers * MainData.iArrowMax - sum of iArrowCount) / (all slots * iArrowMax).
	/// Example: iArrowMax 20, 10 slots, 8 alive, sum 60: (160-60)/200 = 0.5, which is not above
	/// 0.5, so material m_2 is used. Ranges: above 0.75 gives m_0, above 0.5 gives m_1, 0.25 to 0.5
	/// gives m_2, and 0.25 or less gives m_3 (it is checked last and wins). Dead soldiers still
	/// count in the divisor.
	/// </summary>
	void UpdateIconPro(int iGroupIndex)
	{
		int iCount=0;
		int iGroupAllGJCount=0;
		for(int i = 0; i < sGroupState[iGroupIndex].isdCount; i++)
		{
			if( sGroupState[iGroupIndex].m_gbList[i])
			{
				Navsoldier ss =sGroupState[iGroupIndex].m_Navsoldier[i];
				iCount += ss.iArrowCount; 
				iGroupAllGJCount++;
			}
		} 
		
		GameObject gbFlagIcon =sGroupState[iGroupIndex].gbflag_Icon;
		if(gbFlagIcon)
		{ 
			foreach(Transform trs in gbFlagIcon.transform)
			{
				if(trs.name == "proCenter")
				{ 
					Vector3 vScale = trs.gameObject.transform.localScale;
					
					float fCount0 = iGroupAllGJCount*MainData.iArrowMax - iCount;
					float fArrCMax = sGroupState[iGroupIndex].isdCount*MainData.iArrowMax;
					
					float fArrValue = fCount0/fArrCMax;
					vScale.x = fArrValue;
					
					Material mat= null;
					float  f0=0.75f;
					float  f1= 0.5f;
					if(vScale.x > f0)
					{ 	
						mat = Resources.Load<Material>("Materials/arrowPro/m_0");
					} 
					if(vScale.x <= f0 && vScale.x > f1)
					{
						mat = Resources.Load<Material>("Materials/arrowPro/m_1");
					}
					f0= 0.5f;
					f1= 0.25f;
					if(vScale.x <= f0 && vScale.x >= f1)
					{
						mat = Resources.Load<Material>("Materials/arrowPro/m_2");
					}
					if(vScale.x <= f1)
					{
						mat = Resources.Load<Material>("Materials/arrowPro/m_3");
					} 
					trs.gameObject.GetComponent<Image>().material = mat;
					
					trs.gameObject.GetComponent<Image>().fillAmount = vScale.x; 
					// At 10 or fewer, the group is marked -1000 (melee mode, which Update's attack
					// logic then uses), the bar is swapped to the empty sprite and the fill is
					// moved off-screen.
					if(fCount0 <= 10)
					{
						sGroupState[iGroupIndex].iArrowCountMax =-1000;
						Sprite sp1 = Resources.Load("Materials/arrowPro/ArrowPro_empt",typeof(Sprite)) as Sprite; 
						gbFlagIcon.transform.Find("ArrowProBack").GetComponent<Image>().sprite = sp1;
						gbFlagIcon.transform.Find("proCenter").GetComponent<RectTransform>().localPosition= new Vector3(10000,1000,0); 
					}
					break;
				}
			}
		}
	}
	
	void calTranVel(int iGroupIndex)
	{
				
	}
	
	/// <summary>
	/// Places each toushiji icon over its object and, for a selected one, draws the aiming arc and
	/// its ammo bar. Objects whose name has no '_' are skipped. Screen-to-canvas example: on a
	/// 1920x1080 screen with a 1280x720 canvas, a point at (1440,540) is 480 right of centre,
	/// 480/1920*1280 = 320, so the icon sits at (230,0) after the -90 shift.
	/// </summary>
	void UpdateIconTsj()
	{
		GameObject[] gbarr = GameObject.FindGameObjectsWithTag("toushiji");
		for(int i=0; i<gbarr.Length; i++)
		{
			string sname=gbarr[i].name;
			if(sname.IndexOf("_")!= -1)
			{
				string []sarr = sname.Split('_');
				int ipack = int.Parse(sarr[1]);	
				  
				if(!canvas)
				{
					canvas = GameObject.Find("CanvasFlag");
				}
				Vector2 uiOffset = canvas.GetComponent<RectTransform>().sizeDelta;
				Vector2 viewportPosition =Camera.main.WorldToScreenPoint(gbarr[i].transform.position);
				Vector2 size1;
				size1.x = viewportPosition.x - Screen.width / 2;
				size1.y = viewportPosition.y - Screen.height / 2;
				Vector2 size;
				size.x = (size1.x / Screen.width) * uiOffset.x;
				size.y =( size1.y / Screen.height) * uiOffset.y; 
				
				GameObject gbFlagIcon =sGroupState[iTsjGroupFrom+ipack].gbflag_Icon;
				if(gbFlagIcon)
				{
					gbFlagIcon.transform.localPosition =new Vector3(size.x-90,size.y,0);
				}
				ipack = iTsjGroupFrom+ipack;
				if(sGroupState[ipack].bSel)
				{
					if(sGroupState[ipack].gbLineBz == null)
					{
						sGroupState[ipack].gbLineBz = Instantiate(DrawBzLine);
					}
					LineRenderer lr =sGroupState[ipack].gbLineBz.GetComponent<LineRenderer>();
					lr.positionCount = 0;
					
					Vector3 vB = gbarr[i].transform.position;
					vB.y=5;
					// The arc shows only when the tap point is more than 20 units from the object,
					// measured with the object lifted to y 5. The Bezier control point is the
					// midpoint raised to y 35.
					if(Vector3.Distance(vB,(m_worldPos))>20)
					{
						lr.startWidth=1.5f;
						lr.endWidth=1.5f;
						lr.material= matLineRed;
						vB.y=0;
						Bezier by =sGroupState[ipack].gbLineBz.GetComponent<Bezier>();
						by.bDraw = true;
						Vector3 vCenter = (vB+m_worldPos)/2;
						vCenter.y = 35;
						by.vA = vB;
						by.vB = m_worldPos;
						by.vCenter = vCenter;	
					}
				}
				if(gbFlagIcon)
				{
					foreach(Transform trs in gbFlagIcon.transform)
					{
						if(trs.name == "proCenter")
						{ 
							Vector3 vScale = trs.gameObject.transform.localScale;
							
							// Negative values, including the -1000 marker, are raised to 0 so the
							// fill stays in 0..1. A zero fill then swaps in the empty sprite and
							// moves the bar off-screen.
							if( sGroupState[ipack].iArrowCountMax < 0)
							{
								sGroupState[ipack].iArrowCountMax = 0;
							}
							float fArrValue = sGroupState[ipack].iArrowCountMax/sGroupState[ipack].iArrowMax;
							vScale.x = fArrValue;
							
							Material mat= null;
							float  f0=0.75f;
							float  f1= 0.5f;
							if(vScale.x > f0)
							{ 	
								mat = Resources.Load<Material>("Materials/arrowPro/m_0");
							} 
							if(vScale.x <= f0 && vScale.x > f1)
							{
								mat = Resources.Load<Material>("Materials/arrowPro/m_1");
							}
							f0= 0.5f;
							f1= 0.25f;
							if(vScale.x <= f0 && vScale.x >= f1)
							{
								mat = Resources.Load<Material>("Materials/arrowPro/m_2");
							}
							if(vScale.x <= f1)
							{
								mat = Resources.Load<Material>("Materials/arrowPro/m_3");
							} 
							trs.gameObject.GetComponent<Image>().material = mat;
							
							trs.gameObject.GetComponent<Image>().fillAmount = vScale.x;
							if(vScale.x<=0)
							{  
								Sprite sp1 = Resources.Load("Materials/arrowPro/ArrowPro_empt",typeof(Sprite)) as Sprite; 
								gbFlagIcon.transform.Find("ArrowProBack").GetComponent<Image>().sprite = sp1;
								trs.gameObject.GetComponent<RectTransform>().localPosition= new Vector3(10000,1000,0);
							}
						}
					}
				}
				
			}
		}
	}
	
	/// <summary>
	/// Keeps RobHpBack 16 units above InitFightMap.flag_in on the flag canvas, using the same
	/// screen-to-canvas mapping as the other icons; nothing moves while either object is missing.
	/// </summary>
	void UpdateIconFlag()
	{
		if(InitFightMap.flag_in)
		{		
			Vector3 vtag = InitFightMap.flag_in.transform.position;
			Vector3 ver3Dir = new Vector3(0,1,0);
			Vector3 vPos = vtag+ver3Dir*16;
			if(!canvas)
			{
				canvas = GameObject.Find("CanvasFlag");
			}
			Vector2 uiOffset = canvas.GetComponent<RectTransform>().sizeDelta;
			Vector2 viewportPosition =Camera.main.WorldToScreenPoint(vPos);
			Vector2 size1;
			size1.x = viewportPosition.x - Screen.width / 2;
			size1.y = viewportPosition.y - Screen.height / 2;
			Vector2 size;
			size.x = (size1.x / Screen.width) * uiOffset.x;
			size.y =( size1.y / Screen.height) * uiOffset.y;
			if(RobHpBack)
			{
				RobHpBack.transform.localPosition =new Vector3(size.x,size.y,0);
			}
		}
	}
	
	/// <summary>
	/// The first live soldier stands in for the whole group. With no live soldier the icon stays
	/// where it was. Each call also refreshes vSelfPos and sets vPosFlag to that soldier's position
	/// before the canvas mapping, with the icon shifted by (-50,+150).
	/// </summary>
	void UpdateIconPos(int iGroupIndex)
	{	  
		
		GameObject gbFirst = null;		
		for(int i = 0; i < sGroupState[iGroupIndex].isdCount; i++)
		{
			GameObject gballSd= sGroupState[iGroupIndex].m_gbList[i];
			if(gballSd)
			{
				gbFirst = gballSd;
				break;
			} 
		}
		if(gbFirst)
		{
			// A value above zero is a running timer; after more than 3 seconds it goes back to 0
			// and the cir_attch marker is moved off-screen.
			if(sGroupState[iGroupIndex].fcountIconAtk>0)
			{
				sGroupState[iGroupIndex].fcountIconAtk+=Time.deltaTime;
				if(sGroupState[iGroupIndex].fcountIconAtk>3)
				{
					sGroupState[iGroupIndex].fcountIconAtk=0;
					sGroupState[iGroupIndex].gbflag_Icon.transform.Find("cir_attch").GetComponent<RectTransform>().position= new Vector3(10000,0,0);
				}
			}
			Vector3 vPlayer = Vector3.zero;
			string sName = sGroupState[iGroupIndex].sGroupName;
			UpdateSelfPos(iGroupIndex);
			vPlayer = gbFirst.transform.position;
			 
			Vector3 vDir = new Vector3(-1,0,0);
			if(sName.IndexOf("enm")!= -1)
			{
				 vDir = new Vector3(1,0,1);
			}
			 
			Vector3 vPosTarget = sGroupState[iGroupIndex].vTargetPos+vDir*3;
			 
			// vPosFlag keeps the soldier's real height; only the copy used for the arrival test is
			// flattened to y 5. bFlagMove clears once that copy is within 0.2 of the target plus
			// three units along vDir.
			sGroupState[iGroupIndex].vPosFlag = vPlayer;
				 vPlayer.y = 5;
			if(Vector3.Distance(vPosTarget,vPlayer)<0.2f)
			{
				sGroupState[iGroupIndex].bFlagMove = false;	
			}
			
			if(!canvas)
			{
				canvas = GameObject.Find("CanvasFlag");
			}
			Vector2 uiOffset = canvas.GetComponent<RectTransform>().sizeDelta;
			Vector2 viewportPosition =Camera.main.WorldToScreenPoint(sGroupState[iGroupIndex].vPosFlag);
			
			Vector2 size1;
			size1.x = viewportPosition.x - Screen.width / 2;
			size1.y = viewportPosition.y - Screen.height / 2;
			Vector2 size;
			size.x = (size1.x / Screen.width) * uiOffset.x;
			size.y =( size1.y / Screen.height) * uiOffset.y;
			
			GameObject gbFlagIcon =sGroupState[iGroupIndex].gbflag_Icon;
			if(gbFlagIcon)
			{
				gbFlagIcon.transform.localPosition =new Vector3(size.x-50,size.y+150,0);
			}
		}
		 
	}
	
	 /// <summary>
	 /// Only selected groups get a line. A gongjian group with an enemy target and arrows left gets
	 /// a red arc to the densest part of that enemy group, and its direction line is emptied. Other
	 /// groups get a straight-segment line instead: red while attacking, blue otherwise.
	 /// </summary>
	 void DrawLineArrow(int iGroupIndex)
	{
		if(sGroupState[iGroupIndex].bSel)
		{
			if(sGroupState[iGroupIndex].gbLineDir == null)
			{
				sGroupState[iGroupIndex].gbLineDir = Instantiate(DrawDirLine);
			} 
			LineRenderer lrBz=null;
			if(sGroupState[iGroupIndex].sGroupName == "gongjian")
			{
				if(sGroupState[iGroupIndex].gbLineBz == null)
				{
					sGroupState[iGroupIndex].gbLineBz = Instantiate(DrawBzLine);
				}
			}

			if(sGroupState[iGroupIndex].sGroupName == "gongjian" 
				&& sGroupState[iGroupIndex].attackGroupIndex!=""
				&&sGroupState[iGroupIndex].iArrowCountMax > -1000)
			{
				// Refreshes vTargetPosGJ from the enemy group before it becomes the arc end.
				UpdateTargetPosGJ(sGroupState[iGroupIndex].attackGroupIndex,iGroupIndex);  
				LineRenderer lineRender = sGroupState[iGroupIndex].gbLineDir.GetComponent<LineRenderer>();
				lineRender.positionCount = 0;			 
				 
				lrBz = sGroupState[iGroupIndex].gbLineBz.GetComponent<LineRenderer>();				
				lrBz.startWidth=1.5f;
				lrBz.endWidth=1.5f;
				
				if(sGroupState[iGroupIndex].attackGroupIndex!="")
				{
					lrBz.material = matLineRed;
				}
				else
				{
					lrBz.material = matLineBlue;
				}
				Bezier bz =  sGroupState[iGroupIndex].gbLineBz.GetComponent<Bezier>();

				bz.bDraw = true;
				
				Vector3 vB = sGroupState[iGroupIndex].vTargetPosGJ;
				Vector3 vCenter = (vB+sGroupState[iGroupIndex].vPosFlag)/2;
				vCenter.y = 35;
				bz.vA = sGroupState[iGroupIndex].vPosFlag;
				bz.vB = vB;
				bz.vCenter = vCenter;	
			}
			else
			{ 
				
				LineRenderer lineRender;
				if(sGroupState[iGroupIndex].gbLineBz)
				{	
					lineRender = sGroupState[iGroupIndex].gbLineBz.GetComponent<LineRenderer>();
					lineRender.positionCount = 0;	
				}
				lineRender = sGroupState[iGroupIndex].gbLineDir.GetComponent<LineRenderer>();
						
				GameObject gbFirst = null;		
				for(int i = 0; i < sGroupState[iGroupIndex].isdCount; i++)
				{
					GameObject gballSd= sGroupState[iGroupIndex].m_gbList[i];
					if(gballSd)
					{
						gbFirst = gballSd;
						break;
					} 
				}
				if(gbFirst)
				{
					// Uses the first live soldier's NavMeshAgent path; its corners are lifted to y
					// 5 so the line draws above the ground.
					NavMeshAgent nmagent = gbFirst.GetComponent<NavMeshAgent>();
					NavMeshPath path = nmagent.path;
					Vector3[] vpath = path.corners;
					
					if(sGroupState[iGroupIndex].attackGroupIndex!="")
					{
						lineRender.material = matLineRed;
					}
					else
					{
						lineRender.material = matLineBlue;
					}
					lineRender.startWidth=1.5f;
					lineRender.endWidth=1.5f;
					
					if(nmagent.hasPath == true)
						{
							for(int i=0;i<vpath.Length;i++)
							{
								vpath[i].y = 5;
							}
							lineRender.positionCount = vpath.Length;
							for(int i=0;i<vpath.Length;i++)
							{
					 			lineRender.SetPosition(i, vpath[i]);
							}
						}
						else
						{	
							// Without a path, a two-point line runs from the group's flag position
							// to the target at y 3.
							Vector3 vV = sGroupState[iGroupIndex].vTargetPos;  
							vV.y = 3;
							lineRender.positionCount = 2;
							lineRender.SetPosition(0, sGroupState[iGroupIndex].vPosFlag);
							lineRender.SetPosition(1, vV);
						}
				}
			
			}
		}
	}
	
	/// <summary>
	/// Samples at most the first five live soldiers and keeps the one with the most same-tagged
	/// "player" layer colliders within radius 4. The start value of -100 means the first sample
	/// always wins and ties keep the earlier one. With no live soldier, vSelfPos is left as it was.
	/// </summary>
	void UpdateSelfPos(int iIndex )
	{
		float fCircle=4;
		int iMaxCount=-100;
		int temp=0;
		for(int i = 0; i < sGroupState[iIndex].isdCount; i++)
		{
			GameObject gbdd =  sGroupState[iIndex].m_gbList[i];
			if(gbdd)
			{
				temp ++;
				if(temp>5)break;
				
				int imask = 1 << LayerMask.NameToLayer("player") ;
				Collider[] hitColliders = Physics.OverlapSphere(gbdd.transform.position, fCircle, imask);
				int iNearSameCount=0;
				for(int j = 0; j < hitColliders.Length; j++)
				{
					if( hitColliders[j].CompareTag(sGroupState[iIndex].sGroupName))
					{
						iNearSameCount++;
					}
				}
				if(iNearSameCount > iMaxCount)
				{
					iMaxCount = iNearSameCount;
					sGroupState[iIndex].vSelfPos = gbdd.transform.position;
				}
			}
		}
	}
	
	/// <summary>
	/// Same densest-soldier search over up to ten enemy soldiers on the "enemy" layer, written to
	/// vTargetPosGJ. sTargetTag must parse as an integer index into enm_Ctl_AI.sGroupState.
	/// </summary>
	void UpdateTargetPosGJ(string sTargetTag,int iIndexSelf)
	{
		int iIndex = int.Parse(sTargetTag);
		float fCircle=4;
		int iMaxCount=-100;
		int tempcout=0;
		for(int i = 0; i < enm_Ctl_AI.sGroupState[iIndex].isdCount; i++)
		{
			GameObject gbdd =  enm_Ctl_AI.sGroupState[iIndex].m_gbList[i];
			if(gbdd)
			{
				tempcout ++;
				if(tempcout>10)break;
				int imask = 1 << LayerMask.NameToLayer("enemy") ;
				Collider[] hitColliders = Physics.OverlapSphere(gbdd.transform.position, fCircle, imask);
				int iNearSameCount=0;
				for(int j = 0; j < hitColliders.Length; j++)
				{
					if( hitColliders[j].CompareTag(enm_Ctl_AI.sGroupState[iIndex].sGroupName))
					{
						iNearSameCount++;
					}
				}
				if(iNearSameCount > iMaxCount)
				{
					iMaxCount = iNearSameCount;
					sGroupState[iIndexSelf].vTargetPosGJ = gbdd.transform.position;
				}
			}
		}
	}
	/// <summary>
	/// Like UpdateTargetPosGJ but with up to five samples; it writes vTargetPos and sets
	/// bMoveToTarget whenever a sample is taken.
	/// </summary>
	void UpdateTargetPos(string sTargetTag,int iIndexSelf)
	{
		
		int iIndex = int.Parse(sTargetTag);
		float fCircle=4;
		int iMaxCount=-100;
		int tempcout=0;
		for(int i = 0; i < enm_Ctl_AI.sGroupState[iIndex].isdCount; i++)
		{
			GameObject gbdd =  enm_Ctl_AI.sGroupState[iIndex].m_gbList[i];
			if(gbdd)
			{
				tempcout ++;
				if(tempcout>5)break;
				int imask = 1 << LayerMask.NameToLayer("enemy") ;
				Collider[] hitColliders = Physics.OverlapSphere(gbdd.transform.position, fCircle, imask);
				int iNearSameCount=0;
				for(int j = 0; j < hitColliders.Length; j++)
				{
					if( hitColliders[j].CompareTag(enm_Ctl_AI.sGroupState[iIndex].sGroupName))
					{
						iNearSameCount++;
					}
				}
				if(iNearSameCount > iMaxCount)
				{
					iMaxCount = iNearSameCount;
					sGroupState[iIndexSelf].bMoveToTarget =true;
					sGroupState[iIndexSelf].vTargetPos = gbdd.transform.position;
				}
			}
		}
	}
	
	/// <summary>
	/// Runs only after a meeting point is set. The direction from the group's dense spot to that
	/// point is fixed once (while vMeetPosDir.x is -1000). The group then holds 5 units short of
	/// the point at y 5, re-formed with bAutoFind so soldiers already fighting keep fighting.
	/// </summary>
	void UpdateTargetPosWait(string sTargetTag,int iIndexPlayer)
	{
		if(sGroupState[iIndexPlayer].vMeetPos.x != -1000)
		{
			if(sGroupState[iIndexPlayer].vMeetPosDir.x == -1000)
			{
				UpdateSelfPos(iIndexPlayer);
				sGroupState[iIndexPlayer].vMeetPosDir = sGroupState[iIndexPlayer].vMeetPos - sGroupState[iIndexPlayer].vSelfPos;
				sGroupState[iIndexPlayer].vMeetPosDir.Normalize();
			}
			 
			int iIndex = int.Parse(sTargetTag);
			Vector3 vPos = sGroupState[iIndexPlayer].vMeetPos - sGroupState[iIndexPlayer].vMeetPosDir*5;
			Vector3 vTemp = new Vector3(vPos.x,5,vPos.z);

			sGroupState[iIndexPlayer].vTargetPos = vTemp; 
			UpdateFormation(iIndexPlayer.ToString(),sGroupState[iIndexPlayer].vTargetPos,true);
		}
		
	}
	
	/// <summary>
	/// sGroupIndex lists group indices separated by '|'. Each group's centre agent first plans a
	/// path; if any path is incomplete the whole call returns, with a tip and error sound unless
	/// bAutoFind is set. Otherwise every live soldier of all listed groups gets a grid slot around
	/// vDescPos, as vPosTarget with m_bUpdatePos set. Work arrays hold 500 entries.
	/// </summary>
	void UpdateFormation(string sGroupIndex,Vector3 vDescPos,bool bAutoFind)
	{
		NavMeshPath path_center=new NavMeshPath();
		float fSpace=1.2f;
		float fSpace2=1.2f; 
		int iSum2 =0;
		MoveObjTemp[] mot=new MoveObjTemp[500];
		GameObject[] gbList = new GameObject[500];
		string sNameOld="";	
		string[] strList = sGroupIndex.Split('|');
		float ifsp = 0;
		float fTotleCount;
		// Sets how far the centre target is pushed along ver3Dir00: 2 for a single group,
		// otherwise the number of groups.
		if(strList.Length == 1)
		{
			fTotleCount = strList.Length*2;
		}
		else
		{
			fTotleCount =strList.Length;
		}
		foreach(string sss in strList)
		{
			// Centre target = vDescPos + ver3Dir00*fTotleCount + dirLeft, where dirLeft moves 1.3
			// further on x per group. A single group whose name lacks "enm" gets an offset of
			// (-2.8,0,3.6); names containing "enm" use (0.5,0,1) instead.
			Vector3 ver3Dir00= new Vector3(-1.4f,0,1.8f);
			Vector3 dirLeft  = new Vector3(1,0,0); 
			dirLeft = dirLeft*ifsp;
			ifsp=ifsp+1.3f;
			int iInindex = int.Parse(sss);
			string sName = sGroupState[iInindex].sGroupName;
			for(int i = 0; i < sGroupState[iInindex].isdCount; i++)
			{
				GameObject gbdd =  sGroupState[iInindex].m_gbList[i];
				if(gbdd)
				{
					if(sNameOld =="")
					{
						sNameOld= sName;
						if(sName.IndexOf("enm")!= -1)
						{
							 ver3Dir00= new Vector3(0.5f,0,1);
						}
					}
					else if(sNameOld != sName)
					{
						if(sName.IndexOf("enm")!= -1)
						{
							 ver3Dir00= new Vector3(0.5f,0,1);
						}
						sNameOld= sName;
					} 
					gbList[iSum2] = gbdd;
					iSum2++;
				}
			}
			
			bool bNotMove = true;
			// A gongjian group with arrows and an enemy target skips the path check, so it never
			// aborts here. Until step 2, its arc target follows vTargetPos.
			if(sName == "gongjian" && sGroupState[iInindex].iArrowCountMax > -1000)
			{
				if(sGroupState[iInindex].iUpdateGongjianPos !=2)
				{
					sGroupState[iInindex].vTargetPosGJ = sGroupState[iInindex].vTargetPos;
				}
				if(sGroupState[iInindex].attackGroupIndex =="")
				{		
					bNotMove = true;		
				}
				else
				{
					bNotMove = false;	
				}
			}
			if(bNotMove)
			{ 
				GameObject gbCenter = sGroupState[iInindex].gbCenter;
				if(gbCenter)
				{
					NavMeshAgent nmagent= gbCenter.GetComponent<NavMeshAgent>();	
					nmagent.areaMask = MainData.iCombinedmask;
					nmagent.CalculatePath(vDescPos+ver3Dir00*fTotleCount+dirLeft,path_center);
				
					if(path_center.status == NavMeshPathStatus.PathComplete)
					{
						sGroupState[iInindex].path_center = path_center;			
						nmagent.SetPath(path_center);
					}
					else
					{
						// Automatic re-forms fail silently; only player orders show the tip text:
						// one for a gongjian group with a target, one for another group with a
						// target, and one for a plain move.
						if(!bAutoFind)
						{
							GameObject guiObj = Instantiate(fly_tip_text);				
							guiObj.transform.SetParent(canvas.transform);		
							guiObj.GetComponent<RectTransform>().anchoredPosition =new Vector3(27,0,0);		
							guiObj.GetComponent<RectTransform>().localScale= new Vector3(1,1,1);
							
							if(sGroupState[iInindex].attackGroupIndex != "")
							{
								if(sGroupState[iInindex].sGroupName == "gongjian")
								{
									guiObj.GetComponent<Text>().text="弓箭弹药不足,请先摧毁城墙,开始近战!";
								}
								else
								{
									guiObj.GetComponent<Text>().text="无法攻击,请先摧毁城墙!";
								}
							}
							else
							{
								guiObj.GetComponent<Text>().text="无法到达,请先摧毁城墙!";
							}
							
							TextMovedByDOTween ss= guiObj.GetComponent<TextMovedByDOTween>();
							ss.fcount=1;
							ss.fShowTime=1;	
							if(!m_AudioSource.isPlaying)
							{
								m_AudioSource.clip =(AudioClip)Resources.Load("audio/error",typeof(AudioClip));
								m_AudioSource.Play();
							}
						}
					    return;
					}
				}
			}
		}
		
		List<float> lsDis = new List<float>();
		int iCount=0;
		for(int i = 0; i < iSum2; i++)
		{
			// Records each soldier's distance to the destination; after the sort, the double loop
			// rebuilds gbList2 in nearest-first order.
			mot[iCount].fdis = Vector3.Distance(gbList[iCount].transform.position,vDescPos);
			mot[iCount].obj= gbList[iCount];
			lsDis.Add(mot[iCount].fdis);
			iCount++;
		}
		lsDis.Sort();

		GameObject []  gbList2 = new GameObject[500];
		int iLen=0;
		for(int i = 0; i < lsDis.Count; i++)
		{
			for(int j = 0; j < iCount; j++)
			{
				if(lsDis[i] == mot[j].fdis)
				{
					bool bSame = false;
					// When distances are equal, an object whose name is already in gbList2 is
					// skipped, so the next soldier with that distance takes the place.
					for(int k = 0; k < iLen; k++)
					{
						if(gbList2[k].name == mot[j].obj.name)
						{
							bSame = true;
							break;
						}
					}
					if(!bSame)
					{
						gbList2[iLen] = mot[j].obj;
						iLen++;
						break;
					}
				}
			}
		}
		
		int irow = 0;
			if(sFlag_in_index != "-1")
			{
			   // A bound flag_in is shown again on each formation update.
			   gbFlag_in.GetComponent<Renderer>().enabled = true;
			} 
			
		Vector3[] s_arrList =new Vector3[500];
		Vector3[] s_arrNoCol =new Vector3[500];
		bool bFind2=false;
		List<float> lstemp = new List<float>();
		float[] ftEmp = new float[500];
		int iPPOs=0;
		if(irow == 0)
		{	 
			// Square grid with spacing 1.2, centred by subtracting iSide/2 (integer) steps.
			// Example: 7 soldiers give iSide = 2+1 = 3 and offsets of -1.2, 0 and 1.2 on x and z.
			// Slots fill column by column and stop after 7. With no soldiers the loop stops at
			// once and mot[0] is never read.
			int iSide = (int)Mathf.Sqrt(iCount)+1;
			for(int i =0;i<iSide;i++)
			{ 
				for(int j=0;j<iSide;j++)
				{  
					if(iPPOs >=iCount)
					{
						bFind2 = true;
						break;
					} 
					s_arrList[iPPOs] = vDescPos + new Vector3(i*fSpace-iSide/2*fSpace,0,j*fSpace2-iSide/2*fSpace2);
					s_arrList[iPPOs].y = 2.5f;
					lstemp.Add(Vector3.Distance(mot[0].obj.transform.position ,s_arrList[iPPOs]));
					ftEmp[iPPOs] = lstemp[iPPOs];
					iPPOs ++;
				}
				
				if(bFind2)
				break;
			}
		}
		else
		{
			Vector3 v0 = vDescPos;
			float nn = this.transform.eulerAngles.y;
			float f0 = anglefov;
			float v1 = nn-f0;
			float v2 = nn+f0;
			float angle = (v2-v1)/quality;
			float vt = v2;
			angle = 20.0f;
			int col1= 2;
			int row1 = iCount/col1+1;
			dist_min = 5f;
			anglefov = 30;
			bFind2 =false; 
			for(int i=0;i<col1;i++)
			{
				vt = v2;
				for(int j=0;j<row1;j++)
				{
					if(iPPOs >=iCount)
					{
						bFind2 = true;
						break;
					}
					Vector3 vc;
					vc= new Vector3(0,0,0);
					vc.z= Mathf.Cos(Mathf.PI/180*(vt));
					vc.x= Mathf.Sin(Mathf.PI/180*(vt));
					s_arrList[iPPOs] = v0+vc*(i*(1.5f)+dist_min);
					s_arrList[iPPOs].y = 2.5f;
				
					lstemp.Add(Vector3.Distance(mot[0].obj.transform.position ,s_arrList[iPPOs]));
					ftEmp[iPPOs] = lstemp[iPPOs];
					iPPOs ++;
					vt -=(angle+i*3);
				}
				if(bFind2)
				{	
				break;
				}
			}
		}
		// Sorts the slots by distance from the first soldier gathered (mot[0]) and copies them
		// into s_arrNoCol in that order.
		lstemp.Sort();
		int jc =0;
		for(int i =0;i<lstemp.Count;i++)
		{
			for(int j =0;j<iPPOs;j++)
			{
				if(lstemp[i] == ftEmp[j])
				{
					s_arrNoCol[jc] =s_arrList[j];
					jc++;
					break;
				}
			}
		}
		
		// Groups that are no longer aimed at a wall hide the arrow on the wall object they still
		// hold.
		foreach(string sss in strList)
		{
			if( sGroupState[int.Parse(sss)].attackWallIndex=="" && sGroupState[int.Parse(sss)].gbAttackWall)
			{
				sGroupState[int.Parse(sss)].gbAttackWall.GetComponent<ArrowHitWall>().iShowArrow=0;
			}
		}
		
		int cc1=0;
		for(int i=0;i<jc;i++)
		{   
  		    Navsoldier ss = gbList2[i].GetComponent<Navsoldier>();	
  		    
			if(bAutoFind)
			{
				// In automatic re-forms, soldiers guarding the flag, attacking or hitting a wall
				// keep their current job.
				if(ss.StrStatus!= "robFlag" 
					&&ss.StrStatus!= "attack"
					&&ss.StrOtherStatus != "attack"
					&&ss.StrOtherStatus != "attackwall")
				{
					ss.m_bUpdatePos = true;					
					// The i-th nearest soldier to the destination takes slot jc-i-1, counting from
					// the far end of the slot list.
					ss.vPosTarget = s_arrNoCol[jc-i-1];
					ss.StrStatus = "auto_move_target";	
				}
			}
			else
			{
				int iModle=0;
				if(iModle ==0)
				{
					// A player order without an enemy target marks the group "movenull", which
					// Update later turns into "wait" once every soldier reports wait.
					if(sGroupState[ss.iGroupIndex].attackGroupIndex =="")
					{ 
						sGroupState[ss.iGroupIndex].sStrStatus ="movenull";
						ss.StrStatus = "cmd_move_null";
					}
					else
					{
						if(ss.StrStatus!= "attack"
							&& ss.StrOtherStatus != "attack")
						{
							ss.StrStatus = "cmd_move_target";
						}	
					} 
 					ss.m_bUpdatePos = true;
  					ss.vPosTarget = s_arrNoCol[jc-i-1];
					cc1++;
				}
			}
		}
		
		// Clears bGJself, which Update sets just before the one-time gongjian re-form.
		foreach(string sss in strList)
		{
			sGroupState[int.Parse(sss)].bGJself = false;
		}
		
	}
	 
	/// <summary>
	/// True only when str1 equals one whole '|'-separated token of str2, not just part of one.
	/// </summary>
	bool isInSplit(string str1,string str2)
	{
		string[] temp = str2.Split('|');
		foreach(string s in temp)
		{
			if(str1 == s)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Passes the create-next flags on to the transport scripts by setting their step to 10,
	/// clearing each flag so it fires once.
	/// </summary>
	void TransportVelPro()
	{
		if(bCreatNextenm == true)
		{
			bCreatNextenm = false;
			TransportVelenm.iStep = 10; 
		}
		if(bCreatNext == true)
		{
			bCreatNext = false;
			TransportVel.iStep = 10; 
		}
	}
	  
  	/// <summary>
  	/// Only writes a log line saying whether the mouse pointer is over UI.
  	/// </summary>
  	public void IsOverUi_Standalone()
	{
        if (EventSystem.current.IsPointerOverGameObject())
        {
            Debug.Log("鼠标处于UI上");
        }
        else
        {
            Debug.Log("鼠标不处于UI上");
        }		
	}
	/// <summary>
	/// Logs the same test for the first touch, but only in its Began or Moved phase.
	/// </summary>
	public void IsOverUi_Android()
	{
        if(Input.touchCount > 0)
        {
        	if(Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved)
        	{
 				if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
 				{
        			Debug.Log("鼠标处于UI上");
        		}
			    else
			    {
			        Debug.Log("鼠标不处于UI上");
			    }
        	}
        }
	}
	/// <summary>
	/// Every 2 seconds, each group aimed at a wall is checked. If the wall object is gone, the wall
	/// index is cleared; otherwise the group re-forms 5 units along the wall's forward axis, in
	/// automatic mode.
	/// </summary>
	void CheckUpdateHitWall()
	{
		fUpdateHitWall += Time.deltaTime;
			
		if(fUpdateHitWall >2)
		{	 
			fUpdateHitWall = 0;
			for(int i=0;i<iAddAllGroup;i++)
			{
				if(sGroupState[i].attackWallIndex != "")
				{
					if(!sGroupState[i].gbAttackWall)
					{
						sGroupState[i].attackWallIndex="";
					}
					else
					{
						Vector3 pos00 = sGroupState[i].gbAttackWall.transform.position+sGroupState[i].gbAttackWall.transform.forward*5;
						UpdateFormation(i.ToString(),pos00,true);
					}
					
				}
			}
			
		}
		
	} 
	/// <summary>
	/// Order per frame: pause check, icons, load and finish gates, toushiji icons, wall checks,
	/// path lines and the gongjian re-form (every 0.1 s), group attack logic (every
	/// fCheckTimeCount), arrow bars, and tap handling. Several tap branches return early, which
	/// also ends the frame's work.
	/// </summary>
	void Update ()
	{
		if(MainData.bGamePause)
		{
			return;
		}
		fUpdateIcon += Time.deltaTime;
		
		if(fUpdateIcon > 0.05f)
		{
			fUpdateIcon = 0;
			for(int i=0;i<iAddAllGroup;i++)
			{
				UpdateIconPos(i);
			}
			UpdateIconTsj();
		}

 		// Icon positions above keep updating while loading; everything below waits for
 		// InitFightMap.bLoadOk and stops once bFinishFight_0 is set.
 		if(InitFightMap.bLoadOk==false)
		{
			return;
		}
		
		if(InitFightMap.bFinishFight_0)
		{
			return;
		}
		
		fUpdateIcontsj += Time.deltaTime;
		
		if(fUpdateIcontsj > 0.05f)
		{
			fUpdateIcontsj = 0;
			UpdateIconTsj();
			
		}

		
		
		 CheckUpdateHitWall();
		 
		fUpdatePathLine += Time.deltaTime;
		if(fUpdatePathLine > 0.1f)
		{
			fUpdatePathLine = 0;

			for(int i=0;i<iAddAllGroup;i++)
			{
				if(sGroupState[i].sStrStatus != "wait" && sGroupState[i].sStrStatus != "")
				{
					DrawLineArrow(i);
				}			
				// One-time re-form for a gongjian group flagged with step 1. The step becomes 2
				// first, so UpdateFormation keeps vTargetPosGJ, and bGJself is cleared again at
				// the end of that call.
				if(sGroupState[i].iUpdateGongjianPos == 1 && sGroupState[i].iArrowCountMax > -1000)
				{
					sGroupState[i].iUpdateGongjianPos = 2;
					
					sGroupState[i].vTargetPosGJ= sGroupState[i].vTargetPos;
					sGroupState[i].bGJself = true;
					UpdateFormation(i.ToString(),sGroupState[i].vTargetPos,false);
				}
			} 
		}
		
		fUpdateGroups += Time.deltaTime;
		
		if(fUpdateGroups > fCheckTimeCount)
		{
			fUpdateGroups = 0;
			for(int i=0;i<iAddAllGroup;i++)
			{
				int iCountInAttack=0;
				
				// A "movenull" group becomes "wait" once every live soldier reports wait, and its
				// direction line is then emptied. A group with no live soldiers also turns to
				// wait.
				if(sGroupState[i].sStrStatus == "movenull")
				{				
					bool bAllWait=true;
					for(int j = 0; j < sGroupState[i].isdCount; j++)
					{
						GameObject gbdd =  sGroupState[i].m_gbList[j];
						if(gbdd)
						{
							Navsoldier ss = gbdd.GetComponent<Navsoldier>();
							if(ss.StrStatus != "wait")
							{
								bAllWait = false;
								break;
							}
						}
					}
					
					if(bAllWait)
					{							
						sGroupState[i].sStrStatus="wait";
						if(sGroupState[i].gbLineDir != null)
						{
							sGroupState[i].gbLineDir.GetComponent<LineRenderer>().positionCount = 0;
						}
					}
				}
				
				// Counts soldiers in "attack". With at least iAttackCountMax of them (6 by
				// default), or when bInitMeetPos is set, the group holds near its meeting point
				// after fListspeedWait has passed. Otherwise, with no attackers left, the meeting
				// point is cleared, and melee groups (not gongjian, or gongjian at -1000) chase
				// the enemy's densest spot.
				if(sGroupState[i].attackGroupIndex !="")
				{					
					for(int j = 0; j < sGroupState[i].isdCount; j++)
					{
						GameObject gbdd =  sGroupState[i].m_gbList[j];
						if(gbdd)
						{
							Navsoldier ss =gbdd.GetComponent<Navsoldier>();
							if(ss)
							{
								if(ss.StrStatus =="attack")
								{
									iCountInAttack++;
								}
							}
						}
					}
					
					sGroupState[i].iAttackCount = iCountInAttack;
					if(sGroupState[i].iAttackCount >= sGroupState[i].iAttackCountMax ||sGroupState[i].bInitMeetPos==true)
					{
						if(sGroupState[i].attackGroupIndex !="")
						{
							sGroupState[i].fAdjustCount +=fCheckTimeCount;
							if(sGroupState[i].fAdjustCount>sGroupState[i].fListspeedWait||sGroupState[i].bInitMeetPos==true)
							{
								sGroupState[i].bInitMeetPos= false;
								sGroupState[i].fAdjustCount =0;
								UpdateTargetPosWait(sGroupState[i].attackGroupIndex,i);
								
							}
						}
					}
					else
					{	
						if(sGroupState[i].iAttackCount <=0)
						{
							sGroupState[i].vMeetPosDir.x = -1000;
							sGroupState[i].vMeetPos.x = -1000;
						}
						bool  bMelee=false;
						if(sGroupState[i].sGroupName== "gongjian" )
						{
							if(sGroupState[i].iArrowCountMax == -1000)
							{
								bMelee = true;
							}
						}
						else
						{
							bMelee= true;
						}
						if(bMelee)
						{
							sGroupState[i].bCheckMeet= true;
							UpdateTargetPos(sGroupState[i].attackGroupIndex,i);
						}
						
					}
					
					// While chasing, the target is refreshed and the group re-formed at most once
					// every 1.5 s of fixed time. When enough soldiers fight, chasing stops and the
					// group holds at the meeting point.
					if(sGroupState[i].bCheckMeet)
					{
						if(Time.fixedTime - sGroupState[i].fdeltaAdjust >1.5f)
						{
							UpdateTargetPos(sGroupState[i].attackGroupIndex,i);						
							UpdateFormation(i.ToString(),sGroupState[i].vTargetPos,true);
							sGroupState[i].fdeltaAdjust = Time.fixedTime;
						} 
						if(sGroupState[i].iAttackCount >= sGroupState[i].iAttackCountMax)
						{
							sGroupState[i].bCheckMeet= false;
							UpdateTargetPosWait(sGroupState[i].attackGroupIndex,i);
						}
					}				
				}
			}
			 
		}
		
		if(m_iSdCount>0)
		{
			fUpdateIconPro+= Time.deltaTime*10;
			if(fUpdateIconPro > 10)
			{
				fUpdateIconPro = 0;
				// Scans the first 50 slots by number rather than iAddAllGroup, refreshing bars for
				// gongjian groups still using arrows.
				for(int i = 0; i < 50; i++)
				{
					if(sGroupState[i].sGroupName == "gongjian" && sGroupState[i].iArrowCountMax > -1000)
					{
						UpdateIconPro(i);
					}
				}
			}
		}

		if(attackGroupIndex != "")
		{

			UpdateFight(attackGroupIndex);

			attackGroupIndex = "";
		}
		
		// A tap is a touch that ends with less than 0.5 s added to fTouchCount and no Moved phase
		// in between; fTouchCount gains the frame time on each tick while the finger is down.
		timeHit += Time.deltaTime;
		if(timeHit > 0.01f)
		{
			timeHit = 0;	
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					m_bTouchOnce = false;
					btouchDown = true;
					if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
	 				{
						glbtouchedUI = true;
					}
				    else
				    {
						glbtouchedUI = false;
				        Debug.Log("鼠标不处于UI上");
				    }
				}
				if(btouchDown == true)
				{
					fTouchCount +=Time.deltaTime;
				}
				
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					if(fTouchCount < 0.5f)
					{
						m_bTouchOnce = true;
					}
					else
					{
						m_bTouchOnce = false;
					}
					fTouchCount = 0;
					btouchDown = false;
				}
				
				if(Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					m_bTouchOnce = false;
				}
				
				
		 		 
			}
			
			if(m_bTouchOnce == true)
			{	
				m_bTouchOnce = false;
				if(!glbtouchedUI)
				{
					RaycastHit hitInfo;
					bool  ret = false;
					// The ray is cast from Input.mousePosition with a 500-unit reach; only a hit
					// turns the tap into an order.
					if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, 500)) 
					{  
						print("hitInfo.transform.name" + hitInfo.transform.name);
						m_worldPos = hitInfo.point;
						ret = true;
					} 
					if(ret)
					{
						m_worldPos.y= 2;
						float radius = 3;
						// Looks at colliders within 3 units of the tap point. Most kinds break out
						// once handled, so the first match usually decides: enemy soldier,
						// friendly soldier, hero, toushiji, usable wall, flag_in, or
						// randBox_fight.
						Collider[] Colliders = Physics.OverlapSphere(m_worldPos,radius);
						string sEnmNum ="";
						string sWallNum="";
						bool bselHero= false;
						bool bselToushiji=false;
						string sFriendNum="";
						if(Colliders.Length > 0)
						{
							if(iSelGroupIndexOld != -1)
							{	
								// Any hit on the map sets the last picked group's gongjian step
								// back to 0.
								sGroupState[iSelGroupIndexOld].iUpdateGongjianPos = 0;
							}
							foreach(Collider hitColliders in Colliders)
							{
								bool bTemp=false;
								// For objects named "Soldier", the tag decides the side. A soldier
								// without the expected component sets bTemp, so the other object
								// checks skip that collider.
								if(hitColliders.name.IndexOf("Soldier")!= -1)
								{
									if(hitColliders.tag.IndexOf("enm")!= -1)
									{
										Navsoldier_enm ne0 =  hitColliders.GetComponent< Navsoldier_enm >();
										if(ne0)
										{										
											sEnmNum = ne0.iGroupIndex.ToString();
											enm_Ctl_AI.sGroupState[ne0.iGroupIndex].fcountIconAtk=1;
											enm_Ctl_AI.sGroupState[ne0.iGroupIndex].gbflag_Icon.transform.Find("cir_attch").GetComponent<RectTransform>().anchoredPosition = new Vector3(1.7f,-1.3f,0);
											enm_Ctl_AI.sGroupState[ne0.iGroupIndex].gbflag_Icon.SendMessage("StartEffect");
											break;
										}
										else
										{
											bTemp = true;
										}
									}
									else
									{
										Navsoldier ne1 =  hitColliders.GetComponent< Navsoldier >();
										if(ne1)
										{
											sFriendNum = ne1.iGroupIndex.ToString();
											iSelGroupIndexOld = ne1.iGroupIndex;
											rightTopInfor.iSelGroupIdTemp = ne1.iGroupIndex;
											Vector3 vSel = m_worldPos;
											vSel.y = -30.8f;
											Eff_Heal_2.transform.position = vSel;
											sGroupState[ne1.iGroupIndex].fcountIconAtk=1;
											sGroupState[ne1.iGroupIndex].gbflag_Icon.transform.Find("cir_attch").GetComponent<RectTransform>().anchoredPosition = new Vector3(1.7f,-1.3f,0);
											sGroupState[ne1.iGroupIndex].gbflag_Icon.SendMessage("StartEffect");	
											playSoundGroupSel(ne1.iGroupIndex);
											rightTopInfor.rightTop.SetActive(true);
											
											break;
										}
										else
										{
											bTemp = true;
										}
									}
								}
								
								if(!bTemp)
								{
									if(hitColliders.name.IndexOf("Hero")!= -1 )
									{
										iSelGroupIndexOld =-1;
										bselHero= true;										
										break;									
									} 
									else if(hitColliders.name.IndexOf("toushiji")!= -1 )
									{	
									
											gbToushijiSel = hitColliders.gameObject.transform.parent.gameObject;
											iSelGroupIndexOld =-1;
											bselToushiji= true;											
											break;																			
									} 
									else if(hitColliders.name.IndexOf("wall_dis")!= -1 && hitColliders.GetComponent<fightWall>().iFallStep == -1)
									{	
										bool bHero=false;
										for(int i = 0; i < UI_soldierButton.m_iListOldSel.Count; i++)
										{
											if(UI_soldierButton.m_iListOldSel[i] ==  10001)
											{
												bHero = true;
											}
										}
										sWallNum = hitColliders.name.Split('_')[2];
										
										bool bfound =false;
										for(int i=0;i<iAddAllGroup;i++)
 										{
											if(sGroupState[i].attackWallIndex == sWallNum &&i!=iSelGroupIndexOld)
											{ 
												bfound = true;
												break;
											}
										}
										if(bfound && !bHero)
										{
											GameObject guiObj = Instantiate(fly_tip_text);				
											guiObj.transform.SetParent(canvas.transform);		
											guiObj.GetComponent<RectTransform>().anchoredPosition =new Vector3(27,0,0);		
											guiObj.GetComponent<RectTransform>().localScale= new Vector3(1,1,1);
											guiObj.GetComponent<Text>().text="已经有队伍在打这堵墙了!";	
											TextMovedByDOTween ss= guiObj.GetComponent<TextMovedByDOTween>();
											ss.fcount=1;
											ss.fShowTime=1;	
											if(!m_AudioSource.isPlaying)
											{
												m_AudioSource.clip =(AudioClip)Resources.Load("audio/error",typeof(AudioClip));
												m_AudioSource.Play();
											}
											return;
										}
										
										if(bfound == false && iSelGroupIndexOld != -1)
										{
												if(sGroupState[iSelGroupIndexOld].gbAttackWall)
												{
													 sGroupState[iSelGroupIndexOld].gbAttackWall.GetComponent<ArrowHitWall>().iShowArrow=0;
													 sGroupState[iSelGroupIndexOld].gbAttackWall =null;
												}
												sGroupState[iSelGroupIndexOld].gbAttackWall = hitColliders.gameObject; 
												if(sWallNum=="")
												{
													sGroupState[iSelGroupIndexOld].attackWallIndex="";
												}	
												else
												{
													hitColliders.gameObject.GetComponent<ArrowHitWall>().iShowArrow=1;
													sGroupState[iSelGroupIndexOld].sStrStatus = "movetarget";
													sGroupState[iSelGroupIndexOld].attackWallIndex= sWallNum;
													
												}											
												m_AudioSource.clip =(AudioClip)Resources.Load("audio/Hit_wall_sel_0",typeof(AudioClip));
												m_AudioSource.Play();
												sGroupState[iSelGroupIndexOld].attackGroupIndex="";
												print("attackWallIndex "+sWallNum);
											break;
										}
										
									}
									// Needs a picked group. The flag gets a flashEffect and the
									// flag_in material the first time only, is bound to that
									// group, and becomes the tap target.
									if(hitColliders.name.IndexOf("flag_in")!= -1)
									{	
										if(iSelGroupIndexOld == -1)
										{		
											break;
										}
										if(hitColliders.GetComponent<flashEffect>() == null)
										{
											hitColliders.gameObject.AddComponent<flashEffect>().iFlashKind=1; 
											Material mat =Resources.Load<Material>("Materials/flag_in");  
											hitColliders.gameObject.GetComponent<Renderer>().material= mat;
										}
										sFlag_in_index = iSelGroupIndexOld.ToString();
										gbFlag_in = hitColliders.gameObject;
										m_worldPos = hitColliders.transform.position;
										m_worldPos.y = 2;
										break;
									}
									else if(hitColliders.name.IndexOf("randBox_fight")!= -1 )
									{
										// Shows the box marker and snaps the target to it, but
										// does not break, so later colliders are still checked.
										hitColliders.transform.Find("selsd").GetComponent<Renderer>().enabled=true;
										m_worldPos = hitColliders.transform.position;
										m_worldPos.y = 2;
									}

									else
									{
										// Tapping anything else unbinds flag_in from the picked
										// group and hides the flag, if that group held it.
										if(sFlag_in_index != "-1")
										{
											if(sFlag_in_index ==  iSelGroupIndexOld.ToString())
											{
												gbFlag_in.GetComponent<Renderer>().enabled = false;
												sFlag_in_index = "-1";
											}
										}
									}
								}
							}
							// A hit with neither a friendly soldier nor a wall clears the picked
							// group's wall target.
							if(sFriendNum=="" && sWallNum=="")
							{
								if(iSelGroupIndexOld != -1)
								{
									if(sGroupState[iSelGroupIndexOld].attackWallIndex != "")
									{
										sGroupState[iSelGroupIndexOld].attackWallIndex="";
									}					
								}
							} 
						}			
						
						// Hero or friendly taps only change the selection. A toushiji tap selects
						// it and stores the tap point as its target. Any other tap orders every
						// selected entry toward m_worldPos, attacking sEnmNum when an enemy was
						// hit.
						if(bselHero)
						{
							GroupSel(10000,false);
							return;
						}
						else if(bselToushiji)
						{
							playSoundGroupSel(10001);
							GroupSel(10001,false);
							string[]sarr = gbToushijiSel.name.Split('_');
							int iI=iTsjGroupFrom+int.Parse(sarr[1]);
							sGroupState[iI].bSel = true;
							sGroupState[iI].vTargetPos =m_worldPos;
							if(sGroupState[iI].attackGroupIndex !="")
							{
								enm_Ctl_AI.sGroupState[int.Parse(sGroupState[iI].attackGroupIndex)].fcountIconAtk=1;
								enm_Ctl_AI.sGroupState[int.Parse(sGroupState[iI].attackGroupIndex)].gbflag_Icon.transform.Find("cir_attch").GetComponent<RectTransform>().anchoredPosition = new Vector3(1.7f,-1.3f,0);
							}
						 	rightTopInfor.iSelGroupIdTemp= 10001;
							Vector3 vSel = m_worldPos;
							vSel.y = -30.8f;
							Eff_Heal_2.transform.position = vSel;
							return;
						}
						else if(sFriendNum != "")
						{
							GroupSel(int.Parse(sFriendNum),false);							
							return;
						}
						else
						{
							string sSelGroups="";
							for(int j = 0; j < UI_soldierButton.m_iListOldSel.Count; j++)
							{
								int iIndex= UI_soldierButton.m_iListOldSel[j];
								if(iIndex == 10000)
								{
									Heroctl hc =gbHero.GetComponent<Heroctl>();
									hc.vPosTarget = m_worldPos;
									hc.m_bUpdatePos = true;
								}
								else if(iIndex == 10001)
								{
									 Vector3 vS = gbToushijiSel.transform.position;
									 vS.y =5;
									 // The toushiji fires only when the target is more than 20
									 // units away, with its own height set to 5 for the test; the
									 // shot point is set to y 4.
									 if(Vector3.Distance(vS,m_worldPos)>20)
									 {
										 toushiqi ts = gbToushijiSel.GetComponent<toushiqi>();
										 m_worldPos.y = 4;
										 ts.vShootTargetNext =m_worldPos;
										 ts.iStepThrow=0; 
									 }
				
								}
								else
								{						
									// The search radius grows with the selection size, 2 per entry
									// (three entries give 6). The soldier with the most colliders
									// within it becomes vPosStart.
									float fCircle=UI_soldierButton.m_iListOldSel.Count*2;
									int iMaxCount=-100;
									GameObject gbcc =sGroupState[iIndex].gbCenter;
									GameObject gbFirst = null;
									if(gbcc)
									{
										if(sSelGroups =="")
										{
											sSelGroups= iIndex.ToString();
										}
										else
										{
											// sSelGroups grows as the loop goes, so each group's
											// UpdateFormation call covers every group seen so far:
											// with two groups, the first is formed alone and then
											// again with the second.
											sSelGroups = sSelGroups + "|"+iIndex.ToString();
										}	
										for(int k = 0; k < sGroupState[iIndex].isdCount; k++)
										{
											GameObject gbdd =  sGroupState[iIndex].m_gbList[k];
											if(gbdd)
											{
												
												Collider[] hitColliders = Physics.OverlapSphere(gbdd.transform.position, fCircle);
												if(   hitColliders.Length > iMaxCount)
												{
													iMaxCount = hitColliders.Length ;
													gbFirst = gbdd;
												}
											}
										}
										if( gbFirst)
										{		
											sGroupState[iIndex].vPosStart = gbFirst.transform.position;											
											if( sEnmNum ==  "")
											{	
												 // A plain move clears the group's formation flag,
												 // stops the densest soldier's current shot and enemy
												 // targets, and marks it "movenull".
												 SetGroupFormationstate(sGroupState[iIndex].sGroupName,false);	
												 Navsoldier fs = gbFirst.GetComponent<Navsoldier>();
												 if(fs.StrStatus == "attack" ||fs.StrStatus == "shooting")
												 {
												 	if(fs.Attackobj != null)
												 	{
														fs.Attackobj = null;
													}
												 	fs.bCanShot = false;
												 }
												 sGroupState[iIndex].attackGroupIndex="";	
												 sGroupState[iIndex].attackFrontIndex="";	
												 sGroupState[iIndex].sStrStatus = "movenull";
											}
											else
											{
												// An attack order sets the enemy index as both
												// attack and front target and drops any wall, hiding
												// that wall's arrow.
												sGroupState[iIndex].sStrStatus = "movetarget";
												sGroupState[iIndex].attackGroupIndex= sEnmNum;
												sGroupState[iIndex].attackFrontIndex= sEnmNum;
												sGroupState[iIndex].attackWallIndex= "";
												if(sGroupState[iIndex].gbAttackWall)
												{
													 sGroupState[iIndex].gbAttackWall.GetComponent<ArrowHitWall>().iShowArrow=0;
												}
											}
											Vector3 ver3Dir00= new Vector3(1,0,1);
											sGroupState[iIndex].vPosFlag = sGroupState[iIndex].vPosStart+ver3Dir00;
											sGroupState[iIndex].vTargetPos = m_worldPos;
											sGroupState[iIndex].bFlagMove = true;
										}											
									}										
									// Clears the meeting point so the attack logic in Update
									// measures a new one for this order.
									sGroupState[iIndex].vMeetPosDir.x= -1000;
							  		 sGroupState[iIndex].vMeetPos.x = -1000;
									if(sEnmNum != "")
									{
										sGroupState[iIndex].bMoveToTarget =true;
										// Publishes "self|enemy" indices to enm_Ctl_AI, then aims
										// at the densest part of the enemy group.
										enm_Ctl_AI.m_sUpdateManlTarget = iIndex+"|"+sEnmNum;
										UpdateTargetPos(sEnmNum,iIndex);
									}					
									if(sSelGroups != "")
									{ 
										if(sGroupState[iIndex].attackWallIndex != "")
										{
											// A group aimed at a wall is sent 2 units along the
											// wall's forward axis instead of to the tap point.
											m_worldPos =sGroupState[iIndex].gbAttackWall.transform.position+sGroupState[iIndex].gbAttackWall.transform.forward*2;
										}
										Vector3 vSel = m_worldPos;
										vSel.y = 3.8f;
										Eff_Heal_2.transform.position = vSel;
									  	// Stopping and then playing the ring's first particle
									  	// system restarts the tap marker effect.
									  	Eff_Heal_2.transform.Find("ring1").gameObject.GetComponents<ParticleSystem>()[0].Stop();
									 	Eff_Heal_2.transform.Find("ring1").gameObject.GetComponents<ParticleSystem>()[0].Play();
									
										UpdateFormation(sSelGroups,m_worldPos,false);
										DrawLineArrow(iIndex);
										if(!m_AudioSource.isPlaying)
										{
											if(sEnmNum != "")
											{
												if(sGroupState[iIndex].sGroupName=="gongjian")
												{
													// Order sounds play only when the source is idle:
													// arrow_shoot_0..6 for gongjian attacks,
													// cmd_attack_0..1 for other attacks, and run_0..8
													// for moves, which also set iPlayAdIndex to 1.
													m_AudioSource.clip =(AudioClip)Resources.Load("audio/fight_cmd/arrow_shoot_"+UnityEngine.Random.Range(0,7),typeof(AudioClip));
													m_AudioSource.Play();	
												}
												else
												{
													m_AudioSource.clip =(AudioClip)Resources.Load("audio/fight_cmd/cmd_attack_"+UnityEngine.Random.Range(0,2),typeof(AudioClip));
													m_AudioSource.Play();													
												}
											}
											else
											{
												m_AudioSource.clip =(AudioClip)Resources.Load("audio/fight_cmd/run_"+UnityEngine.Random.Range(0,9),typeof(AudioClip));
												m_AudioSource.Play();
												sGroupState[iIndex].iPlayAdIndex=1; 
											}
										}
									}
								}
							}
						}
					}
				}
		 	}
		}
		
		return;		
	}
}
