/*
 * Animates a map product bubble and, when picked, credits its contents to the player and flies it
 * to the matching HUD counter. While idle, Update spins the flame image and bobs the product icon.
 * pickProduct stamps the pick time into the map JSON, saves, and starts a bounce. Update then runs
 * two step counters in turn: iShowOkStep for the bounce, then iFlyStep to credit the count, fly
 * toward the target, and destroy the object two seconds after arrival. On-screen totals count up
 * through DOTween tweens appended to a sequence that this object owns.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class proudct_effect : MonoBehaviour{
	/// <summary>
	/// Flame rotation in degrees; it grows by 40 per second while idle.
	/// </summary>
	float frtSpeed = 0.0f;
	/// <summary>
	/// Direction of the icon bob: true moves toward y 185, false toward y 170.
	/// </summary>
	bool bUp = false;
	float frtUp = 177.0f;
	/// <summary>
	/// Set by the first pickProduct call, so the JSON write and pick sound happen only once per
	/// bubble.
	/// </summary>
	bool bPick = false;
	RectTransform rectTransform_flam;
	RectTransform rectTransform_Icon_prod;
	RectTransform scrt;
	AudioSource m_AudioSource;
	/// <summary>
	/// Product kind, read from the second comma field of the map item's Produce string; it selects
	/// the fly target and which total is credited.
	/// </summary>
	int iPickKind = 0;
	/// <summary>
	/// 0 is the idle animation, 1 credits and picks the target, 2 is flying, 3 waits before
	/// destroying.
	/// </summary>
	int iFlyStep = 0;
	public float fValue = 0f;
	float fctHide = 0.0f;
	Sequence mScoreSequence;
	int iNum;
	/// <summary>
	/// -1 means not picked yet, and siblings test this value; 0, 1 and 2 are bounce phases, and 10
	/// means the bounce is finished.
	/// </summary>
	public int iShowOkStep = -1;
	float fShowOkStepCt = 0.0f;
	float fShowOkSc = 0.0f;
	// Use this for initialization
	void Awake(){
		mScoreSequence = DG.Tweening.DOTween.Sequence();
		mScoreSequence.SetAutoKill(false);
	}
	// the sequence is kept after it completes: released with the bubble
	void OnDestroy(){
		mScoreSequence.Kill();
	}
	void Start () {
		// Requires children named "rotaFla" and "Icon_prod"; Update does nothing until the flame
		// reference is set here.
		rectTransform_flam = transform.Find ("rotaFla").GetComponent<RectTransform> ();
		rectTransform_flam.anchoredPosition = new Vector2 (0f, 170.0f);
		rectTransform_Icon_prod = transform.Find ("Icon_prod").GetComponent<RectTransform> ();
		m_AudioSource = GetComponent<AudioSource> ();
		iShowOkStep = -1;
	}

	public void pickProduct(){
		Text num;
		if(bPick == false){
			//show ok
			num = rectTransform_Icon_prod.Find("num").GetComponent<Text>();
			// int.Parse throws if the label is not a plain integer.
			iNum = int.Parse(num.text);
			rectTransform_Icon_prod.localScale = new Vector3(1.2f,1.2f,1.2f);
			rectTransform_flam.localScale = new Vector3(1.2f,1.2f,1.2f);
			m_AudioSource.clip = (AudioClip)Resources.Load("audio/pick_main_map_0",typeof(AudioClip));
			m_AudioSource.Play();
			//save to json
			int iJsonIndex = int.Parse(transform.name.Split('_')[1]) - 1;
			string[] soProducte = json.jsonTemp.sMapItem [iJsonIndex].Produce.Split(',');
			// Only the first field is replaced, by the current time; the other two are kept, so
			// Produce needs at least three comma fields.
			json.jsonTemp.sMapItem [iJsonIndex].Produce = DateTime.Now.ToString () + "," + soProducte [1] + "," + soProducte [2]; 
			json.szgbsubPro [json.jsonTemp.sMapItem [iJsonIndex].MapId] = null;
			iPickKind = int.Parse(soProducte [1]);
			Main.donotdes.SendMessage ("SaveJson");
			//play pick effect
			iShowOkStep = 0;
			bPick = true;
		}
		// When a second call arrives before the counter is reset, every sibling in productGroup
		// still at -1 is picked too. Each of those calls also raises the counter and may walk the
		// group again, but already marked bubbles are skipped.
		MainData.iAddPick++;
		if (MainData.iAddPick > 1) {
			foreach(Transform item in json.productGroup.transform){
				proudct_effect s = item.GetComponent<proudct_effect>();
				if(s.iShowOkStep == -1){
					item.SendMessage("pickProduct");
					print ("hahaha");
				}
			}
			MainData.iAddPick = 0;
		}
	}
	// Update is called once per frame
	void Update () {
		if (!rectTransform_flam) {
			return;
		}
		if (iShowOkStep == 0) {
			fShowOkStepCt += Time.deltaTime;
			// A step runs only after 0.012 s has built up. At 60 fps every frame qualifies and
			// adds about 0.167, so scale rises from 0 past 1.2 in 8 frames.
			if (fShowOkStepCt > 0.012f) {
				fShowOkStepCt = 0f;
				fShowOkSc += Time.deltaTime * 10f;
				GetComponent<RectTransform> ().localScale = new Vector3 (fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.2f) {
					GetComponent<RectTransform> ().localScale = new Vector3 (1.2f, 1.2f, 1.2f);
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
				if (fShowOkSc < 0.8f) {
					GetComponent<RectTransform> ().localScale = new Vector3 (0.8f, 0.8f, 0.8f);
					iShowOkStep = 2;
					fShowOkStepCt = 0f;
				}
			}
		}
		// The bounce ends by snapping to 1.0 once the scale passes 1.1; that starts the flight.
		if (iShowOkStep == 2) {
			fShowOkStepCt += Time.deltaTime;
			if (fShowOkStepCt > 0.01f) {
				fShowOkStepCt = 0f;
				fShowOkSc += Time.deltaTime * 10f;
				GetComponent<RectTransform> ().localScale = new Vector3 (fShowOkSc, fShowOkSc, fShowOkSc);
				if (fShowOkSc > 1.1f) {
					GetComponent<RectTransform> ().localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					iShowOkStep = 10;
					fShowOkStepCt = 0f;
					iFlyStep = 1;
				}
			}
		}
		// Runs for one frame. Kinds 2 and 0, 1, 3, 4, 5 and 6 are credited here, while kind 7
		// coins are credited only on arrival.
		if (iFlyStep == 1) {
			//find target GetPoint
			if(iPickKind == 2){
				MainData.iWzpSd += iNum;
				Main.donotdes.SendMessage ("SaveDatabq_sd");
				scrt = TouchManager.renshu.GetComponent<RectTransform> ();
			}else if(iPickKind == 7){
				scrt = TouchManager.coin_num.GetComponent<RectTransform>();
			}else{
				// Kind to slot mapping: 5 goes to slot 1, 6 to 0, 3 to 2, 0 to 3 and 1 to 4; kind
				// 4 adds to tool 0 instead.
				if(iPickKind == 5){
					MainData.m_sbqKind[1].iCount += iNum;
				}
				if(iPickKind == 6){
					MainData.m_sbqKind[0].iCount += iNum;
				}
				if(iPickKind == 3){
					MainData.m_sbqKind[2].iCount += iNum;
				}
				if(iPickKind == 0){
					MainData.m_sbqKind[3].iCount += iNum;
				}
				if(iPickKind == 1){
					MainData.m_sbqKind[4].iCount += iNum;
				}
				if(iPickKind == 4){
					MainData.m_sToolDate[0].inum += iNum;
					jsonGlb.jsonTemp.sGlbData[0].numzhuanhuan = MainData.m_sToolDate[0].inum;
					Main.m_bUpdateToolNum = true;
				}
				// Joins the first six slot counts; for example, counts 3,0,5,1,2,7 give
				// "3,0,5,1,2,7".
				string strShow = "";
				for(int i=0;i<6;i++){
					if(strShow == ""){
						strShow = MainData.m_sbqKind[i].iCount.ToString();
					}else{
						strShow = strShow + "," + MainData.m_sbqKind[i].iCount.ToString();
					}
				}
				jsonGlb.jsonTemp.sGlbData [0].numWzp = MainData.iWzpSd;
				jsonGlb.jsonTemp.sGlbData [0].bqNumber = strShow;
				Main.donotdes.SendMessage ("SaveDatabq_sd");
				scrt = TouchManager.bingqiText.GetComponent<RectTransform> ();
			}
			iFlyStep = 2;
		}
		if (iFlyStep == 2) {
			RectTransform rrt = GetComponent<RectTransform> ();
			Vector2 dir = new Vector2 (scrt.position.x - rrt.position.x, scrt.position.y - rrt.position.y);
			float fDis = dir.magnitude;
			Vector2 vec = new Vector2 (rrt.position.x, rrt.position.y);
			// Moves 2500 units per second along a straight line. Arrival is judged on the distance
			// measured before this frame's move.
			rrt.position = vec + dir.normalized * 2500.0f * Time.deltaTime;
			if (fDis < 40) {
                if (iPickKind == 2) {
					MainData.iCubeManMaxShowTxt = MainData.iCubeManMax;
					TouchManager.num_sd_icon.SendMessage ("StartEffect");
					bagrongliang.bUpdateBag = true;
					int ifrom = int.Parse (TouchManager.renshu.GetComponent<Text> ().text);
					int ito = MainData.iWzpSd;
					// Counts the label from its current text to iWzpSd over one second, flooring
					// each value so only whole numbers show.
					Tween move1 = DOTween.To (delegate (float value) {
						double ResultNumber = Math.Floor (value); 
						TouchManager.renshu.GetComponent<Text> ().text = ResultNumber + "";
					}, ifrom, ito, 1f);
					mScoreSequence.Append(move1);
					ifrom = ito;
					MainData.iCubeManMax = MainData.iYzpSd + MainData.iWzpSd;
					m_AudioSource.clip = (AudioClip)Resources.Load("audio/main_pick_arv_1",typeof(AudioClip));
					m_AudioSource.Play();
				} else if (iPickKind == 7) {
					TouchManager.coin_top.SendMessage ("StartEffect");
					fValue = 20.0f;
					int ifrom = MainData.iCoinsNumShow;
					// The coin total advances by iNum here; for example, 120 shown plus 30 picked
					// gives a target of 150.
					int ito = MainData.iCoinsNumShow + iNum;
					Tween move1 = DOTween.To (delegate (float value) {
						double ResultNumber = Math.Floor (value);   
						TouchManager.coin_num.GetComponent<Text> ().text = ResultNumber + "";
					}, ifrom, ito, 1f);
					mScoreSequence.Append(move1);
					ifrom = ito;
					MainData.iCoinsNumShow = ito;
					MainData.iCoinsNum = MainData.iCoinsNumShow;
					TouchManager.coin_num.GetComponent<Text> ().text = MainData.iCoinsNum.ToString ();
					jsonGlb.jsonTemp.sGlbData [0].numCoins = MainData.iCoinsNum;
					Main.donotdes.SendMessage ("InitSaveJson");
					m_AudioSource.clip = (AudioClip)Resources.Load("audio/main_pick_arv_0",typeof(AudioClip));
					m_AudioSource.Play();
				} else {
					UIEffect.m_ibqCount += iNum;
					TouchManager.Canvas.SendMessage ("ShowHideText");
					m_AudioSource.clip = (AudioClip)Resources.Load("audio/main_pick_arv_0",typeof(AudioClip));
					m_AudioSource.Play();
					TouchManager.bingqi_button.SendMessage ("StartEffect");
				}
                
				// Hides the bubble off screen instead of destroying it, which keeps its
				// AudioSource and sequence alive while the arrival sound and one-second tween run.
				rrt.position = new Vector2 (10000f, rrt.position.y);
				iFlyStep = 3;
			}
		}
		if (iFlyStep == 3) {
			fctHide += Time.deltaTime;
			// Destroys the children and then the bubble. OnDestroy kills the sequence, and the
			// one-second tweens have already finished by then.
			if (fctHide > 2.0f) {
				fctHide = 0f;
				for (int i = transform.childCount - 1; i >= 0; i--) {
					DestroyImmediate (transform.GetChild (i).gameObject);
				}
				DestroyImmediate (transform.gameObject);
			}
		}
		if (iFlyStep == 0) {
			frtSpeed += Time.deltaTime * 40.0f;
			rectTransform_flam.localRotation = Quaternion.Euler (0, 0, frtSpeed);
			// The icon bobs at 30 units per second; from the start at 177 it first sinks to 170,
			// then takes 0.5 s to rise to 185.
			if (bUp == true) {
				frtUp += Time.deltaTime * 30.0f;
				if (frtUp < 185.0f) {
					rectTransform_Icon_prod.anchoredPosition = new Vector2 (0f, frtUp);
				} else {
					rectTransform_Icon_prod.anchoredPosition = new Vector2 (0f, 185f);
					frtUp = 185f;
					bUp = false;
				}
			} else {
				frtUp -= Time.deltaTime * 30.0f;
				if (frtUp > 170.0f) {
					rectTransform_Icon_prod.anchoredPosition = new Vector2 (0f, frtUp);
				} else {
					rectTransform_Icon_prod.anchoredPosition = new Vector2 (0f, 170f);
					frtUp = 170f;
					bUp = true;
				}
			}
		}

	}
}
