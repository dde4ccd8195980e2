/*
 * Handles taps on map checkpoints and on the city menu. selCheckPoint reads a map id from the
 * object's name, finds the matching entry in json.jsonTemp.sMapItem and stores its index in
 * iSelMapID, ijsonID and MainData.ijsonID. selCheckPointSub then copies that entry's level data
 * into MainData and fills the red menu for State 2 or the blue menu for State 1; State 0 shows a
 * floating message and aborts. Tapping the same checkpoint again closes the open menu; otherwise
 * the menu is placed in the quadrant of the tap. show_Menu_bottom opens or closes the chosen menu
 * beside CityInfor and pauses or resumes the game. Hidden menus sit at x = 10000, and openness is
 * tested against that x.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class entercheckpoint : MonoBehaviour
{
    /// <summary>
    /// Last map id tapped; selCheckPoint compares against it to detect a repeated tap on the same
    /// checkpoint.
    /// </summary>
    public static int iSelMapID = -1;
    public static int ijsonID = -1;

    public static GameObject gbMenuback_red;
    public static GameObject gbMenuback_blue;
    /// <summary>
    /// Menu chosen by the last selection; show_Menu_bottom picks one itself while this is null.
    /// </summary>
    public static GameObject gbMenuback_show = null;
    public Canvas canvas;
    public RectTransform rectTransform;

    private GameObject gbtotal_num;
    private GameObject part_sd;
    private GameObject ctjq_back;
    private GameObject citan_infor_sd_blue;
    private GameObject citan_infor_sd_red;

    public static AudioSource m_AudioSource;

    public static GameObject city_name_bottom;
    public static GameObject CityInfor;

    void Start()
    {
        // These are static, so every instance's Start resets the selection shared by all
        // checkpoints.
        iSelMapID = -1;
        ijsonID = -1;
        rectTransform = transform as RectTransform;
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        gbMenuback_red = GameObject.Find("city_sel_menu_red");
        gbMenuback_blue = GameObject.Find("city_sel_menu_blue");
        gbtotal_num = GameObject.Find("city_sel_menu_red").transform.Find("infor_Part").transform.Find("total_num").gameObject;
        part_sd = GameObject.Find("city_sel_menu_red").transform.Find("infor_Part").transform.Find("part_sd").gameObject;

        m_AudioSource = gameObject.GetComponent<AudioSource>();
        // Hidden menus are parked at x 10000; the later checks compare Math.Round of x against
        // 10000 to decide whether a menu is open.
        gbMenuback_blue.transform.position = new Vector3(10000, 0, 0);
       gbMenuback_red.transform.position = new Vector3(10000, 0, 0);

        ctjq_back = GameObject.Find("citangroup");

        citan_infor_sd_red = gbMenuback_red.transform.Find("citan_infor_sd").gameObject;
        citan_infor_sd_blue = gbMenuback_blue.transform.Find("citan_infor_sd").gameObject;


        // CityInfor is static, so only a Start that finds it unset looks it up, hides it and hides
        // both re_fight buttons; later instances keep the stored reference.
        if (!CityInfor)
        {

            

            city_name_bottom = GameObject.Find("city_name_bottom");
            CityInfor = GameObject.Find("CityInfor");
            CityInfor.SetActive(false);

            gbMenuback_red.transform.Find("re_fight").gameObject.SetActive(false);
            gbMenuback_blue.transform.Find("re_fight").gameObject.SetActive(false);
        }
        gbMenuback_blue.transform.Find("save_plane").GetComponent<RectTransform>().localPosition = new Vector3(0, -169.3f, 0);
        gbMenuback_red.transform.Find("save_plane").GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        
        
        gbMenuback_red.transform.Find("Back_MainMap").gameObject.SetActive(false);
        gbMenuback_blue.transform.Find("Back_MainMap").gameObject.SetActive(false);
    }

    public void show_Menu_bottom()
    { 
        // Before toggling, moves the three list panels to x -2000 and clears the five list flags.
        GameObject.Find("soldierList").GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0);
        GameObject.Find("bqShopList").GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0);
        GameObject.Find("warpList").GetComponent<Transform>().position = new Vector3(-2000f, 42f, 0);
        UIChangeFk.bShowbqList = false;
        UIChangeFk.bShowsdList = false;
        UIChangeFk.bShowspList = false;
        UIChangeFk.bShowyxList = false;
        UIChangeFk.bShowgjList = false;
        // With no menu chosen yet, selCheckPointSub runs for the current MainData.ijsonID and sets
        // iCityOldState; 1 picks blue, anything else red, and re_fight is shown.
        if (!gbMenuback_show)
        {
            selCheckPointSub();
            if (MainData.iCityOldState == 1)
            {
                gbMenuback_show = gbMenuback_blue;
                gbMenuback_show.transform.Find("re_fight").gameObject.SetActive(true);
            }
            else
            {
                gbMenuback_show = gbMenuback_red;
                gbMenuback_show.transform.Find("re_fight").gameObject.SetActive(true);
            }
        }

        // A menu not parked at 10000 is open, so this branch closes it, resumes
        // Main.m_AudioSource1, clears bGamePause and moves the pause mask to x 2000.
        if (Math.Round(gbMenuback_show.transform.position.x) != 10000)
        {
            if (!m_AudioSource.isPlaying)
            {
                m_AudioSource.clip = (AudioClip)Resources.Load("audio/10861", typeof(AudioClip));
                m_AudioSource.Play();
            }
            Main.m_AudioSource1.UnPause();
            gbMenuback_show.transform.position = new Vector3(10000, 0, 0);
            MainData.bGamePause = false;
            UIChangeFk.MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, -11.226f, 0);
        }
        else
        {

            gbMenuback_show.SendMessage("StartEffect");


            gbMenuback_show.transform.Find("save_plane").transform.Find("bt_city_save").gameObject.SetActive(false);

            gbMenuback_show.transform.Find("Back_MainMap").gameObject.SetActive(true);
            Vector2 from = CityInfor.GetComponent<RectTransform>().localPosition;
            Vector2 size = gbMenuback_show.GetComponent<RectTransform>().sizeDelta;
            // Places the menu relative to CityInfor. For example, with CityInfor at (0,0) and a
            // menu of size (400,300), the result is (0-200+140, 0-150-170) = (-60, -320).
            gbMenuback_show.GetComponent<RectTransform>().anchoredPosition = new Vector2(from.x - size.x / 2 +140, from.y - size.y / 2 - 170);
            if (!m_AudioSource.isPlaying)
            {
                m_AudioSource.clip = (AudioClip)Resources.Load("audio/1-1", typeof(AudioClip));
                m_AudioSource.Play();
            }
            
            UIChangeFk.MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition = new Vector2(52, UIChangeFk.MaskPause.transform.Find("TextPause").GetComponent<RectTransform>().anchoredPosition.y);

            // The opening path pauses the game flag and the main audio, then moves the pause mask
            // on screen at x 37.
            MainData.bGamePause = true;
            Main.m_AudioSource1.Pause();
            UIChangeFk.MaskPause.GetComponent<RectTransform>().anchoredPosition = new Vector3(37f, -11.226f, 0);
        }
    }

    /// <summary>
    /// Returns -1 when the entry is locked (State 0) and 1 otherwise. MainData.ijsonID must index
    /// json.jsonTemp.sMapItem before this is called.
    /// </summary>
    public int selCheckPointSub()
    {
        int iJsonIndex = MainData.ijsonID;
        MainData.map_real_id = json.jsonTemp.sMapItem[iJsonIndex].map_real_id;

        // sdOrderList and sdNumber are comma-separated; sd_num supplies the per-kind count labels
        // below.
        string[] sdOrder = json.jsonTemp.sMapItem[iJsonIndex].sdOrderList.Split(',');
        MainData.iCityOldState = json.jsonTemp.sMapItem[iJsonIndex].State;
        string[] sd_num = json.jsonTemp.sMapItem[iJsonIndex].sdNumber.Split(',');
        if (json.jsonTemp.sMapItem[iJsonIndex].State == 0)
        {
            GameObject obj;

            // The floating message is parented to TouchManager.Canvas, and its show time and
            // counter are both set to 1.
            obj = Instantiate(manageWarp.fly_tip_text);
            obj.transform.SetParent(TouchManager.Canvas.transform);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);//缩放比例
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(27f, -200f);
            obj.GetComponent<Text>().text = "关卡尚未解锁!";
            TextMovedByDOTween t = obj.GetComponent<TextMovedByDOTween>();
            t.fShowTime = 1f;
            t.fcount = 1.0f; 

            if (!m_AudioSource.isPlaying)
            {
                m_AudioSource.clip = (AudioClip)Resources.Load("audio/error", typeof(AudioClip));
                m_AudioSource.Play();
            }
            // Only the blue menu is hidden on this path.
            gbMenuback_blue.transform.position = new Vector3(10000, 0, 0);
            return -1;
        }


        
        if (!m_AudioSource.isPlaying)
        {
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/1-1", typeof(AudioClip));
            m_AudioSource.Play();
        }
        // State 2 fills the red menu and State 1 the blue; any other nonzero state skips both and
        // only updates city_name_bottom.
        if (json.jsonTemp.sMapItem[iJsonIndex].State == 2)
        {
            gbMenuback_show = gbMenuback_red;
            gbMenuback_red.transform.Find("city_name").GetComponent<Text>().text = json.jsonTemp.sMapItem[iJsonIndex].CityName + " (被侵占)";
            gbtotal_num.GetComponent<Text>().text = "兵力:" + json.jsonTemp.sMapItem[iJsonIndex].enmCount.ToString();

            MainData.iLeveEnm = int.Parse(json.jsonTemp.sMapItem[iJsonIndex].lv);
            gbMenuback_red.transform.Find("lv_enm").transform.Find("value").GetComponent<Text>().text = json.jsonTemp.sMapItem[iJsonIndex].lv;
            MainData.iLevelMax_exc = json.jsonTemp.sMapItem[iJsonIndex].Level_Max_exc;
            MainData.Fight_TimeOut = json.jsonTemp.sMapItem[iJsonIndex].Fight_TimeOut;
            MainData.Boom_num = json.jsonTemp.sMapItem[iJsonIndex].Boom_num;
            MainData.Boom_speed = json.jsonTemp.sMapItem[iJsonIndex].Boom_speed;
            MainData.du_speed = json.jsonTemp.sMapItem[iJsonIndex].du_speed;


            // Enemy totals are summed from sdNumber. For example, "10,20,0,5,5" sets the counts
            // for kinds 0–4 and gives m_iMaxenmSd = 40, which is also kept in m_iMaxenmSdOld.
            MainData.m_iMaxenmSd = 0;
            string[] sdNumber = json.jsonTemp.sMapItem[iJsonIndex].sdNumber.Split(',');
            for (int i = 0; i < sdNumber.Length; i++)
            {
                MainData.m_sSoldierKindEnm[i].iCount = int.Parse(sdNumber[i]);
                MainData.m_iMaxenmSd += MainData.m_sSoldierKindEnm[i].iCount;
            }
            MainData.m_iMaxenmSdOld = MainData.m_iMaxenmSd;

            gbMenuback_red.transform.Find("infor_Part").transform.Find("total_num").GetComponent<Text>().text = MainData.m_iMaxenmSd.ToString();

            // When citan is "1", all five kind counts show in citan_infor_sd_red and ctjq_back
            // moves away. Otherwise part_sd names the kind at sdOrder[0] with the count sd_num[0],
            // and the detailed panel is hidden.
            if (json.jsonTemp.sMapItem[iJsonIndex].citan == "1")
            {
                ctjq_back.GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f, -7f);
                citan_infor_sd_red.GetComponent<RectTransform>().anchoredPosition = new Vector2(15, -286.5f);
                for (int i = 0; i < 5; i++)
                {
                    // This loop reads sd_num[0] to sd_num[4], so sdNumber needs at least five
                    // entries.
                    citan_infor_sd_red.transform.Find("infor_" + i.ToString()).GetComponent<Text>().text = MainData.m_sdKindValue[i].sKindName + ":" + sd_num[i];
                }
                part_sd.GetComponent<Text>().text = "";
            }
            else
            {
                part_sd.GetComponent<Text>().text = MainData.m_sdKindValue[int.Parse(sdOrder[0])].sKindName + ":" + sd_num[0];
                citan_infor_sd_red.GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f, -7f);
                ctjq_back.GetComponent<RectTransform>().anchoredPosition = new Vector2(444, -270);
            }
        }
        else if (json.jsonTemp.sMapItem[iJsonIndex].State == 1)
        {
            gbMenuback_show = gbMenuback_blue;
            gbMenuback_blue.transform.Find("city_name").GetComponent<Text>().text = json.jsonTemp.sMapItem[iJsonIndex].CityName;

            gbMenuback_blue.transform.Find("lv_enm").transform.Find("value").GetComponent<Text>().text = json.jsonTemp.sMapItem[iJsonIndex].lv;
            MainData.iLeveEnm = int.Parse(json.jsonTemp.sMapItem[iJsonIndex].lv);
            MainData.iLevelMax_exc = json.jsonTemp.sMapItem[iJsonIndex].Level_Max_exc;
            MainData.Fight_TimeOut = json.jsonTemp.sMapItem[iJsonIndex].Fight_TimeOut;
            MainData.Boom_num = json.jsonTemp.sMapItem[iJsonIndex].Boom_num;
            MainData.Boom_speed = json.jsonTemp.sMapItem[iJsonIndex].Boom_speed;
            MainData.du_speed = json.jsonTemp.sMapItem[iJsonIndex].du_speed;


            gbtotal_num.GetComponent<Text>().text = "兵力:" + json.jsonTemp.sMapItem[iJsonIndex].enmCount.ToString();
            part_sd.GetComponent<Text>().text = MainData.m_sdKindValue[int.Parse(sdOrder[0])].sKindName + ":" + sd_num[0];
            MainData.m_iMaxenmSd = 0;
            string[] sdNumber = json.jsonTemp.sMapItem[iJsonIndex].sdNumber.Split(',');
            for (int i = 0; i < sdNumber.Length; i++)
            {
                MainData.m_sSoldierKindEnm[i].iCount = int.Parse(sdNumber[i]);
                MainData.m_iMaxenmSd += MainData.m_sSoldierKindEnm[i].iCount;
            }
            MainData.m_iMaxenmSdOld = MainData.m_iMaxenmSd;
            gbMenuback_blue.transform.Find("infor_Part").transform.Find("total_num").GetComponent<Text>().text = MainData.m_iMaxenmSd.ToString();


            // The blue menu always shows all five kind counts, with no citan check.
            citan_infor_sd_blue.GetComponent<RectTransform>().anchoredPosition = new Vector2(-12, 52);

            for (int i = 0; i < 5; i++)
            {
                citan_infor_sd_blue.transform.Find("infor_" + i.ToString()).GetComponent<Text>().text = MainData.m_sdKindValue[i].sKindName + ":" + sd_num[i];
            }
            // Produce element 1 indexes MainData.itemString_sub, whose string is split on spaces.
            // For example, Produce "x,3,50" with item 3 "A B C" gives the label "A 50 C".
            string[] szProduce = json.jsonTemp.sMapItem[iJsonIndex].Produce.Split(',');
            string[] szItem = MainData.itemString_sub[int.Parse(szProduce[1])].itemStringItem.Split(' ');
            gbMenuback_blue.transform.Find("infor_Part").transform.Find("part_sd").GetComponent<Text>().text = szItem[0] + " " + szProduce[2] + " " + szItem[2];
        }
        // Every unlocked path ends by writing the city name to the bottom label and returning 1.
        city_name_bottom.GetComponent<Text>().text = json.jsonTemp.sMapItem[iJsonIndex].CityName;
        return 1;
    }


    public void selCheckPoint()
    {
        if (Main.iGuide == 12)
        {
            Main.guide.SendMessage("guide_12_bt");
        }

        // The map id is the fourth underscore-separated field of this object's name; for example
        // "a_b_c_7" gives 7.
        int iMapId = int.Parse(name.Split('_')[3]);


        // The first matching entry wins; if none matches, ijsonID keeps its previous value.
        for (int i = 0; i < json.jsonTemp.sMapItem.Count; i++)
        {
            if (json.jsonTemp.sMapItem[i].MapId == iMapId)
            {
                ijsonID = i;
                break;
            }
        }
        // The old id is saved before being overwritten so that a repeated tap can be detected
        // below.
        int iSelMapIDOld = iSelMapID;
        iSelMapID = iMapId;
        MainData.ijsonID = ijsonID;


        // A locked checkpoint returns here, before any menu is hidden or placed.
        if (selCheckPointSub() == -1)
        {
            return ;
        }

        // A different checkpoint hides both menus and reopens one below. For the same checkpoint,
        // whichever menu is open closes with a sound and returns; if neither is open, the code
        // falls through and reopens.
        if (iSelMapIDOld != iMapId)
        {
            gbMenuback_red.transform.position = new Vector3(10000, 0, 0);
            gbMenuback_blue.transform.position = new Vector3(10000, 0, 0);
        }
        else
        {
            if (Math.Round(gbMenuback_red.transform.position.x) != 10000)
            {
                if (!m_AudioSource.isPlaying)
                {
                    m_AudioSource.clip = (AudioClip)Resources.Load("audio/10861", typeof(AudioClip));
                    m_AudioSource.Play();
                }
                gbMenuback_red.transform.position = new Vector3(10000, 0, 0);
                return ;
            }

            if (Math.Round(gbMenuback_blue.transform.position.x) != 10000)
            {
                if (!m_AudioSource.isPlaying)
                {
                    m_AudioSource.clip = (AudioClip)Resources.Load("audio/10861", typeof(AudioClip));
                    m_AudioSource.Play();
                }
                gbMenuback_blue.transform.position = new Vector3(10000, 0, 0);

                return ;
            }
        }

        print("aaaaaaaaaaaaaaaaaaaaa" + transform.GetComponent<RectTransform>().anchoredPosition);
        Vector2 screenPos = Vector2.zero;
        // Converts the mouse position to canvas-local coordinates. If this fails, screenPos stays
        // zero and none of the strict quadrant tests match, so the menu keeps its last position.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out screenPos))
        {
            Debug.Log(screenPos);
        }

        // StartEffect is sent to this checkpoint here and to the menu after it is placed.
        SendMessage("StartEffect");
        Vector2 size = gbMenuback_show.GetComponent<RectTransform>().sizeDelta;
        

        // The menu is offset by half its size toward the screen centre, so its corner sits at the
        // tap. For example, a tap at (-300,200) with size (400,300) gives (-100, 50).
        if (screenPos.x < 0 && screenPos.y > 0)
        {
            Debug.Log("左上");
            gbMenuback_show.GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x + size.x / 2, screenPos.y - size.y / 2);
        }
        if (screenPos.x < 0 && screenPos.y < 0)
        {
            Debug.Log("坐下");
            gbMenuback_show.GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x + size.x / 2, screenPos.y + size.y / 2);
        }
        if (screenPos.x > 0 && screenPos.y < 0)
        {
            Debug.Log("右下");
            gbMenuback_show.GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x - size.x / 2, screenPos.y + size.y / 2);
        }
        if (screenPos.x > 0 && screenPos.y > 0)
        {
            Debug.Log("右上");
            gbMenuback_show.GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x - size.x / 2, screenPos.y - size.y / 2);
        }
        gbMenuback_show.SendMessage("StartEffect");
    }




    void Update()
    {

    }
}
