/*
 * Runs a two-bar battle race and its result panel. Once iStep is set to 0, Update refills both
 * bars and builds five random segments whose totals aim at 1000. At step 1 each side walks those
 * segments in its own fixed order and lowers its bar, until one side's total passes 999. That sets
 * step 2 and shows the result panel, with a sprite chosen by which side finished and random
 * numbers. iKnow reads the panel's numbers, spawns flying value and coin effects from MainActor,
 * and moves the panels off-screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class yingzhaning : MonoBehaviour {
	/// <summary>
	/// Per-segment tick counts and per-tick amounts; the shown code fills only the first five
	/// entries.
	/// </summary>
	private float[] cs = new float[1000];
	private float[] fszStepValue = new float[1000];
	/// <summary>
	/// One visiting order per side over the segment indices, so both sides draw from the same
	/// segments in different sequences.
	/// </summary>
	private int[] isz = new int[1000];
	private int[] isz1 = new int[1000];

	private int iaddSub;
	private float faddValue;
	private float faddValue1;
	private int iCount;
	private int iCount1;

	private int iNext;
	private int iNext1;

	 private float fcoutenm;
	 private float fcoutsel;

	private float fcoutenmMax;
	private float fcoutselMax;

	private float fcoutMaxDef = 1000;

	private float fcoutMove;


	 private float fSubenm;
	 private float fSubsel;

	private float[] fszsub = new float[5];
	private float[] fszsubTime = new float[5];

	public static int iStep = -1;

	GameObject gbsub;
	GameObject gbrz;
	// Use this for initialization
	void Start () {


		isz[0] = 2;
		isz[1] = 1;
		isz[2] = 3;
		isz[3] = 5;
		isz[4] = 0;
		isz[5] = 4;

		isz1[0] = 1;
		isz1[1] = 3;
		isz1[2] 	= 2;
		isz1[3] = 0;
		isz1[4] = 5;
		isz1[5] = 4;

		fcoutenmMax = 1000;
		fcoutselMax = 1100;

		gbsub = GameObject.Find("yingzhan_back");
		gbrz = GameObject.Find("fightresultback");

		// fSubsel is 1000/1100, about 0.91, so the faddValue side gains about 9 percent less per
		// tick than the other side, whose factor is 1.
		fSubenm = fcoutMaxDef/fcoutenmMax;
		fSubsel = fcoutMaxDef/fcoutselMax;

	}
	
	public void iKnow(){
		// int.Parse throws if Text_zw or Text_fl is not a plain integer.
		int iValue = int.Parse(gbrz.transform.Find("Text_zw").GetComponent<Text>().text)+int.Parse(gbrz.transform.Find("Text_fl").GetComponent<Text>().text);

		GameObject go = GameObject.Instantiate(GameObject.Find("sp_main_icon"));
		go.transform.SetParent(GameObject.Find("Canvas").transform);
		FlyText fly = go.GetComponent<FlyText>();
		fly.vFrom =  GameObject.Find("MainActor").transform.position;
		// The summed panel value is passed to the flying text negated.
		fly.fValue = -iValue;
		fly.istep = 0;


		GameObject go1 = GameObject.Instantiate(GameObject.Find("fly_coins_text"));
		go1.transform.SetParent(GameObject.Find("Canvas").transform);

		FlyCoins fly1 = go1.GetComponent<FlyCoins>();

		fly1.vFrom =  GameObject.Find("MainActor").transform.position;
		fly1.fValue = int.Parse(gbrz.transform.Find("Text_jb").GetComponent<Text>().text);

		fly1.istep = 0;


		// Hides the result panel and the black backing by moving them 2000 units left.
		gbrz.GetComponent<Transform>().localPosition = new Vector3(-2000,42f,0f);
		
		GameObject.Find("hero_back_black").GetComponent<RectTransform>().localPosition = new Vector3(-2000,42f,0f);


	}
	
	// Update is called once per frame
	void Update () {
		if(iStep==0){
			
			gbsub.transform.Find("pro_wofang").GetComponent<Image>().fillAmount = 1f;
			gbsub.transform.Find("pro_difang").GetComponent<Image>().fillAmount = 1f;
			
			
			
			gbrz.GetComponent<RectTransform>().localPosition = new Vector3(-2000f,-65,0f);

		fcoutenm = 0;
		fcoutsel = 0;

			iStep =1;
		
		
		faddValue = 0;
		faddValue1 = 0;

		iCount = 0;
		iCount1 = 0;

		iNext = 0;
		iNext1 = 0;

		 iaddSub = 0;

			int iMax = 1000;
			int iLastAdd =0;

			int ifAdd = 0;
			for(int j=0;j<4;++j){
				// Integer Random.Range excludes its upper bound, so each of the four segments
				// totals 80 to 399 over 20 to 59 ticks.
				int icsValue = UnityEngine.Random.Range(80,400);
				int icsCount = UnityEngine.Random.Range(20,60);

				cs[iaddSub] = icsCount;
				// Integer division truncates the per-tick amount: a total of 250 over 40 ticks
				// gives 6 per tick, adding 240 rather than 250.
				fszStepValue[iaddSub] = icsValue/icsCount;
				iaddSub++;
				ifAdd+=icsValue;
			}

			// The fifth segment takes the remainder up to 1000; the four totals can reach 1596, so
			// a negative remainder becomes 10.
			iLastAdd = iMax - ifAdd;

			if(iLastAdd<0){
				iLastAdd = 10;
			}

				int icsValue1 = UnityEngine.Random.Range(20,60);

				cs[iaddSub] = icsValue1;
				fszStepValue[iaddSub] = iLastAdd/icsValue1;

		}
	
	
		if(iStep==1){
			// At 60 fps fcoutMove gains about 0.83 per frame, so a tick fires roughly every second
			// frame.
			fcoutMove+=Time.deltaTime*50;
			if(fcoutMove>1){
				fcoutMove = 0;
				// When a segment's ticks are used up, this side adds nothing this tick and moves
				// to its next segment on the following tick.
				if(iCount<cs[isz[iNext]]){
					faddValue+=fszStepValue[isz[iNext]]*fSubsel;

					// Passing 999 on this side loads the zb sprite and fills the panel from
					// Main.iCubeManGrid ranges; the second side's branch uses other ranges and
					// sprite.
					if(faddValue>999){
						iStep = 2;


			Sprite sp = Resources.Load("image/hero/fight_hero_zb_back", typeof(Sprite)) as Sprite;
				gbrz.GetComponent<Image>().sprite = sp;

						gbrz.GetComponent<RectTransform>().localPosition = new Vector3(-25f,-65,0f);

						GameObject.Find("yingzhan_back").GetComponent<RectTransform>().localPosition = new Vector3(-2000,-100,0f);

						   gbrz.transform.Find("Text_zw").GetComponent<Text>().text = UnityEngine.Random.Range(Main.iCubeManGrid/10,Main.iCubeManGrid/5).ToString();
						   gbrz.transform.Find("Text_fl").GetComponent<Text>().text = UnityEngine.Random.Range(Main.iCubeManGrid/10,Main.iCubeManGrid/5).ToString();
						   gbrz.transform.Find("Text_jb").GetComponent<Text>().text = UnityEngine.Random.Range(20,50).ToString();
						   gbrz.transform.Find("Text_jyz").GetComponent<Text>().text = UnityEngine.Random.Range(10,30).ToString();
						   
					}

					// The fill falls as the total rises: a total of 500 leaves the bar half full.
					gbsub.transform.Find("pro_wofang").GetComponent<Image>().fillAmount = 1-faddValue/1000;
					iCount++;
				}else{
					iCount = 0;
					iNext++;
				}



				// The second side runs in the same tick, after the first, so if both pass 999
				// together the second side's panel values replace the first's.
				if(iCount1<cs[isz1[iNext1]]){
					faddValue1+=fszStepValue[isz1[iNext1]]*fSubenm;

					if(faddValue1>999){

						iStep = 2;


			Sprite sp = Resources.Load("image/hero/fight_hero_sl_back", typeof(Sprite)) as Sprite;
				gbrz.GetComponent<Image>().sprite = sp;

						gbrz.GetComponent<RectTransform>().localPosition = new Vector3(-25f,-65,0f);


						GameObject.Find("yingzhan_back").GetComponent<RectTransform>().localPosition = new Vector3(-2000,-100,0f);


						  gbrz.transform.Find("Text_zw").GetComponent<Text>().text = UnityEngine.Random.Range(Main.iCubeManGrid/20,Main.iCubeManGrid/15).ToString();
						  gbrz.transform.Find("Text_fl").GetComponent<Text>().text = UnityEngine.Random.Range(Main.iCubeManGrid/20,Main.iCubeManGrid/15).ToString();
						   gbrz.transform.Find("Text_jyz").GetComponent<Text>().text = UnityEngine.Random.Range(200,500).ToString();
						   gbrz.transform.Find("Text_jb").GetComponent<Text>().text = UnityEngine.Random.Range(100,300).ToString();
						   
					}

					gbsub.transform.Find("pro_difang").GetComponent<Image>().fillAmount = 1-faddValue1/1000;
					iCount1++;
				}else{
					iCount1 = 0;
					iNext1++;
				}

		}			
		}
	}
}
