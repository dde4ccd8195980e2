/*
 * Animates a collected item through a scale bounce, a flight to a matching HUD counter, and
 * self-destruction. iShowOkStep runs the bounce: phase 0 grows past 1.2, phase 1 shrinks below
 * 0.8, and phase 2 grows past 1.1 and snaps to 1. It then hands over to iFlyStep, which credits
 * iNum to MainData according to iPickKind and flies to that counter. On arrival it updates the
 * counter with a DOTween count-up and a sound, and the object is destroyed two seconds later. The
 * Sequence built in Awake receives every count-up tween.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
public class finish_effect : MonoBehaviour {
	private float frtSpeed;
	private float frtUp  = 177f ;
	bool bUp;
	bool bPick;
	RectTransform rectTransform_flam;
	RectTransform rectTransform_Icon_prod;
	RectTransform scrt;


	private AudioSource m_AudioSource;
	 /// <summary>
	 /// Selects what is credited and where the item flies: 2 adds to iWzpSd and iCubeManMax, 7
	 /// targets the coin counter, and 0, 1, 3, 5 and 6 add to m_sbqKind slots 3, 4, 2, 1 and 0.
	 /// </summary>
	 private int iPickKind;
	private int iFlyStep;
	public float fValue;
	  private float fctHide;
	
	private Sequence mScoreSequence;


	/// <summary>
	/// Bounce phase; 10 matches no phase, so the bounce runs only once this is set to 0, and it
	/// ends back at 10.
	/// </summary>
	int iShowOkStep = 10;
	 private int iNum;
	/// <summary>
	/// Accumulates time so each bounce step applies at most once per 0.01 to 0.012 seconds.
	/// </summary>
	float fShowOkStepCt;
	float fShowOkSc;
	// Use this for initialization
	void Start () {
		rectTransform_flam = transform.Find("rotaFla").GetComponent<RectTransform>();
		rectTransform_flam.anchoredPosition = new Vector2(0f,170f);

		m_AudioSource = GetComponent<AudioSource>();
	}


     void Awake(){
        // AutoKill off keeps the sequence from being destroyed when it completes, so later Append
        // calls still have a live sequence.
        mScoreSequence = DOTween.Sequence();
        mScoreSequence.SetAutoKill(false);
    }
	
	public void pickProduct(){
		
	}

	void Update () {

		if(!rectTransform_flam){
			transform.Find("rotaFla").GetComponent<RectTransform>();
		}

		if(iShowOkStep==0){

			fShowOkStepCt += Time.deltaTime;
			if(fShowOkStepCt > 0.012f){
				fShowOkStepCt = 0;

				// Growth uses the frame's deltaTime, not the counter: at 60 fps each step adds
				// about 0.083, so starting from 0 the scale passes 1.2 after about 15 steps.
				fShowOkSc += Time.deltaTime*5;

				GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc,fShowOkSc,fShowOkSc);

				if(fShowOkSc>1.2f){
					GetComponent<RectTransform>().localScale = new Vector3(1.2f,1.2f,1.2f);

					iShowOkStep=1;
					fShowOkStepCt = 0;					
				}
			}
		}

		if(iShowOkStep==1){

			fShowOkStepCt += Time.deltaTime;
			if(fShowOkStepCt > 0.01f){
				fShowOkStepCt = 0;

				fShowOkSc -= Time.deltaTime*5;

				GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc,fShowOkSc,fShowOkSc);

				if(fShowOkSc<0.8f){
					GetComponent<RectTransform>().localScale = new Vector3(0.8f,0.8f,0.8f);

					iShowOkStep=2;
					fShowOkStepCt = 0;					
				}
			}
		}	

			if(iShowOkStep==2){

			fShowOkStepCt += Time.deltaTime;
			if(fShowOkStepCt > 0.01f){
				fShowOkStepCt = 0;

				fShowOkSc += Time.deltaTime*5;

				GetComponent<RectTransform>().localScale = new Vector3(fShowOkSc,fShowOkSc,fShowOkSc);

				if(fShowOkSc>1.1f){
					// The overshoot past 1.1 snaps back to unit scale, and the flight starts with
					// iFlyStep 1.
					GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);

					iShowOkStep=10;
					fShowOkStepCt = 0;		
						iFlyStep =1;			
				}
			}
		}	

	

		// Runs for one frame only: credits the selected data and stores the HUD target in scrt for
		// the flight.
		if(iFlyStep==1){

		     if(iPickKind==2){
				MainData.iWzpSd += iNum;
				TouchManager.num_p_wz.GetComponent<Text>().text = MainData.iWzpSd.ToString();
				TouchManager.num_p_by_wz.GetComponent<Text>().text =TouchManager.num_p_wz.GetComponent<Text>().text;
				MainData.iCubeManMax+=iNum;
				scrt = TouchManager.renshu.GetComponent<RectTransform>();
            }else if(iPickKind==7){
                scrt = TouchManager.coin_num.GetComponent<RectTransform>();
            }else{
               if(iPickKind==5){
				 MainData.m_sbqKind[1].iCount +=iNum;
                }

                if(iPickKind==6){
				  MainData.m_sbqKind[0].iCount+=iNum;
                }

                if(iPickKind==3){
				   MainData.m_sbqKind[2].iCount+=iNum;
                }

                if(iPickKind==0){
				  MainData.m_sbqKind[3].iCount+=iNum;
                }

                if(iPickKind==1){
				 MainData.m_sbqKind[4].iCount+=iNum;
                }

                // Every kind other than 2 and 7 flies to bingqiText, including kinds that receive
                // no credit above.
                scrt = TouchManager.bingqiText.GetComponent<RectTransform>();
            }

			iFlyStep = 2;
			


		}

		if(iFlyStep==2){

			RectTransform rtThis = GetComponent<RectTransform>();

		    // Direction is recomputed each frame, so the item follows the target if it moves;
		    // speed is 1200 units per second.
		    Vector2 b_dir = (scrt.position - rtThis.position);

				Vector2 vTo = new Vector2(rtThis.position.x,rtThis.position.y);

				float fDis = b_dir.magnitude;

				rtThis.position = vTo + b_dir.normalized * 1200 * Time.deltaTime;

				if(fDis<20){


					if(iPickKind==2){

						MainData.iCubeManMaxShowTxt = MainData.iCubeManMax;

						TouchManager.num_sd_icon.SendMessage("StartEffect");
                        bagrongliang.bUpdateBag = true;
						// The count-up runs over one second, from the number currently shown on
						// renshu to the new iCubeManMax, flooring each value.
						int ifrom = int.Parse(TouchManager.renshu.GetComponent<Text>().text);
                        int ito = MainData.iCubeManMax;

                        mScoreSequence.Append(DOTween.To(delegate(float value) {
                            double f2 = Math.Floor(value);
                            TouchManager.renshu.GetComponent<Text>().text = "" + f2;
                        }, ifrom, ito, 1));


						ifrom = ito;
						m_AudioSource.clip = (AudioClip)Resources.Load("audio/main_pick_arv_1", typeof (AudioClip));
						m_AudioSource.Play();
					}else if(iPickKind==7){
                        TouchManager.coin_top.SendMessage("StartEffect");
                        fValue = 20;
            
						// iCoinsNumShow advances right away, so a second coin arriving before this
						// tween ends counts up from the new total.
						int ifrom = MainData.iCoinsNumShow;
                        int ito = MainData.iCoinsNumShow+iNum;

						MainData.iCoinsNumShow = ito;
                        mScoreSequence.Append(DOTween.To(delegate(float value) {
                            double f2 = Math.Floor(value);
                            TouchManager.coin_num.GetComponent<Text>().text = "" + f2;
                        }, ifrom, ito, 1));

						ifrom = ito;
                        TouchManager.coin_num.GetComponent<Text>().text = MainData.iCoinsNum.ToString();

                        // The coin total is written into the save data, and then InitSaveJson is
                        // sent to Main.donotdes.
                        jsonGlb.jsonTemp.sGlbData[0].numCoins = MainData.iCoinsNum;
                        Main.donotdes.SendMessage("InitSaveJson");

                        m_AudioSource.clip = (AudioClip)Resources.Load("audio/main_pick_arv_0", typeof (AudioClip));
                        m_AudioSource.Play();
					}else{
                        
                        UIEffect.m_ibqCount += iNum;
                        TouchManager.Canvas.SendMessage("ShowHideText");


						m_AudioSource.clip = (AudioClip)Resources.Load("audio/main_pick_arv_0", typeof (AudioClip));
						m_AudioSource.Play();

                        TouchManager.bingqi_button.SendMessage("StartEffect");
                    }

					// Parks the item far off-screen rather than destroying it, so the clip on this
					// object's AudioSource can keep playing.
					rtThis.position = new Vector2(10000f,rtThis.position.y);

					iFlyStep = 3;


				}


		}

		if(iFlyStep == 3){
            fctHide += Time.deltaTime;
            if(fctHide>2){
                fctHide = 0;
                // Children go last to first because DestroyImmediate removes each one at once,
                // which would shift the indices of a forward loop.
                for(int i=transform.childCount-1;i>=0;i--){
                    DestroyImmediate(transform.GetChild(i).gameObject);
                }
                DestroyImmediate(transform.gameObject);
            }
		}
	}
}
