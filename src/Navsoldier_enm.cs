/*
 * Drives one soldier of the groups held in enm_Ctl_AI through a string state machine in Update:
 * every half second doMove steers the NavMeshAgent, a faster timer runs CheckEnemy to find
 * soldiers on the player layer, and a locked melee opponent's Navsoldier is written to directly.
 * Units tagged enm_gongjian also own a Trajectory_enm projectile that checkCanShoot relaunches at
 * a random member of the nearest opposing group, and Update applies damage once the projectile
 * reports a hit. All damage goes through updateBloodPro, which shrinks the victim's xuetiao bar
 * or, once it is spent, removes the victim and, for a last member, its group flag and center.
 * State is shared through the static sGroupState arrays of enm_Ctl_AI and op_soldier, indexed by
 * iGroupIndex and iGroupIndexEnmy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Navsoldier_enm : MonoBehaviour 
{
	private NavMeshAgent agent;
	/// <summary>
	/// Radius of the Physics.OverlapSphere search in CheckEnemy; starting melee still needs the
	/// found soldier closer than 2 units.
	/// </summary>
	public float fAttackRange=2.5f;
	/// <summary>
	/// Advanced at ten times real time in Update, so the enemy scan and reload check run roughly
	/// every 0.1 seconds.
	/// </summary>
	private float fCheckEnemyCount=0;
	public GameObject target;
	public GameObject targetShoot;
	private bool bFindtarget=false;

	public float fbulletSpeed = 1000.0f;
	private int ballIndex;
	private float fbulletCount;

	private List<GameObject> objBall;

	public float fMoveSpeed=20;
	private float fattackMove=0;
	/// <summary>
	/// Destination handed to the agent by doMove when m_bUpdatePos is set; coming within 0.8 units
	/// of it ends a move.
	/// </summary>
	public Vector3 vPosTarget;
	public Vector3 vPosTarget_Attack;
	private bool bClear=false;
	/// <summary>
	/// One-shot request consumed by doMove, which clears it and sets a new destination; CheckEnemy
	/// raises it on both fighters when melee starts.
	/// </summary>
	public bool m_bUpdatePos;
	private float fTargetDisVpos=1f;
	public GameObject Attackobj;
	public bool Startattack=false;
	private bool battackdir=false;
	public bool bMoveSlowForAttack=false;
	public Vector3 vAttackMoveDir;
	public Vector3 vattackDir;
	private GameObject gbbullet_P;

	private Vector3 vHomePos;

	public float fbulletCountMax=5f;
	

	/// <summary>
	/// Damage per melee tick, recomputed by UpdateDamageValue on every attack frame.
	/// </summary>
	private float fMeleeSubXuetiao=1.0f;
	private float fbooldcount=0.01f;

	public  int m_iUpdatePosKind=-1;

	private float fchaseTimeCount=0;
	private float fclearOthercount=0;
	private bool bUpdateWhenattck=false;

	/// <summary>
	/// State read by Update and doMove; the values used here are wait, movetarget,
	/// auto_move_target, attack and shooting.
	/// </summary>
	public string StrStatus="wait";
	/// <summary>
	/// Fight state read by opponents through GetOther; CheckEnemy skips soldiers whose copy reads
	/// attack.
	/// </summary>
	public string StrOtherStatus="wait";
	/// <summary>
	/// Index into enm_Ctl_AI.sGroupState; at -1 the timed scan and reload logic in Update never
	/// runs.
	/// </summary>
	public int iGroupIndex=-1;
	

	/// <summary>
	/// Index into op_soldier.sGroupState, taken from the target's Navsoldier.
	/// </summary>
	public int iGroupIndexEnmy=-1;
	/// <summary>
	/// Group last shot at by checkCanShoot, used for ranged kills when iGroupIndexEnmy is still -1.
	/// </summary>
	private int iGroupIndexEnmyOld=-1;
	

	private float fCountBloodMax=20;
	public float fMeleeAttack=0f; 
	

	public float fAttackBonus=0f; 
	public string fsBonusTo="";

	public string attackMode="melee";

	public Vector3 vShootTarget;
	public GameObject gbbullet;
	public bool bCanShot=false;
	/// <summary>
	/// Pure white, alternated with oldColor by flashAndMove while attacking.
	/// </summary>
	private UnityEngine.Color sColorYL=new UnityEngine.Color(1f,1f,1f);
	

	/// <summary>
	/// Starts high so the first reload check already passes and an archer can fire at once.
	/// </summary>
	public float fReloadTimeCount=1000;
	/// <summary>
	/// Reset after each shot to fReloadTimeDef plus a random 0 to 20; with the counter running at
	/// ten per second, a default of 1 gives a pause of 0.1 to 2.1 seconds.
	/// </summary>
	public float fReloadTimeMax=0;
	public float fReloadTimeDef=1;
	public float fHPCount;
	private float fTargetfHPCount;
	private float fTargetHPCountMax;
	public float fHPCountMax;
	public int iArrowCount=0;
	/// <summary>
	/// Once set, Update skips all other behaviour and only runs the death sequence, which waits
	/// until the unit is below height 3.
	/// </summary>
	public bool bBoomTodie=false;
	private float fCountBoomTodie=0;
	public bool bstopMove=false;
	public GameObject gbAttackBy;
	private Color oldColor;
	/// <summary>
	/// Opponent's color saved when melee starts so Update can restore it when the fight breaks off.
	/// </summary>
	public Color oldColorTarget;
	private string oldStatus;
	Animator anim;
	public string attackTag = "";
	public int iCheckGroupMax=50;

	private GameObject dieAnima;
	private GameObject dieAnima_enm;
	private float fMoveCount;

	public Vector3 m_vBoomPos;
	private Trajectory_enm bulletsc;

	private AudioSource m_AudioSource;

	/// <summary>
	/// Caches components and templates before Update uses anim and the die templates without
	/// checks.
	/// </summary>
	void Start ()
	{
		m_AudioSource = GetComponent<AudioSource>();
		anim = transform.Find ("Character").gameObject.GetComponent<Animator>();	//获取Animator组件；
		agent=GetComponent<NavMeshAgent>();
		objBall=new List<GameObject>();
		vHomePos= this.transform.position;
		agent.speed=fMoveSpeed;
		bUpdateWhenattck=false;
		// Only archers get a projectile: a clone of the scene object bullet_enm, parked at y -5
		// until checkCanShoot launches a fresh one.
		if (this.CompareTag("enm_gongjian")){
			gbbullet_P=GameObject.Find("bullet_enm");
			gbbullet=Object.Instantiate(gbbullet_P);
			Vector3 vpos=this.transform.position;
			vpos.y= -5;
			gbbullet.transform.position=vpos;
			bulletsc=gbbullet.GetComponent<Trajectory_enm>();

		}
		
		oldColor=base.gameObject.GetComponent<Renderer>().material.color;
		dieAnima_enm=GameObject.Find("dieAnima_enm");
		dieAnima=GameObject.Find("dieAnima");
		 
	}

	/// <summary>
	/// Called by doMove only when target is set; returns -1 when the target has no Navsoldier.
	/// </summary>
	private int iGetGroupIndex(){
		Navsoldier sc=target.GetComponent<Navsoldier>();
		if (sc){
			return sc.iGroupIndex;
		}
		return -1;
	}

	/// <summary>
	/// Runs every half second from Update: ends moves that have arrived and, when m_bUpdatePos is
	/// raised, sends the agent to vPosTarget.
	/// </summary>
	void doMove(){
		if (target!=null && iGroupIndexEnmy==-1){
			iGroupIndexEnmy=iGetGroupIndex();
		}
		if (StrStatus=="movetarget" || StrStatus=="auto_move_target" ) {
			// Within 0.8 units the unit idles with animator state 2 and the path is dropped so the
			// agent stops instead of pushing on.
			if (Vector3.Distance(vPosTarget,transform.position)<0.8f) {
				anim.SetInteger("state",2);
				StrStatus="wait";	
						if (agent){
							agent.isStopped = true;
							agent.ResetPath();
						}
			}
		}
		if (m_bUpdatePos) {
			m_bUpdatePos=false;
			if (agent!=null) {
                // Archers try to shoot first; checkCanShoot returns true only when arrows are
                // spent or the nearest opposing group is within 20 units, and only then does the
                // archer walk.
                bool bflag=true;
                if (this.CompareTag("enm_gongjian"))
                    bflag=checkCanShoot(false);
                if (bflag)
                {
				// The status saved on the previous move picks animator state 4 after a fight and
				// state 1 for a plain move.
				if (oldStatus=="attack") {
					anim.SetInteger("state",4);
					
				}else{
					anim.SetInteger("state",1);
				}
				oldStatus=StrStatus;
				// An attacking unit keeps attack while closing in; any other status becomes
				// movetarget so the arrival test can end it.
				if (StrStatus!="attack"){
					StrStatus="movetarget";
				}

				agent.areaMask = MainData.iCombinedmask;
				agent.SetDestination(vPosTarget);
                }
			}
		}
	}

	/// <summary>
	/// GetOther and Getsd return -1 for objects without a Navsoldier, which CheckEnemy uses to skip
	/// such colliders.
	/// </summary>
	string GetOther(GameObject gb ){
		if (gb){
			Navsoldier sc=gb.GetComponent<Navsoldier>();
			if (sc){
				return sc.StrOtherStatus;
			}
		}
		return "-1";
	}

	void SetOthersdState(GameObject gb ,string sStates){
		if (gb){
			Navsoldier sc=gb.GetComponent<Navsoldier>();
			if (sc){
				sc.StrOtherStatus=sStates;
			}
		}
	}

	string Getsd(GameObject gb ){
		if (gb){
			Navsoldier sc=gb.GetComponent<Navsoldier>();
			if (sc){
				return sc.StrStatus;
			}
		}
		return "-1";
	}

	void SetsdState(GameObject gb ,string sStates){
		if (gb){
			Navsoldier sc=gb.GetComponent<Navsoldier>();
			sc.StrStatus=sStates;
		}
	}

	/// <summary>
	/// Example: fMeleeAttack 2, fAttackBonus 1 and fsBonusTo equal to the target's tag give 3 per
	/// tick; archers and an empty fsBonusTo never get the bonus.
	/// </summary>
	void UpdateDamageValue(){
		if (target){
			fMeleeSubXuetiao=fMeleeAttack;
			if ((fsBonusTo!="") &&	!(base.gameObject.CompareTag("enm_gongjian")) && (fsBonusTo==target.tag)){
				fMeleeSubXuetiao+=fAttackBonus;
			}
		}
	}
	
	/// <summary>
	/// Latch so the agent is stopped or resumed once per change of the pause flag, not every frame.
	/// </summary>
	int iPause=0;
	/// <summary>
	/// Order matters: pause and fight end return first, a dying unit runs only its death sequence,
	/// then come melee, chase break-off, movement, the scan and reload timers, and finally arrow
	/// hits.
	/// </summary>
	void Update ()
	{
		if (MainData.bGamePause){
			if (iPause==0){
				iPause=1;
				agent.isStopped=true;
			}
			return;
		}else{
			if (iPause==1){
				iPause=0;
				agent.isStopped=false;
			}
		}

		if (InitFightMap.bFinishFight){
			return;
		}

		// Every 0.2 seconds the height is checked; once below 3 the unit spawns kill text and a
		// corpse, leaves its group and is destroyed.
		if (bBoomTodie) {
			fCountBoomTodie+=Time.deltaTime;
			if (fCountBoomTodie>0.2f) {
				fCountBoomTodie=0;
				if (transform.position.y<3){
					GameObject gbfly2=Instantiate(InitFightMap.sp_text_man);	
					gbfly2.transform.SetParent(op_soldier.canvas_0.transform);
					flyText_fight sc2=gbfly2.GetComponent<flyText_fight>();                
					Vector3 vpos=transform.position;
					vpos.x+=	Random.Range(-2,2);
					vpos.z+=	Random.Range(-2,2);

					sc2.vFrom=vpos;
					sc2.fValue=-1;
					sc2.istep=0;
					sc2.sKillKind=base.tag;
					sc2.renshu=InitFightMap.enmHpBack_renshu;

					// The corpse template is the dieAnima_enm child named after this group, so
					// each group name needs a matching child.
					GameObject gbBody=Object.Instantiate(dieAnima_enm.transform.Find(enm_Ctl_AI.sGroupState[iGroupIndex].sGroupName).gameObject);	
					dieBody sc=gbBody.GetComponent<dieBody>();
					sc.m_vBoomPos= m_vBoomPos;
					sc.istepHide=3;
					gbBody.tag=this.tag;
					sc.bys=true;
					sc.fEffectMax=Random.Range(1,5);
					gbBody.transform.position=transform.position;
					bool bFindOther=false;
					int iCount=0;
					// Members are matched by name: each entry with this name is cleared and each
					// other non-null entry counts as a survivor for the group bar.
					for (int i=0;i<enm_Ctl_AI.sGroupState[iGroupIndex].isdCount;i++){
						GameObject gb=enm_Ctl_AI.sGroupState[iGroupIndex].m_gbList[i];
						if  (gb!=null){
							if (gb.name==this.name){
								enm_Ctl_AI.sGroupState[iGroupIndex].m_gbList[i]=null;
							}else{
								bFindOther=true;
								iCount++;
							}
						}
					}

					updateUIGroupBlood(enm_Ctl_AI.sGroupState[iGroupIndex].gbflag_Icon_Process,enm_Ctl_AI.sGroupState[iGroupIndex].isdCount, iCount);

					if (gbbullet){
						DestroyImmediate(gbbullet);
					}
					// Children are destroyed from the last index down, since DestroyImmediate
					// removes each at once and would shift the lower indices.
					for (int i=transform.childCount-1;i>=0;i--)
					{
							DestroyImmediate(transform.GetChild(i).gameObject);
							
					}

					// Last member gone: the flag icon moves far off-screen, the group center is
					// destroyed, and every opposing group whose attackGroupIndex names this group
					// returns to wait.
					if(bFindOther==false){
						enm_Ctl_AI.sGroupState[iGroupIndex].gbflag_Icon.transform.position= new Vector3(20000,0,0);
						var gbCenter=enm_Ctl_AI.sGroupState[iGroupIndex].gbCenter;
						
						if (gbCenter) {
							gbCenter.SetActive(false);
							
							for (int i=gbCenter.transform.childCount-1;i>=0;i--)
							{
									DestroyImmediate(gbCenter.transform.GetChild(i).gameObject);
									
							}

							DestroyImmediate(gbCenter);
							enm_Ctl_AI.sGroupState[iGroupIndex].gbCenter=null;

							for (int i=0;i<op_soldier.iAddAllGroup;i++){
								if (op_soldier.sGroupState[i].attackGroupIndex==iGroupIndex.ToString()){
									op_soldier.sGroupState[i].attackGroupIndex="";
									op_soldier.sGroupState[i].sStrStatus="wait";
									op_soldier.sGroupState[i].iPlayAdIndex=0;
								}
							}
						}
						
						// Team-kill text, particles, sound and camera shake play only for the unit
						// that empties the group.
						if(this){
							GameObject gbeft=Instantiate(op_soldier.TeamKillText);
							vpos=transform.position;	
							gbeft.transform.SetParent(op_soldier.canvas.transform);
							TeamkillEffect esf=gbeft.GetComponent<TeamkillEffect>();
							esf.vFrom=vpos;
							esf.iShowOkStep=10;
						
							GameObject gbBlueSpell=Instantiate(op_soldier.BlueSpellMain);									
							gbBlueSpell.name="BlueSpell";
							gbBlueSpell.transform.position=vpos;																	
							gbBlueSpell.GetComponents<ParticleSystem>()[0].Play();	

								m_AudioSource.volume=1;
								m_AudioSource.clip=(AudioClip)Resources.Load("audio/team_kill_0",typeof(AudioClip));
								m_AudioSource.Play();
								ShakeCamera.statShake=true;
						}
					}
					DestroyImmediate(transform.gameObject);
											
				}
			}
			// Returning every frame keeps a unit flagged bBoomTodie out of all fighting and
			// movement while it falls.
			return;
		}


		// Melee tick: with the target gone the unit drops to wait with animator state 7; otherwise
		// it sets the opponent group's animation, recomputes damage, flashes and deals damage
		// every 0.1 seconds.
		if (StrStatus=="attack") {
			if (!target){
				StrStatus="wait";
				StrOtherStatus="wait";
				anim.SetInteger("state",7);
				return;
			}
			op_soldier.sGroupState[this.iGroupIndexEnmy].iAnimaInt=3;
            anim.SetInteger("state",3);
            oldStatus=StrStatus;
			UpdateDamageValue();
			flashAndMove(true);
			subBlood(false,0.1f);
		}
		if (bMoveSlowForAttack==true){
			bMoveSlowForAttack=false;
			
		}
		
		
		if (StrStatus=="attack") {

			// Every 0.5 seconds, a target more than 2 units away releases both fighters,
			// decrements both groups' attack counters and restores both colors.
			fchaseTimeCount+=Time.deltaTime;
			if (fchaseTimeCount>0.5f){
				fchaseTimeCount=0;
				if (target!=null && Vector3.Distance(target.transform.position,transform.position)>2){
					StrStatus="wait";
					StrOtherStatus="wait";
					enm_Ctl_AI.sGroupState[iGroupIndex].iAttackCount--;
					gameObject.GetComponent<Renderer>().material.color=oldColor;
					if(Getsd(target)=="attack"){
						SetsdState(target,"wait");
					}
					// Guarded so the opposing group's counter never goes below zero.
					if (op_soldier.sGroupState[iGroupIndexEnmy].iAttackCount>0){
						op_soldier.sGroupState[iGroupIndexEnmy].iAttackCount--;
					}

					SetOthersdState(target,"wait");
					
					
					target.GetComponent<Renderer>().material.color=oldColorTarget;
				}

			}
		}
		fMoveCount+=Time.deltaTime;
		if (fMoveCount>0.5f){
			fMoveCount=0f;
			doMove();
		}
		if (iGroupIndex!=-1){
			fReloadTimeCount+=Time.deltaTime*10;
			fCheckEnemyCount+=Time.deltaTime*10;
			
			if (fCheckEnemyCount>1) {
				
				bool bInFunc=false;
				// The scan runs only while the group has a target group or this unit is idle,
				// attack slots remain below iAttackCountMax, and this unit is waiting or moving.
				if (enm_Ctl_AI.sGroupState[iGroupIndex].attackGroupIndex!="" || StrStatus=="wait"){
					if (enm_Ctl_AI.sGroupState[iGroupIndex].iAttackCount<enm_Ctl_AI.sGroupState[iGroupIndex].iAttackCountMax){			
						if (StrStatus=="wait" || StrStatus=="movetarget") {
							CheckEnemy();		
						}				
					}	
					
				}
				// This reload check sits inside the 0.1-second block, so fReloadTimeCount is only
				// compared that often.
				if(fReloadTimeCount>fReloadTimeMax){
					fReloadTimeCount=0;
					if (bInFunc==false && this.CompareTag("enm_gongjian")){
						checkCanShoot(true);
					}
				}
				fCheckEnemyCount=0;
			}
			
		
			
		}

		// Trajectory_enm sets sHitTarget on impact; bCanShot is only raised by checkCanShoot, so
		// units without a projectile never read bulletsc here.
		if (bCanShot && bulletsc.sHitTarget!="") {	//只有弓箭才有
			float fxt=0;
			if (target){
				
				// Random damage between the two MainData bounds scaled by half the enemy level;
				// example: bounds 2 and 4 at level 3 give 3 to 6.
				float xuetiao=Random.Range(MainData.fShootXuetiao*(MainData.iLeveEnm/2f),MainData.fShootXuetiaoTo*(MainData.iLeveEnm/2f));
                // dunbing targets take the roll divided by fDunToGong, maobing targets the roll
                // plus fAttackBonus, others the plain roll.
                if (target.CompareTag("dunbing")){
				    fxt=xuetiao/MainData.fDunToGong;
                    }else if (target.CompareTag("maobing")){
                        fxt=xuetiao+fAttackBonus;
                    }
                    else
                    {
                        fxt=xuetiao;
                    }
				updateBloodPro(fxt,true);

			}
			// Clearing the marker makes each hit count once.
			bulletsc.sHitTarget="";
		}

		
		
	}


	/// <summary>
	/// Bar fill is survivors over MainData.iGroupMax; example: 3 survivors with iGroupMax 10 give
	/// 0.3.
	/// </summary>
	public void updateUIGroupBlood(GameObject gb,int inumFm,int iNumFz){
		float ss=(float)iNumFz/MainData.iGroupMax;
		
		if (gb){
			gb.GetComponent<Image>().fillAmount=ss;	
			
		}
												
	}


	/// <summary>
	/// Applies fMeleeSubXuetiao each time the timer passes fsubSpeed; at 0.1 that is about ten hits
	/// a second, frame rate permitting.
	/// </summary>
	private void subBlood(bool bBoom,float fsubSpeed) {
		fbooldcount+=Time.deltaTime;
		if (fbooldcount>fsubSpeed) {
			fbooldcount=0;
			updateBloodPro(fMeleeSubXuetiao,false,bBoom);
		}
	}

	/// <summary>
	/// fattackMove grows five per second and the color flips each time it passes 0.16, so the unit
	/// blinks white about every 0.032 seconds.
	/// </summary>
	private void flashAndMove(bool bMove) {

		fattackMove+=Time.deltaTime*5;
		if (fattackMove>0.16f) {
			if (battackdir) {
				gameObject.GetComponent<Renderer>().material.color=oldColor;
								
			}else{
				gameObject.GetComponent<Renderer>().material.color=sColorYL;		
			}
						
			fattackMove=0;
			battackdir=!battackdir;
		}
	}

	/// <summary>
	/// Returns true when the archer should walk instead: arrows used up, or the nearest opposing
	/// group center within 20 units; returns false otherwise, including after a launch.
	/// </summary>
	private bool checkCanShoot(bool bAuto){
		if (iArrowCount> enm_Ctl_AI.sGroupState[iGroupIndex].iArrowMax){
			return true;
		}
		// Automatic calls wait for the previous projectile to reach iShootStep 3; calls from
		// doMove skip that wait.
		if (bulletsc.iShootStep==3 || bAuto==false) {
						bulletsc.vShootFrom=this.transform.position;
						bulletsc.vShootFrom.y=5;
						string sMinDisGroupIndex="";
						if (sMinDisGroupIndex==""){
							// Groups whose name contains enm are skipped; only centers closer than
							// m_iGongjianShootDis plus 8 count, and the nearest wins.
							float fMinDis=MainData.m_iGongjianShootDis+8;
							
							for (int j=0;j<op_soldier.iAddAllGroup;j++){
								if ((op_soldier.sGroupState[j].gbCenter && op_soldier.sGroupState[j].sGroupName.IndexOf("enm")==-1)){
									var gb1=op_soldier.sGroupState[j].gbCenter;
									if (gb1){
										float distsz=Vector3.Distance(gb1.transform.position,this.transform.position);
										if (distsz<fMinDis){
											fMinDis=distsz;
											sMinDisGroupIndex=j.ToString();
										}
									}
								}
							}
						}
						
						if (sMinDisGroupIndex!=""){                        					
							float TowerCircle=20;
							if (Vector3.Distance(op_soldier.sGroupState[int.Parse(sMinDisGroupIndex)].gbCenter.transform.position,this.transform.position)<TowerCircle){
								return true;	
							}else{
								int iShootCount=0;
								// Holds up to 500 living, active members of the chosen group, one
								// of which is picked at random.
								GameObject[] gbAlive=new GameObject[500];
								
								for (int i=0;i<op_soldier.sGroupState[int.Parse(sMinDisGroupIndex)].isdCount;i++){
									GameObject gb=op_soldier.sGroupState[int.Parse(sMinDisGroupIndex)].m_gbList[i];
									
									if (gb!=null && gb.activeInHierarchy){
										gbAlive[iShootCount]=gb;
										iShootCount++;
									}
								}
								
								if (iShootCount>0){
									iGroupIndexEnmyOld=int.Parse(sMinDisGroupIndex);
									int iTarIndex=Random.Range(0,iShootCount);
									if (gbAlive[iTarIndex]!=null){
										target=gbAlive[iTarIndex];
										targetShoot=gbAlive[iTarIndex];
										vShootTarget=gbAlive[iTarIndex].transform.position;
										// The old projectile is destroyed and a fresh bullet_enm
										// clone is launched from height 3 toward the chosen
										// member's current position.
										DestroyImmediate(gbbullet);
										gbbullet=Object.Instantiate(gbbullet_P);
										gbbullet.transform.position=this.transform.position;
										bulletsc=gbbullet.GetComponent<Trajectory_enm>();
										bulletsc.vShootFrom=this.transform.position;
										bulletsc.vShootFrom.y=3;
										gbbullet.transform.position=this.transform.position;
										bulletsc.vShootTarget=vShootTarget;
										

										anim.SetInteger("state",3);
										// iShootStep 0 restarts the trajectory and bCanShot lets
										// Update apply damage on impact.
										fReloadTimeMax=fReloadTimeDef+Random.Range(0f,20f);
										StrStatus="shooting";
										bulletsc.iShootStep=0;
										bCanShot=true;
										iArrowCount++;
										enm_Ctl_AI.sGroupState[iGroupIndex].iArrowCountMax--;
										return false;
													
									}							
									
								}
							
							}
						}
						

		}
		return false;	
	}

	/// <summary>
	/// Exact match against a |-separated list; example: a|b contains b but not ab.
	/// </summary>
	private bool isInSplit(string str1, string str2) {
		string[] splitString=str2.Split('|');
        foreach (string s in splitString){
            if (str1==s){
                return true;
            }

        }
		return false;
	}

	private bool isSdTag(string str){
		return false;
	}

	/// <summary>
	/// True when tg1 is in one side's tag list and tg2 is not, checking the enemy NPC list first,
	/// then the player list.
	/// </summary>
	private bool isEnemyTag(string tg1,string tg2){
		if (isInSplit(tg1,enm_Ctl_AI.sEnmyNPCTag)&& isInSplit(tg2,enm_Ctl_AI.sEnmyNPCTag)==false){
			return true;
		}
		if (isInSplit(tg1,op_soldier.sPlaysdTag)&& isInSplit(tg2,op_soldier.sPlaysdTag)==false){
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Finds the nearest eligible soldier on the player layer and, if closer than 2 units, starts a
	/// melee pair: both switch to attack, head toward each other and count toward their groups'
	/// attack totals.
	/// </summary>
	public void CheckEnemy(){
		float shortDistance = 100000.0f;
 		Collider[] vecSphere = Physics.OverlapSphere(transform.position, fAttackRange, 1 << LayerMask.NameToLayer("player"));
		bFindtarget=false;
        int iNearerCount=0;
        if (vecSphere.Length!=0)
		{
   
			
			GameObject tmpSphere = null;
			bool bFind=false;
			foreach (Collider item in vecSphere)
 			{ 
                // Eligible soldiers have a Navsoldier, are not attacking in either status field
                // and are not in TransVel.
                if (GetOther(item.gameObject)!="attack" && Getsd(item.gameObject)!="attack" && GetOther(item.gameObject)!="-1"  && Getsd(item.gameObject)!="-1" && Getsd(item.gameObject)!="TransVel" ){

                    bFind=true;
			        float fDis=Vector3.Distance(this.transform.position,item.transform.position);
				    if (fDis < shortDistance)
				    {
					    shortDistance = fDis;
                        iNearerCount++;
					    tmpSphere = item.gameObject;
                        
				    }
				    // iNearerCount counts each new nearest, so after six improvements the loop
				    // stops with the nearest of the colliders seen so far.
				    if (iNearerCount>5){
					    break;
				    }
                }
                
           }
			if (bFind==true){

						Attackobj = tmpSphere;
						target=tmpSphere;
						
						Navsoldier ssc=target.GetComponent<Navsoldier>();
						iGroupIndexEnmy=ssc.iGroupIndex;
						
						
						bFindtarget=true;
						// 2 units matches the break-off distance in Update, so fights start and
						// end at the same range.
						if (Vector3.Distance(target.transform.position,this.transform.position)<2){	
							m_iUpdatePosKind=-1;		
							
							enm_Ctl_AI.sGroupState[iGroupIndex].iAttackCount++;
							StrStatus="attack";
							enm_Ctl_AI.iCheckGroupIndex=iGroupIndex;
							StrOtherStatus="attack";
							  
							vattackDir=target.transform.position-this.transform.position;
							vattackDir.Normalize();
							m_bUpdatePos=true;
							vPosTarget=target.transform.position;
							
							fTargetHPCountMax=ssc.fHPCountMax;
							fTargetfHPCount=ssc.fHPCount;
							oldColorTarget=target.GetComponent<Renderer>().material.color;
							// Opponents in cmd_move_null or robFlag keep their own status and
							// movement but are still told who is attacking them.
							if (ssc.StrStatus!="cmd_move_null" && ssc.StrStatus!="robFlag"){
								ssc.StrStatus="attack";
							
								ssc.target=this.transform.gameObject;
								if (iGroupIndexEnmy!=-1){
									op_soldier.sGroupState[iGroupIndexEnmy].iAttackCount++;
								}
								ssc.vattackDir=vattackDir;
								ssc.m_bUpdatePos=true;
								ssc.vPosTarget=this.transform.position;
							}
							
							ssc.target=this.transform.gameObject;
							ssc.StrOtherStatus="attack";
							return;
						}
				
				// A soldier found farther than 2 units away is not kept as target.
				target=null;			
			}
            
            
		}

	}

	/// <summary>
	/// Adds MainData.iLeveEnm times fHpjc to the damage and subtracts the target's fAttackFH, then
	/// either grows the target's fHPCount and shrinks its xuetiao bar or, if the bar is already
	/// empty, removes the target.
	/// </summary>
	public void updateBloodPro(float fxt,bool bShoot,bool bBoom=false) {
		GameObject targetTemp=target;
		if (!targetTemp) {
			MonoBehaviour.print("null "+this.name);
			return;
		}
		Navsoldier sc1=targetTemp.GetComponent<Navsoldier>();
		fxt+= MainData.iLeveEnm*MainData.fHpjc;
		fxt-=sc1.fAttackFH;
					if (targetTemp.transform) {
									foreach (Transform child in targetTemp.transform) {
											if (child.name=="xuetiao") {
												Vector3 vScale=child.gameObject.transform.localScale;
												
												// The kill comes on the hit after the bar reaches
												// zero or below, not on the hit that empties it.
												if (vScale.x<=0) {
														StrStatus="wait";
														StrOtherStatus="wait";
														anim.SetInteger("state",7);
														
														this.gameObject.GetComponent<Renderer>().material.color=oldColor;
														enm_Ctl_AI.m_iSdKillCount++;
														op_soldier.iSceneSDCount--;
														int igroupSd=sc1.iGroupIndex;
														int igroupEnmy=iGroupIndexEnmy;
														

														GameObject gbfly=Instantiate(InitFightMap.sp_text_man);	
														gbfly.transform.SetParent(op_soldier.canvas_0.transform);
														flyText_fight sc=gbfly.GetComponent<flyText_fight>();
														sc.vFrom=targetTemp.transform.position;
														sc.fValue=-1;
														sc.istep=0;
														sc.sKillKind=targetTemp.tag;
														sc.renshu=InitFightMap.HpBack_renshu;

														// The kill sound is skipped while the source is
														// still playing, so quick kills do not cut each
														// other off.
														if (m_AudioSource.isPlaying==false){
															m_AudioSource.volume=1;
															m_AudioSource.clip=(AudioClip)Resources.Load("audio/be_kill_5",typeof(AudioClip));
															m_AudioSource.Play();
														}
														

														// The corpse is the dieAnima child named after the
														// victim's group, placed at the victim's position
														// and rotation.
														GameObject gb=Instantiate(dieAnima.transform.Find(op_soldier.sGroupState[igroupSd].sGroupName).gameObject);
														gb.GetComponent<dieBody>().istepHide=1;
														gb.transform.position=targetTemp.transform.position;
														gb.transform.rotation=targetTemp.transform.rotation;
														
														//需要删除对象
														bool bFindOther=false;
														int iCount=0;
														for (int i=0;i<op_soldier.sGroupState[igroupSd].isdCount;i++){
															GameObject gb1=op_soldier.sGroupState[igroupSd].m_gbList[i];
															if  (gb1!=null){
																if (gb1.name==targetTemp.name){
																	op_soldier.sGroupState[igroupSd].m_gbList[i]=null;
																}else{
																	bFindOther=true;
																	iCount++;
																}
															}
														}

														updateUIGroupBlood(op_soldier.sGroupState[igroupSd].gbflag_Icon_Process,op_soldier.sGroupState[igroupSd].isdCount, iCount);
														
														
														
														Navsoldier sus=targetTemp.GetComponent<Navsoldier>();
														if (sus.gbbullet){
															DestroyImmediate(sus.gbbullet);
														}
														//删除子对象
														for (int i=targetTemp.transform.childCount-1;i>=0;i--)
														{
																DestroyImmediate(targetTemp.transform.GetChild(i).gameObject);
																
														}

														DestroyImmediate(targetTemp);
														// Victim's group wiped out: its wall target, flag
														// and center are cleared, every enemy group
														// targeting it is released, wall arrows are hidden,
														// this unit idles and the team selection UI is told
														// through SendMessage.
														if(bFindOther==false){
															if (op_soldier.sGroupState[igroupSd].attackWallIndex!=""){
																op_soldier.sGroupState[igroupSd].attackWallIndex="";
															}
															op_soldier.sGroupState[igroupSd].gbflag_Icon.transform.position= new Vector3(20000,0,0);

															var gbCenter=op_soldier.sGroupState[igroupSd].gbCenter;
															if (gbCenter) {
																gbCenter.SetActive(false);
																
																for (int i=gbCenter.transform.childCount-1;i>=0;i--)
																{
																		DestroyImmediate(gbCenter.transform.GetChild(i).gameObject);
																		
																}

																DestroyImmediate(gbCenter);
																op_soldier.sGroupState[igroupSd].gbCenter=null;

																for (int i=0;i<enm_Ctl_AI.iAddAllGroup;i++){
																	if (enm_Ctl_AI.sGroupState[i].attackGroupIndex==igroupSd.ToString()){
																		enm_Ctl_AI.sGroupState[i].attackGroupIndex="";
																		enm_Ctl_AI.sGroupState[i].sStrStatus="wait";
																	}
																}
																if (op_soldier.sGroupState[igroupSd].gbAttackWall){
																	op_soldier.sGroupState[igroupSd].gbAttackWall.GetComponent<ArrowHitWall>().iShowArrow=0; 
																}
																anim.SetInteger("state",7);
																StrStatus="wait";
																StrOtherStatus="wait";
																UI_soldierButton.TeamSelIcon.SendMessage("checkButtonEbl");
															}
													
														}

														op_soldier.sGroupState[igroupSd].iAliveCount--;
														if(bShoot && iGroupIndexEnmy==-1){
															igroupEnmy=iGroupIndexEnmyOld;
														}

														// Melee kills free an attack slot and publish the
														// enemy and own group as one string; example: groups
														// 2 and 5 give 2|5.
														if (!bShoot && !bBoom){
															enm_Ctl_AI.sGroupState[iGroupIndex].iAttackCount--;

															enm_Ctl_AI.attackGroupIndex=igroupEnmy+"|"+iGroupIndex;
														}
														return;
													}else{
														// Example: fHPCount 4 with fbulletCountMax 10 sets
														// the bar's x scale to 0.6; at 10 it reaches 0.
														Navsoldier navt=target.GetComponent<Navsoldier>();
														navt.fHPCount+=fxt;
														float ss=navt.fHPCount/MainData.fbulletCountMax;
														
														vScale.x=1-ss;
														child.gameObject.transform.localScale=vScale;
													}
												}
										

							}
					}
	}

}
