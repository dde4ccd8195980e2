/*
 * Drives an enemy transport through a state machine keyed on the static iStep, which starts at 7
 * and idles there because no branch handles 7. Step 10 picks a lane and places the transport
 * beside InitFightMap.Cube_EnmPos. It then calls CreatNextSdlistenm, which builds one enemy group
 * from m_sNowTag and m_CreatCount and registers it in enm_Ctl_AI's tables. The transport brakes
 * in, detaches its children, moves them out one at a time to grid slots, marks the group as
 * waiting and speeds off to be parked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
public class TransportVelenm : MonoBehaviour {
	Vector3 vTo;
	public static int iStep=7;
	float speed=15f;
	public static bool bCreatNext = false;
	/// <summary>
	/// Holds the unloaded passengers in child order from step 2. m_TransVelVPos holds their target
	/// slots, and step 2 fills only the first 40 of them.
	/// </summary>
	GameObject[] m_TransVel=new GameObject[110];
	Vector3[] m_TransVelVPos=new Vector3[200];
	public static int iCountSgGroup = 0;
	int m_iVelCount;
	int iDownVel;
	GameObject gbParent;
	float ct;
	float slowDown;
	/// <summary>
	/// Used by CreatNextSdlistenm when no count is given. A call with a count overwrites both
	/// values, and the new size stays in use for later calls.
	/// </summary>
	int iFormationWidth = 5;
	int iFormationHeight = 8;
	// Use this for initialization
	void Start () {
		m_CreatCount = -1;
		m_sNowTag = "-1";
		gbParent = GameObject.Find ("TransVelenm");
		iStep = 7;
		bCreatNext = false ;
		iCountSgGroup = iFormationWidth * iFormationHeight;
		iCountSgGroup = 50;
	}
	public static int m_CreatCount=-1;
	public static string m_sNowTag="-1";
	Vector3 vTempCenter;
	void CreatNextSdlistenm(string sNowTag,int CreatCount)
	{
		// Kept in the static field so that Update step 2 caps the unload at the same count.
		m_CreatCount = CreatCount;
		Color color = new Color((246.0f)/255.0f,(60.0f)/255.0f,(60.0f)/255.0f);
		string[] arr = new string[10];
		Color[] carr=new Color[10];
		string[] strlistenm = enm_Ctl_AI.sEnmyNPCTag.Split('|');

		for(int i=0;i<strlistenm.Length;i++)
		{
			arr[i] = strlistenm[i];
			carr[i] = color;
		}
		int index = UnityEngine.Random.Range(0,strlistenm.Length);
		float fx = 0.5f;
		float fz = 0.5f;
		// For a CreatCount of 10, Sqrt gives 3.16, which truncates to 3, plus 1 gives a 4 by 4
		// grid. The count check below stops after 10 soldiers.
		int iWH = (int)Mathf.Sqrt(CreatCount)+1;
		if (CreatCount != -1) {
			iFormationWidth = iWH;
			iFormationHeight = iWH;
		}
		// Every write here targets the group at iAddAllGroup, which is only advanced at the end of
		// this method.
		enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].sGroupName = sNowTag;
		enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].isFormation = false;
		GameObject flagNew = InitFightMap.CanvasFlag.transform.Find("flagNew_"+sNowTag).gameObject;
		Navsoldier_enm tempNav = null;
		int count = 0;
		for (int w = 0; w < iFormationWidth; w++) 
		{
			
			for (int h = 0; h < iFormationHeight; h++) 
			{
				// The break leaves only the inner loop. The outer loop keeps running, but each
				// later inner loop breaks at once.
				if (CreatCount != -1 && count >= CreatCount) {
					break;
				}
				GameObject gb=null;
				// Only these five tags pick a prefab, and the same tag picks the stats set below.
				if(sNowTag=="enm_bubing")
				{
					gb = Instantiate(InitFightMap.gbCubeSoldier_enm);
				}
				if(sNowTag=="enm_maobing")
				{
					gb = Instantiate(InitFightMap.gbSphereSoldier_enm);
				}
				if(sNowTag=="enm_gongjian")
				{
					gb = Instantiate(InitFightMap.gbCapsuleSoldier_enm);
				}
				if(sNowTag=="enm_qibing")
				{
					gb = Instantiate(InitFightMap.gbCylinderSoldier_enm);
				}
				if(sNowTag=="enm_dunbing")
				{
					gb = Instantiate(InitFightMap.gbdunbing_enm);
				}
				gb.name = "enmSoldier" + enm_Ctl_AI.iSoldierCount.ToString ();

				enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].m_gbList [enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].isdCount] = gb;
				
				tempNav = gb.GetComponent<Navsoldier_enm> ();
				enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].m_Navsoldier_enm[enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].isdCount] = tempNav;
				tempNav.iGroupIndex = enm_Ctl_AI.iAddAllGroup;
				tempNav.StrStatus = "TransVel";
				gb.SetActive (true);
				if(sNowTag=="enm_bubing")
				{
					tempNav.fAttackRange = 10f;
					tempNav.fbulletCountMax = 20f;
					tempNav.fbulletSpeed = 20f;
					tempNav.fMoveSpeed = 4f;
					tempNav.fMeleeAttack = 10f;
					tempNav.fHPCountMax = 20f;
				}
				if(sNowTag=="enm_maobing")
				{
					tempNav.fAttackRange = 10f;
					tempNav.fbulletCountMax = 20f;
					tempNav.fbulletSpeed = 20f;
					tempNav.fMoveSpeed = 4f;
					tempNav.fMeleeAttack = 8f;
					// The bonus targets form a cycle: maobing against qibing, qibing against
					// gongjian and gongjian against maobing. All three use MainData.fAttackBonus.
					tempNav.fsBonusTo = "qibing";
					tempNav.fAttackBonus = MainData.fAttackBonus;
					tempNav.fHPCountMax = 20f;
				}
				if(sNowTag=="enm_qibing")
				{
					tempNav.fAttackRange = 10f;
					tempNav.fbulletCountMax = 20f;
					tempNav.fbulletSpeed = 20f;
					tempNav.fMoveSpeed = 10f;
					tempNav.fsBonusTo = "gongjian";
					tempNav.fAttackBonus = MainData.fAttackBonus;
					tempNav.fMeleeAttack = 8f;
					tempNav.fHPCountMax = 20f;
				}
				if(sNowTag=="enm_dunbing")
				{
					tempNav.fAttackRange = 10f;
					tempNav.fbulletCountMax = 20f;
					tempNav.fbulletSpeed = 20f;
					tempNav.fMoveSpeed = 3f;
					tempNav.fMeleeAttack = 4f;
					tempNav.fHPCountMax = 20f;
				}
				if(sNowTag=="enm_gongjian")
				{
					tempNav.fAttackRange = 10f;
					tempNav.fbulletCountMax = 20f;
					tempNav.fbulletSpeed = 20f;
					tempNav.fMoveSpeed = 6f;
					tempNav.fsBonusTo = "maobing";
					tempNav.fAttackBonus = MainData.fAttackBonus;
					tempNav.fMeleeAttack = 0.5f;
					tempNav.fHPCountMax = 2f;
				}
				SetLayer(gb, LayerMask.NameToLayer("enemy"));
				gb.tag = sNowTag;

				foreach (Transform child in gb.transform)  
				{  
					if(child.name=="selsd")
					{
						child.gameObject.GetComponent<Renderer>().enabled =false;

					}
				}  
				// The soldier is parented before scale and position are set, so the 0.5 scale is
				// relative to gbParent and the position is given in world space.
				gb.transform.SetParent(gbParent.transform,true);
     
				gb.GetComponent<Renderer>().material.color = color;  
				Vector3 vParentPos = gbParent.transform.position;
				gb.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				// W/2 is integer division. In a 4 by 4 grid, h=2 gives 2*0.5 - 2*0.5 = 0, so x
				// ends up at parent x - 0.8.
				gb.transform.position = new Vector3(h*fx - iFormationWidth/2 * fx+vParentPos.x-0.8f, 5.6f,w*fz - iFormationHeight/2 * fz+vParentPos.z+1.1f);
				// The agent stays off while the soldier rides the transport. Update step 4 turns
				// it back on when the soldier reaches its slot.
				gb.GetComponent<NavMeshAgent>().enabled =false;
				enm_Ctl_AI.iSoldierCount++;
				enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].isdCount++;

				count++;

				enm_Ctl_AI.iSceneSDCount++;

				enm_Ctl_AI.m_iSdenmCount++;
			}
		}
		// An extra prefab acts as the group's centre object. Its renderer and children are hidden,
		// and it gets the same move speed as its tag.
		GameObject gbCenter = Instantiate(InitFightMap.gbCubeSoldier_enm);
		enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].gbCenter = gbCenter;

		gbCenter.transform.SetParent(gbParent.transform,true);
		gbCenter.GetComponent<Renderer>().material.color = color;
		gbCenter.GetComponent<Renderer>().enabled =false;
		Navsoldier_enm navCenter = gbCenter.GetComponent<Navsoldier_enm> ();
		if (sNowTag == "enm_bubing") {
			navCenter.fMoveSpeed = 4f;
			enm_Ctl_AI.sGroupState [enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;
		}
		if (sNowTag == "enm_maobing") {
			navCenter.fMoveSpeed = 4f;
			enm_Ctl_AI.sGroupState [enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;
		}
		if (sNowTag == "enm_qibing") {
			navCenter.fMoveSpeed = 10f;
			enm_Ctl_AI.sGroupState [enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;
		}
		if (sNowTag == "enm_dunbing") {
			navCenter.fMoveSpeed = 3f;
			enm_Ctl_AI.sGroupState [enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;
		}
		if (sNowTag == "enm_gongjian") {
			navCenter.fMoveSpeed = 6f;
			enm_Ctl_AI.sGroupState [enm_Ctl_AI.iAddAllGroup].fListspeedWait = 0.5f;
		}
		if (sNowTag == "enm_gongjian") {
			enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowMax = MainData.iArrowMax;
			// Ammunition scales with the number actually created, so 10 archers hold 10 times
			// MainData.iArrowMax.
			enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowCountMax =  count*enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowMax;
			enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowCountMaxDef = count*enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].iArrowMax;
		}
		foreach (Transform child in gbCenter.transform)  
		{  
			child.gameObject.SetActive (false);
		}  
		Vector3 vParentPosCt = gbParent.transform.position;
		gbCenter.transform.position = new Vector3(0*fx - iFormationWidth/2 * fx+vParentPosCt.x-0.8f, 3.6f,0*fz - iFormationHeight/2 * fz+vParentPosCt.z+1.1f);
		gbCenter.SetActive (true);
		GameObject new_flag = Instantiate(flagNew);
		enm_Ctl_AI.sGroupState [enm_Ctl_AI.iAddAllGroup].gbflag_Icon_Process = new_flag.transform.Find("mask").transform.Find ("blood_center").gameObject;
		enm_Ctl_AI.sGroupState [enm_Ctl_AI.iAddAllGroup].gbflag_Icon = new_flag;

		// The fill is the share of a full group, so 20 soldiers against an iGroupMax of 40 give
		// 0.5. The float cast stops integer division from rounding this down to 0.
		float fGroupProcess=(float)count / MainData.iGroupMax;
		enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].gbflag_Icon_Process.GetComponent<Image>().fillAmount = fGroupProcess;

		new_flag.name = "flag_enm_Icon_" + enm_Ctl_AI.iAddAllGroup.ToString ();
		new_flag.transform.Find("cir_attch").GetComponent<RectTransform>().position=new Vector3 (10000f, -1.3f, 0f);
		new_flag.transform.SetParent(flagNew.transform.parent);
		// The scale is reset because SetParent keeps world scale by default.
		new_flag.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
		enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].bFlagMove=true;
		enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup].sStrStatus = "trans";
		gbCenter.name = sNowTag+"Center_" + enm_Ctl_AI.iAddAllGroup.ToString ();

		gbCenter.GetComponent<NavMeshAgent>().enabled = false;
		enm_Ctl_AI.m_gbCenterEnm [enm_Ctl_AI.iCountcenter] = gbCenter;
		enm_Ctl_AI.iCountcenter++;
		enm_Ctl_AI.iAddAllGroup++;
		// Update sets iStep to 1 right after this call returns in step 10, so this value does not
		// last.
		iStep = 0;
	}

	bool isInSplit(string str1,string str2)
	{ 
		string[] strlistenm = str2.Split('|');

		foreach(string si in strlistenm)
		{
			if(str1==si)
			{
				return true;
			}
		}
		return false;
	}

	void SetLayer(GameObject obj, int layer) 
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
	// Update is called once per frame
	int m_iOldPos = -1;
	void Update () {
		// Resetting speed to 15 stops the previous trip's final speed from carrying over.
		if (iStep == 10) {
			speed = 15f;
			float fLaneGap = 7.0f;
			int i = UnityEngine.Random.Range (0, 5);
			// Integer Random.Range excludes 5, so lanes run from 0 to 4, 7 apart, from z -22.5 to
			// 5.5. A repeat of the previous lane is rejected, and step 10 tries again next frame.
			if (m_iOldPos == i) {
				iStep = 10;
				return;
			}
			m_iOldPos = i;
			float fLaneZ = -22.5f + i * fLaneGap;
			Vector3 vRight = InitFightMap.Cube_EnmPos.transform.right;
			Vector3 vStartPos = InitFightMap.Cube_EnmPos.transform.position + vRight * 30f;
			Vector3 vSlowPos = InitFightMap.Cube_EnmPos.transform.position + vRight * 15.0f;
			// The start, slowdown and stop points lie 30, 15 and 10 units along Cube_EnmPos's
			// right axis. Only the x of the slowdown point is kept, and these world coordinates
			// are used as local positions.
			slowDown = vSlowPos.x;
			Vector3 vFrom = new Vector3 (vStartPos.x, 5f, fLaneZ);
			Vector3 vStopPos = InitFightMap.Cube_EnmPos.transform.position + vRight * 10f;
			vTo = new Vector3 (vStopPos.x, 5f, fLaneZ);
			this.transform.localPosition = vFrom;
			CreatNextSdlistenm (m_sNowTag, m_CreatCount);
			iStep = 1;
		}
		if (iStep == 1) {
			// Braking starts once local x drops below the slowdown x and removes 15 units/s of
			// speed each second. The floor of 1 keeps the transport moving until it reaches vTo.
			if (this.gameObject.transform.localPosition.x < slowDown) {
				speed -= Time.deltaTime * 15f;
			}
			if (speed < 1f) {
				speed = 1f;
			}
			float fMoveStep = speed * Time.deltaTime;
			this.transform.localPosition = Vector3.MoveTowards (this.transform.localPosition, vTo, fMoveStep);
			if (Vector3.Distance (transform.localPosition, vTo) < 2) {
				iStep = 2;
			}
		}
		if (iStep == 2) {
			iStep = 3;
			// Lays out a fixed 5 by 8 grid of 40 slots, 1.2 apart, where h/2 and w/2 are the
			// integers 2 and 4. The last slot (k=7, i=4) becomes vTempCenter.
			int h = 5;
			int w = 8;
			float fx = 1.2f;
			float fz = 1.2f;

			Vector3 vTemp;
			Vector3 vRight = InitFightMap.Cube_EnmPos.transform.right; 
			vTemp = this.transform.position - vRight * 7.0f;
			int j = 0;
			m_iVelCount = 0;
			for (int i = 0; i < h; i++) {
				for (int k = 0; k < w; k++) {
					
					// For k=0 and i=0, x is vTemp.x - 2.4 - 0.8 and z is vTemp.z - 4.8 + 2.3.
					m_TransVelVPos [j] = new Vector3 (k * fx - h / 2 * fx + vTemp.x - 0.8f, 3.6f, i * fz - w / 2 * fz + vTemp.z + 2.3f);
					if (k == (w - 1) && i == (h - 1)) {
						vTempCenter = m_TransVelVPos [j];
					}
					j++;
					m_iVelCount++;
				}
			}
			j = 0;
			// Indices 0 through m_iVelCount, inclusive, are unloaded, which is one more entry than
			// the count.
			if (m_CreatCount != -1) {
				m_iVelCount = m_CreatCount;
			}
			
			List<GameObject> lsLaterDelete = new List<GameObject> ();
			// Children not named sd are collected in order. The sd children are set aside and
			// reattached after every child has been detached.
			foreach (Transform child in this.transform) {
				if (child.name != "sd") {
					m_TransVel [j] = child.transform.gameObject;
					j++;
				} else {
					lsLaterDelete.Add (child.gameObject);
				}
			}

			// Detaching makes the passengers root objects, so their localPosition equals their
			// world position and compares directly with the world-space targets below.
			this.transform.DetachChildren ();
			for(int i=0;i<lsLaterDelete.Count;i++)
			{
				lsLaterDelete [i].transform.parent = this.transform;
			}
			iDownVel = 0;
		}
		if (iStep == 3) {//把兵慢慢放出来
			// Unity's bool check is also false for destroyed objects. An empty entry skips
			// straight to step 4, which advances the index.
			if(m_TransVel [iDownVel])
			{
				Vector3 vTemp = this.transform.position +(-InitFightMap.Cube_EnmPos.transform.right)*10.0f;
				float fMoveStep = 100 * Time.deltaTime;
				m_TransVel [iDownVel].transform.localPosition = Vector3.MoveTowards (m_TransVel [iDownVel].transform.localPosition, vTemp, fMoveStep);
				if (Vector3.Distance (m_TransVel [iDownVel].transform.localPosition, vTemp) < 3f) {
					iStep = 4;
				}
			}
			else
			{
				iStep = 4;
			}
		}
		if (iStep == 4) {
			bool bCheck = false;
			if (m_TransVel [iDownVel]) {
				float fMoveStep = 500 * Time.deltaTime;
				m_TransVel [iDownVel].transform.localPosition = Vector3.MoveTowards (m_TransVel [iDownVel].transform.localPosition, m_TransVelVPos [iDownVel], fMoveStep);
				if (Vector3.Distance (m_TransVel [iDownVel].transform.localPosition, m_TransVelVPos [iDownVel]) < 2f) {
					bCheck = true;
				}
			}
			else
			{
				bCheck = true;
			}
			// Moving and checking again confirms arrival on this frame's second step. An empty
			// entry passes straight through.
			if (bCheck) {
				float fMoveStep = 500 * Time.deltaTime;
				if (m_TransVel [iDownVel])
					m_TransVel [iDownVel].transform.localPosition = Vector3.MoveTowards (m_TransVel [iDownVel].transform.localPosition, m_TransVelVPos [iDownVel], fMoveStep);
				if (!m_TransVel [iDownVel] || Vector3.Distance (m_TransVel [iDownVel].transform.localPosition, m_TransVelVPos [iDownVel]) < 2f) {
					// The entry at index m_iVelCount ends the unload. It is snapped to vTempCenter
					// instead of its slot, and step 5 follows.
					if (iDownVel == m_iVelCount) {
						if (m_TransVel [iDownVel]) {
							m_TransVel [iDownVel].transform.position = vTempCenter;
							// Each passenger that arrives is handed over to navigation: its status
							// becomes wait, its agent is enabled, its scale is 0.5 and it faces
							// yaw -90.
							m_TransVel [iDownVel].GetComponent<Navsoldier_enm> ().StrStatus = "wait";
							m_TransVel[iDownVel].GetComponent<NavMeshAgent>().enabled =true;
							m_TransVel [iDownVel].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
							m_TransVel [iDownVel].transform.rotation = Quaternion.Euler (0f, -90f, 0f);
						}
						iStep = 5;
					}
					else
					{
						if (m_TransVel [iDownVel]) {
							m_TransVel [iDownVel].GetComponent<Navsoldier_enm> ().StrStatus = "wait";
							m_TransVel[iDownVel].GetComponent<NavMeshAgent>().enabled =true;
							m_TransVel [iDownVel].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
							m_TransVel [iDownVel].transform.rotation = Quaternion.Euler (0f, -90f, 0f);
						}
						iDownVel++;
						iStep = 3;
					}
				}
			}
		}
		if (iStep == 5) {//士兵已经下飞机
			// CreatNextSdlistenm already advanced iAddAllGroup, so minus one is the group this
			// trip delivered.
			enm_Ctl_AI.sGroupState[enm_Ctl_AI.iAddAllGroup - 1].sStrStatus = "wait";
			vTo = new Vector3 (62f, 5f, this.gameObject.transform.localPosition.z);
			iStep = 6;
		}

		if (iStep == 6) {
			// Speed grows by 10 units/s each second, capped at 40, while the transport leaves
			// along x toward 62 in its own lane.
			speed += Time.deltaTime*10f;
			if(speed>40f)
			{
				speed = 40f;
			}
			float fMoveStep = speed * Time.deltaTime;
			this.gameObject.transform.localPosition = Vector3.MoveTowards (this.transform.localPosition, vTo, fMoveStep);
			if (Vector3.Distance (transform.localPosition, vTo) < 4f) {
				// The transport is parked far away and left in step 7, which no branch handles.
				this.transform.localPosition = new Vector3 (20000f, 0, 0);
				iStep = 7;
			}
		}
	}
}
