/*
 * Levels the player up from points queued in the static iAddhp, then redraws the level text, fill
 * bar and "now/max" label whenever bUpdatePro is set. For level L the maximum is L × 10 + 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class hp_manage : MonoBehaviour  {
    GameObject gb_lv;
    GameObject gb_HP_center;
    GameObject Lv_num_dt;
	// Use this for initialization
    public static bool bUpdatePro = false;
    public static int iAddhp = 0;
    float fcount;
	void Start () {
        gb_lv = GameObject.Find("Lv_num");
        gb_HP_center = GameObject.Find("HP_center");
        Lv_num_dt = GameObject.Find("Lv_num_dt");
        // Forces one refresh on the first frame so the UI shows the stored values.
        bUpdatePro = true;
        iAddhp = 0;
    }
    
	// Update is called once per frame
	void Update () {
        if( bUpdatePro)
        {
            bUpdatePro = false;
            // At most one level is gained per frame, and leftover points at or above the new
            // maximum raise bUpdatePro again; for example, level 1 with 0 points plus 60 gives
            // level 2 with 40, then next frame level 3 with 10, shown as 10/40.
            MainData.iHpNow += iAddhp;
            iAddhp = 0;
            int imaxhp  = MainData.iLeve*10+10;
            if(MainData.iHpNow >= imaxhp)
            {
                MainData.iHpNow -= imaxhp;
                MainData.iLeve++;
                entercheckpoint.m_AudioSource.clip = (AudioClip)Resources.Load("audio/update", typeof(AudioClip));
                entercheckpoint.m_AudioSource.Play();
                GameObject tip = Object.Instantiate(manageWarp.fly_tip_text);
                tip.transform.SetParent(TouchManager.Canvas.transform);
                tip.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27, -200, 0);
                tip.gameObject.GetComponent<Text>().text = "恭喜!等级提升到" + MainData.iLeve.ToString() + "级"; 
                TextMovedByDOTween dottemp = tip.GetComponent<TextMovedByDOTween>();
                dottemp.fShowTime = 5;
                dottemp.fcount = 1;
                // Writes the new level and remainder into the first saved record and asks
                // Main.donotdes to save.
                jsonGlb.jsonTemp.sGlbData[0].lv = MainData.iLeve;
                jsonGlb.jsonTemp.sGlbData[0].lvnum = MainData.iHpNow;
                Main.donotdes.SendMessage("SaveDatabq_sd");
                
            }
            imaxhp = MainData.iLeve * 10 + 10;
            if(MainData.iHpNow >= imaxhp)
            {
                bUpdatePro = true;
            }
            gb_lv.GetComponent<Text>().text = MainData.iLeve.ToString();
            gb_HP_center.GetComponent<Image>().fillAmount = (float)MainData.iHpNow/(float)imaxhp;
            Lv_num_dt.GetComponent<Text>().text = MainData.iHpNow.ToString() + "/" + imaxhp.ToString();
        }
	}
}
