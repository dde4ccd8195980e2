/*
 * Builds a twelve-slot prize wheel, spins it once and records the result. Start gives twelve
 * reward entries random daily amounts and shuffles them onto the child slots c_0 to c_11. It also
 * builds a reordered list that maps a spin result to a slot. startSpin picks the result, writes it
 * into the json.jsonTemp record chosen by MainData.ijsonID, sends SaveJson and starts the
 * SpinTheWheel coroutine, while Update animates the spin button sprite. The coroutine reveals the
 * result panels when it ends; nextStep is a separate handler that shows the city-name panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SpinWheel : MonoBehaviour
{
    /// <summary>
    /// Only its Count sets the slice angle and the result range, so it must hold no more than the
    /// twelve entries of itemString_sub_last; SpinTheWheel logs the chosen element.
    /// </summary>
    public List<int> prize; //List of Prizes available
    /// <summary>
    /// SpinTheWheel always evaluates the curve at index 2, so this list needs at least three
    /// entries.
    /// </summary>
    public List<AnimationCurve> animationCurves; //List of animation Curves available

    private bool spinning; //Is the wheel currently spinning?
    private float anglePerItem;
    private int randomTime;
    private int itemNumber;
    private GameObject wheeloffortune;
	private GameObject icon_start;
	private GameObject product;
	private GameObject mask_black;
	/// <summary>
	/// Timer and step for the button sprite sequence in Update: -1 idle, 0 and 2 waiting, 3
	/// finished.
	/// </summary>
	private float fbtStepCt = 0f;
	private int ibtStep = -1;
	private bool bBack = false;
	/// <summary>
	/// Set true when a spin starts and never cleared, since it is private and no method here resets
	/// it, so each instance spins at most once.
	/// </summary>
	private bool bRoll;
	private GameObject next_step;

	public class itemString
	{
		public int iKind;
		public string itemStringItem;	
		public int iIconIndex;
		public int iNum;
	}
	/// <summary>
	/// Room for 20 entries, but Start creates and uses only the first 12.
	/// </summary>
	public itemString[] itemString_sub = new itemString[20];
	/// <summary>
	/// Pool for the shuffle in Start; it is empty once the shuffle finishes.
	/// </summary>
	public List<itemString> itemString_list = new List<itemString>();
	/// <summary>
	/// The entry at index i is the one shown on child c_i.
	/// </summary>
	public List<itemString> itemString_listTemp = new List<itemString>();
	/// <summary>
	/// Indexed by spin result: index 0 is slot c_0 and index k is slot c_(12-k).
	/// </summary>
	public List<itemString> itemString_sub_last = new List<itemString>();

	/// <summary>
	/// Static, so all instances share these; each Start overwrites them.
	/// </summary>
	public static AudioSource m_AudioSource;
	public static AudioSource m_AudioSource_0;
	GameObject InputField_cityName;

    //Initialization
    void Start()
    {
		m_AudioSource = GetComponent<AudioSource>();
		// Needs a child named Colliders with an AudioSource, which plays every clip the wheel
		// uses.
		m_AudioSource_0 = transform.Find ("Colliders").GetComponent<AudioSource> ();

		for (int ix = 0; ix < 12; ix++) {
			itemString_sub[ix] = new itemString ();
		}
		int iDayNum = 0;
		int iDayNum_from = 3;
		int iDayNum_to = 6;

		// Random.Range with int bounds excludes the upper bound, so each amount is 3, 4 or 5.
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub [0].itemStringItem = "战马" + iDayNum.ToString() + "匹/天";
		itemString_sub [0].iIconIndex = 0;
		itemString_sub [0].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub[1].itemStringItem = "盾牌 " + iDayNum.ToString() + " 面/天";
		itemString_sub [1].iIconIndex = 1;
		itemString_sub [1].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub[2].itemStringItem = "士兵 " + iDayNum.ToString() + " 名/天";
		itemString_sub [2].iIconIndex = 2;
		itemString_sub [2].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub[3].itemStringItem = "弓箭 " + iDayNum.ToString() + " 把/天";
		itemString_sub [3].iIconIndex = 3;
		itemString_sub [3].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub[4].itemStringItem = "格子转化 " + iDayNum.ToString() + " 个/天";
		itemString_sub [4].iIconIndex = 4;
		itemString_sub [4].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub[5].itemStringItem = "长矛 " + iDayNum.ToString() + " 支/天";
		itemString_sub [5].iIconIndex = 5;
		itemString_sub [5].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub[6].itemStringItem = "大刀 " + iDayNum.ToString() + " 把/天";
		itemString_sub [6].iIconIndex = 6;
		itemString_sub [6].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		// The gold label shows ten times the amount while iNum keeps the unscaled value, e.g. 4
		// shows 40 but stores 4.
		itemString_sub [7].itemStringItem = "金币 " + (iDayNum * 10).ToString () + " 枚/天";
		itemString_sub [7].iIconIndex = 7;
		itemString_sub [7].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		// Entries 8 to 11 reuse earlier icon indexes, so the same reward type can appear on two
		// slots with different amounts.
		itemString_sub[8].itemStringItem = "士兵 " + iDayNum.ToString() + " 名/天";
		itemString_sub [8].iIconIndex = 2;
		itemString_sub [8].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub[9].itemStringItem = "格子转化 " + iDayNum.ToString() + " 个/天";
		itemString_sub [9].iIconIndex = 4;
		itemString_sub [9].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub[10].itemStringItem = "战马 " + iDayNum.ToString() + " 匹/天";
		itemString_sub [10].iIconIndex = 0;
		itemString_sub [10].iNum = iDayNum;
		iDayNum = UnityEngine.Random.Range (iDayNum_from, iDayNum_to);
		itemString_sub [11].itemStringItem = "金币 " + (iDayNum * 10).ToString () + " 枚/天";
		itemString_sub [11].iIconIndex = 7;
		itemString_sub [11].iNum = iDayNum;

		itemString_list.Add(itemString_sub[0]);
		itemString_list.Add(itemString_sub[1]);
		itemString_list.Add(itemString_sub[2]);
		itemString_list.Add(itemString_sub[3]);
		itemString_list.Add(itemString_sub[4]);
		itemString_list.Add(itemString_sub[5]);
		itemString_list.Add(itemString_sub[6]);
		itemString_list.Add(itemString_sub[7]);
		itemString_list.Add(itemString_sub[8]);
		itemString_list.Add(itemString_sub[9]);
		itemString_list.Add(itemString_sub[10]);
		itemString_list.Add(itemString_sub[11]);

		// Draws without replacement: each pass picks a random remaining entry, shows it on child
		// c_ix, records it in itemString_listTemp and removes it from the pool, so every entry
		// lands on exactly one slot. Needs children c_0 to c_11, each with a TextMesh and a child
		// icon with a SpriteRenderer.
		for (int ix = 0; ix < 12; ix++) {
			int itemnumber = UnityEngine.Random.Range (0, itemString_list.Count);
			transform.Find ("c_" + ix.ToString ()).GetComponent<TextMesh>().text = itemString_list[itemnumber].itemStringItem;	
			// A missing asset makes the as-cast yield null, which leaves the icon blank.
			Sprite l_Sprite = Resources.Load ("image/luckywheel/" + itemString_list [itemnumber].iIconIndex.ToString(), typeof(Sprite)) as Sprite;
			transform.Find ("c_" + ix.ToString()).Find("icon").GetComponent<SpriteRenderer>().sprite = l_Sprite;
			itemString_listTemp.Add(itemString_list[itemnumber]);
			itemString_list.RemoveAt(itemnumber);
		}
		// Keeps index 0 and reverses the rest, so sub_last[k] is the entry on slot c_(12-k); for
		// example, result 3 reads itemString_listTemp[9]. startSpin uses this list to name the
		// prize for a given rotation.
		itemString_sub_last.Add(itemString_listTemp[0]);
		itemString_sub_last.Add(itemString_listTemp[11]);
		itemString_sub_last.Add(itemString_listTemp[10]);
		itemString_sub_last.Add(itemString_listTemp[9]);
		itemString_sub_last.Add(itemString_listTemp[8]);
		itemString_sub_last.Add(itemString_listTemp[7]);
		itemString_sub_last.Add(itemString_listTemp[6]);
		itemString_sub_last.Add(itemString_listTemp[5]);
		itemString_sub_last.Add(itemString_listTemp[4]);
		itemString_sub_last.Add(itemString_listTemp[3]);
		itemString_sub_last.Add(itemString_listTemp[2]);
		itemString_sub_last.Add(itemString_listTemp[1]);

		for (int ix = 0; ix < 12; ix++) {
			print ("aa" + ix + "  " + itemString_sub_last[ix].itemStringItem);
		}

        spinning = false;
		bRoll = false;

        // Integer division: 12 prizes give 30 degrees per slice, and a count that does not divide
        // 360 is truncated, e.g. 7 gives 51.
        anglePerItem = 360 / prize.Count; //Each prize takes up 360 / total number of prizes
		print ("aa");
		icon_start = GameObject.Find ("icon_start");
		product = GameObject.Find ("product");
		mask_black = GameObject.Find ("mask_black");
		next_step = GameObject.Find ("next_step");
		// mask_black starts at x 20000, and nextStep moves it into place.
		mask_black.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2 (20000.0f, -592);

		InputField_cityName = GameObject.Find ("InputField_cityName");
    }

	/// <summary>
	/// Copies the CityName of the current json record into the input field, moves product to x
	/// 20000, places mask_black at (-93, -32), starts the NameForCity effect and plays a clip. It
	/// uses objects found in Start, so Start must run first.
	/// </summary>
	public void nextStep(){
		int ijsonID = MainData.ijsonID;
		InputField_cityName.GetComponent<InputField> ().text = json.jsonTemp.sMapItem [ijsonID].CityName;
		product.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2 (20000.0f, -170);
		mask_black.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2 ( -93, -32);
		mask_black.transform.Find ("NameForCity").SendMessage ("StartEffect");
		m_AudioSource_0.clip = (AudioClip)Resources.Load ("audio/kill_3", typeof(AudioClip));
		m_AudioSource_0.Play ();
	}

    //Called to spin the wheel
    public void startSpin()
    {
		// Ignored while a spin runs or after one has happened.
		if ((spinning == false) && (bRoll == false)) {
			//If the wheel isn't already spinning
			randomTime = 2; //Total spin time
			// Result in 0 to prize.Count-1; it picks both the target angle and the
			// itemString_sub_last entry.
			itemNumber = UnityEngine.Random.Range (0, prize.Count); //Randomly selects the prize number

			int ijsonID = MainData.ijsonID;
			string[] tempNum = json.jsonTemp.sMapItem [ijsonID].sdNumber.Split (',');

			string[] tempOrder = json.jsonTemp.sMapItem [ijsonID].sdOrderList.Split (',');
			string sTime = System.DateTime.Now.ToString ();
			string icon_index = itemString_sub_last [itemNumber].iIconIndex.ToString ();
			string num = itemString_sub_last [itemNumber].iNum.ToString ();
			// The result is stored before the animation starts, as the time, icon index and
			// unscaled amount joined by commas.
			json.jsonTemp.sMapItem [ijsonID].Produce = sTime + "," + icon_index + "," + num;
			Main.donotdes.SendMessage ("SaveJson");

			GameObject.Find ("wheelShowRz").transform.Find("do_well").transform.Find ("Text").GetComponent<Text> ().text = "恭喜获得 " + itemString_sub_last [itemNumber].itemStringItem + " !";
			// Worked example: result 4 with 30-degree slices gives 4 * 30 + 360 * 2 = 840 degrees,
			// two full turns plus 120.
			float randomAngle = itemNumber * anglePerItem + (360 * randomTime); //Calculate random angle to give force to at the end of the animation curve
			Sprite l_Sprite = Resources.Load ("image/luckywheel/" + icon_index, typeof(Sprite)) as Sprite;
			GameObject.Find ("wheelShowRz").transform.Find ("do_well").GetComponent<Image> ().sprite = l_Sprite;
		
			// The spin lasts 5 * 2 = 10 seconds.
			StartCoroutine (SpinTheWheel (5 * randomTime, randomAngle)); //Start animation coroutine

			GameObject.Find ("bt_spin").SendMessage ("StartEffect");
			// Starts the button sprite sequence run by Update.
			ibtStep = 0;
			fbtStepCt = 0f;

			m_AudioSource_0.clip = (AudioClip)Resources.Load ("audio/b_wheel_0", typeof(AudioClip)); 
			m_AudioSource_0.Play ();
			bRoll = true;
		}
    }
	/// <summary>
	/// After a press, shows the pressed button sprite once more than 0.1 s has built up and moves
	/// to step 2. After another 0.1 s it shows the stopped sprite and rests at step 3. Both sprites
	/// are reloaded from Resources by name each time.
	/// </summary>
	void Update(){
		if (bBack) {
			return;
		}
		if (ibtStep == 0) {
			fbtStepCt += Time.deltaTime;
			if (fbtStepCt > 0.1f) {
				fbtStepCt = 0f;
				Sprite l_Sprite = Resources.Load ("image/luckywheel/bt_0_down", typeof(Sprite)) as Sprite;
				GameObject.Find ("bt_spin").GetComponent<Image>().sprite = l_Sprite;
				ibtStep = 2;
			}
		}
		if (ibtStep == 2) {
			fbtStepCt += Time.deltaTime;
			if (fbtStepCt > 0.1f) {
				fbtStepCt = 0f;
				Sprite l_Sprite = Resources.Load ("image/luckywheel/bt_0_stop", typeof(Sprite)) as Sprite;
				GameObject.Find ("bt_spin").GetComponent<Image>().sprite = l_Sprite;
				ibtStep = 3;
			}
		}
	}

    /// <summary>
    /// Rotates the wheel about z from its current angle to maxAngle over time seconds along the
    /// chosen curve, then reveals the result UI.
    /// </summary>
    IEnumerator SpinTheWheel(float time, float maxAngle)
    {
        spinning = true; //Set that the wheel is spinning

        float timer = 0.0f;
        float startAngle = transform.eulerAngles.z;
        // Turns the absolute target into the distance still to travel, which the curve then
        // scales; from a start of 0 the two are equal.
        maxAngle = maxAngle - startAngle; //Calculate the maximum angle with respect to the starting angle


        int animationCurveNumber = Random.Range(0, animationCurves.Count); //Selects a random animation curve from the animation curve list
        Debug.Log("Animation Curve No. : " + animationCurveNumber);
        // Overrides the random choice, so curve index 2 is always used.
        animationCurveNumber = 2;
		while (timer < time) {
			// The curve value times the distance gives the rotation so far; a curve that ends at 1
			// reaches the target.
			float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time); //Calculation of the angle with respect to the current value in the animation curve
			transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle); //Rotate the wheel to that angle
			timer += Time.deltaTime; //Wait for a frame    
			yield return 0;
		}

        // The loop exits before evaluating at the full time, so this snaps the wheel exactly onto
        // the target angle.
        transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);

        spinning = false;  //Spin is Over
        bRoll = true;
        Debug.Log("Prize: " + prize[itemNumber]);



		// Shows the product panel and back button, sends show to wheelShowRz and moves the spin
		// button to x 20000.
		GameObject.Find ("product").transform.GetComponent<RectTransform>().anchoredPosition = new Vector2 (68, -170);
		GameObject.Find ("wheelShowRz").SendMessage ("show");
		GameObject.Find ("back_mainMap").transform.GetComponent<RectTransform>().anchoredPosition = new Vector2 (78, -210);
		GameObject.Find ("bt_spin").transform.GetComponent<RectTransform>().anchoredPosition = new Vector2 (20000.0f, -170);
    }
}
