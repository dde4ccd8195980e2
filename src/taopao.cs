/*
 * Handles a two-step panel. taopaoclick hides MeetHeroSel, shows taopao_Back and fills it with two
 * random values and their sum. taopaoOk hides that panel and hero_back_black and spawns a FlyText
 * copy of sp_main_icon carrying the negated sum. taopaoclick must run first so that zg_num holds a
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

public class taopao : MonoBehaviour {
	float taopao_zg_num;

	// Use this for initialization
	void Start () {
	
	}
	public void taopaoOk(){
		GameObject.Find ("taopao_Back").GetComponent<Transform>().localPosition =new Vector3 (-2000f,42f,0);
		GameObject.Find ("hero_back_black").GetComponent<RectTransform> ().localPosition = new Vector3 (-2000f,42f,0);

		GameObject go_Soldier = GameObject.Instantiate (GameObject.Find ("sp_main_icon"));
		go_Soldier.transform.SetParent (GameObject.Find ("Canvas").transform);
		FlyText flytext = go_Soldier.GetComponent<FlyText> ();
		flytext.vFrom = GameObject.Find ("MainActor").transform.position;
		// int.Parse reads the displayed total back and throws a FormatException if that text is
		// not a whole number.
		flytext.fValue = - int.Parse(GameObject.Find ("taopao_Back").transform.Find ("zg_num").GetComponent<Text>().text);
		flytext.istep = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void taopaoclick(){
		GameObject.Find ("MeetHeroSel").GetComponent<RectTransform> ().localPosition = new Vector3 (-2000f,42f,0);
		GameObject go_taopao = GameObject.Find ("taopao_Back");
		go_taopao.GetComponent<RectTransform>().localPosition = new Vector3 (20f,-99f,0);
		float zw = UnityEngine.Random.Range (MainData.taopao_zw.iFrom , MainData.taopao_zw.iTo);
		float fl = UnityEngine.Random.Range (MainData.taopao_fl.iFrom , MainData.taopao_fl.iTo);
		// Stored here, but taopaoOk reads the total from the zg_num text instead.
		taopao_zg_num = zw + fl;
		go_taopao.transform.Find ("zw_num").GetComponent<Text> ().text = zw.ToString ();
		go_taopao.transform.Find ("bfl_num").GetComponent<Text> ().text = fl.ToString ();
		go_taopao.transform.Find ("zg_num").GetComponent<Text> ().text = taopao_zg_num.ToString ();
	}
}
