/*
 * Keeps the player's global save file, map_init.json, in step with the shared MainData state.
 * Update retries ReadJson every frame until the file reads non-empty. ReadJson parses the file
 * into the static jsonTemp and copies the first record's coins, level, soldier counts and bq
 * counts into MainData. When Main.UnEnbl_pro_center exists, it also refreshes the related UI and
 * runs the first unlock check. ResetJsonData and SaveDatabq_sd work in the other direction: they
 * build the record from MainData and write the file through InitSaveJson. About every ten seconds,
 * CheckUnLock_tsj compares the level with the unlock levels and raises the count of soldier kind 5
 * when a new threshold is reached.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using DG.Tweening;

public class jsonGlb : MonoBehaviour
{
    string m_sStatus;
    private JsonDataInit jsonDataInit = new JsonDataInit();

    [HeaderAttribute("OnGUI for frame rate---")]
    public Color textColor = Color.white;

    public int guiFontSize = 50;

    bool binit = false;
    /// <summary>
    /// Parsed save shared with other code. It holds no records until ReadJson succeeds, so the save
    /// methods, which write into sGlbData[0], need ReadJson to have run first.
    /// </summary>
    public static JsonDataInit jsonTemp = null;

    string label = string.Empty;
    private GUIStyle style = new GUIStyle();
    // Use this for initialization
    public static GameObject List_item_by_4;

    void Start()
    {
        // Found once by name; CheckUnLock_tsj looks up its children, so the object must exist in
        // the scene.
        List_item_by_4 = GameObject.Find("List_item_by_4");

        jsonTemp = new JsonDataInit();
        InitJsonData();
    }

    private string JsonPath()
    {
        return Application.persistentDataPath + "/map_init.json";
    }

    private void ResetJsonData()
    {

        // Joins the six stored sdNumber strings with commas; for example, 4, 0, 2, 0, 0, 1 becomes
        // "4,0,2,0,0,1". The same is done for bqNumber below.
        string strShow = "";
        for (int i = 0; i < 6; i++)
        {
            if (strShow == "")
                strShow = MainData.m_jsonInitTemp.sdNumber[i];
            else
                strShow = strShow + "," + MainData.m_jsonInitTemp.sdNumber[i];
        }
        jsonTemp.sGlbData[0].sdNumber = strShow;

        strShow = "";
        for (int i = 0; i < 6; i++)
        {
            if (strShow == "")
                strShow = MainData.m_jsonInitTemp.bqNumber[i];
            else
                strShow = strShow + "," + MainData.m_jsonInitTemp.bqNumber[i];
        }
        jsonTemp.sGlbData[0].bqNumber = strShow;
        // Scalar fields come from the snapshot in m_jsonInitTemp, while numzhuanhuan comes from
        // the live tool count.
        jsonTemp.sGlbData[0].lv=MainData.m_jsonInitTemp.lv;
        jsonTemp.sGlbData[0].numMan = MainData.m_jsonInitTemp.numMan;
        jsonTemp.sGlbData[0].numManOld = MainData.m_jsonInitTemp.numManOld;
        jsonTemp.sGlbData[0].numCoins = MainData.m_jsonInitTemp.numCoins;
        jsonTemp.sGlbData[0].lvnum = MainData.m_jsonInitTemp.lvnum;
        jsonTemp.sGlbData[0].numWzp=MainData.m_jsonInitTemp.numWzp;
        jsonTemp.sGlbData[0].numzhuanhuan = MainData.m_sToolDate[0].inum;
        InitSaveJson();
    }
    /// <summary>
    /// Writes the live counts, rather than the stored snapshot, into the save. These are the six
    /// soldier kinds and the six bq kinds as comma-separated lists, plus numWzp, numYzp and
    /// numzhuanhuan. CheckUnLock_tsj also requests it by message through Main.donotdes.
    /// </summary>
    public void SaveDatabq_sd()
    {
        string strShow = "";
        for (int i=0;i<6;i++)
        {
            if (strShow == "")
                strShow = MainData.m_sSoldierKind[i].iCount.ToString();
            else
                strShow = strShow + "," + MainData.m_sSoldierKind[i].iCount.ToString();
        }
        jsonTemp.sGlbData[0].numWzp = MainData.iWzpSd;
        jsonTemp.sGlbData[0].numYzp = MainData.iYzpSd;
        jsonTemp.sGlbData[0].sdNumber = strShow;
        jsonTemp.sGlbData[0].numzhuanhuan = MainData.m_sToolDate[0].inum;


        strShow = "";
        for (int i = 0; i < 6; i++)
        {
            if (strShow == "")
                strShow = MainData.m_sbqKind[i].iCount.ToString();
            else
                strShow = strShow + "," + MainData.m_sbqKind[i].iCount.ToString();
        }
        jsonTemp.sGlbData[0].bqNumber = strShow;
        InitSaveJson();
    }

    void Update()
    {

        // Retried every frame until map_init.json reads non-empty; the ten-second unlock check
        // below runs either way.
        if (!binit)
        {
            ReadJson();

        }
        fckTsj += Time.deltaTime;
        if(fckTsj>10.0f)
        {
            fckTsj = 0f;
            CheckUnLock_tsj(false);
        }
    }

    /// <summary>
    /// Overwrites map_init.json with the pretty-printed JsonUtility form of jsonTemp.
    /// </summary>
    private void InitSaveJson()
    {
        string json = JsonUtility.ToJson(jsonTemp, true);
        File.WriteAllText(JsonPath(), json);
    }

    /// <summary>
    /// Gives the instance field jsonDataInit an empty list; the static jsonTemp keeps a null list
    /// until ReadJson replaces it.
    /// </summary>
    private void InitJsonData()
    {
        jsonDataInit.sGlbData = new List<GlbData>();

    }

    public static string LoadFile(string filePath)
    {
        WWW w;
        string json;
        w = new WWW("file://" + Application.persistentDataPath + "/" + filePath);
        while (!w.isDone)
        {
        }
        json = w.text;
        w.Dispose();
        return json;
    }

    private void ReadJson()
    {
        string json = LoadFile("map_init.json");


        if (json == "")
        {
            return;
        }

        // Only the first record in sGlbData is used.
        binit = true;
        jsonTemp = JsonUtility.FromJson<JsonDataInit>(json);

        MainData.iCoinsNum = jsonTemp.sGlbData[0].numCoins;
        MainData.iCoinsNumShow = MainData.iCoinsNum;
        MainData.iLeve = jsonTemp.sGlbData[0].lv;
        MainData.iHpNow = jsonTemp.sGlbData[0].lvnum;
        MainData.numManOld= jsonTemp.sGlbData[0].numManOld;
        // m_iMaxSd sums the parsed soldier counts except for the kind tagged toushiji. That sum
        // also becomes iYzpSd below, so the stored numYzp is never read back.
        MainData.m_iMaxSd = 0;
        string[] szShow = jsonTemp.sGlbData[0].sdNumber.Split(',');
        // Position i sets kind i in the live, old and snapshot arrays, so the list must not hold
        // more entries than those arrays.
        for (int i = 0; i < szShow.Length; i++)
        {
            MainData.m_sSoldierKind[i].iCount = int.Parse(szShow[i]);
            if (MainData.m_sSoldierKind[i].sTagName != "toushiji")
                MainData.m_iMaxSd = MainData.m_iMaxSd + MainData.m_sSoldierKind[i].iCount;

            MainData.m_jsonInitTemp.sdNumber[i] = szShow[i];
            MainData.m_sSoldierKindOld[i].iCount = int.Parse(szShow[i]);
        }

        szShow = jsonTemp.sGlbData[0].bqNumber.Split(',');
        for (int i = 0; i < szShow.Length; i++)
        {
            MainData.m_sbqKind[i].iCount = int.Parse(szShow[i]);
            MainData.m_jsonInitTemp.bqNumber[i] = szShow[i];
        }
        MainData.iWzpSd = jsonTemp.sGlbData[0].numWzp;
        MainData.iYzpSd = MainData.m_iMaxSd;
        MainData.m_sToolDate[0].inum = jsonTemp.sGlbData[0].numzhuanhuan;
        Main.m_bUpdateToolNum = true;

        // Total men is iYzpSd plus iWzpSd. The bar fill shows the remaining share: 30 men against
        // a MAX_VALUE of 100 gives 0.7.
        MainData.iCubeManMax = MainData.iYzpSd + MainData.iWzpSd;
        // The UI updates, the snapshot copy into m_jsonInitTemp and the first unlock check run
        // only when this object exists.
        if (Main.UnEnbl_pro_center)
        {
            Main.UnEnbl_pro_center.GetComponent<Image>().fillAmount = 1.0f - ((float)MainData.iCubeManMax / (float)Main.MAX_VALUE);
            MainData.iCubeManMaxShowTxt = MainData.iCubeManMax;
            GameObject gbJuMan_num = GameObject.Find("num_p_by_yz");
            if (gbJuMan_num)
                gbJuMan_num.GetComponent<Text>().text = MainData.iYzpSd.ToString();
            
            if (TouchManager.yzp_num)
                TouchManager.yzp_num.GetComponent<Text>().text = MainData.iYzpSd.ToString();
            if (TouchManager.num_wzp_ask)
                TouchManager.num_wzp_ask.GetComponent<Text>().text = MainData.iYzpSd.ToString();
            if (TouchManager.num_enm_ask)
                TouchManager.num_enm_ask.GetComponent<Text>().text = MainData.m_iMaxenmSd.ToString();
            if(TouchManager.df_num)
                TouchManager.df_num.GetComponent<Text>().text = MainData.m_iMaxenmSd.ToString();
            m_sStatus = "11";
            GameObject ren_shu_txt = GameObject.Find("renshu");
            if (ren_shu_txt)
                ren_shu_txt.GetComponent<Text>().text = MainData.iCubeManMax.ToString();
            m_sStatus = "22";

            GameObject coin_num = GameObject.Find("coin_num");
            if (coin_num)
                coin_num.GetComponent<Text>().text = MainData.iCoinsNum.ToString();

            GameObject Lv_num = GameObject.Find("Lv_num");
            if (Lv_num)
                Lv_num.GetComponent<Text>().text = MainData.iLeve.ToString();

            MainData.m_jsonInitTemp.lv= jsonTemp.sGlbData[0].lv;
            MainData.m_jsonInitTemp.numMan = jsonTemp.sGlbData[0].numMan;
            MainData.m_jsonInitTemp.numManOld = jsonTemp.sGlbData[0].numManOld;
            MainData.m_jsonInitTemp.numCoins = jsonTemp.sGlbData[0].numCoins;
            MainData.m_jsonInitTemp.lvnum = jsonTemp.sGlbData[0].lvnum;
            MainData.m_jsonInitTemp.numWzp = jsonTemp.sGlbData[0].numWzp;
            // Raises the update flags read by bagrongliang and hp_manage.
            bagrongliang.bUpdateBag = true;
            hp_manage.bUpdatePro = true;
            CheckUnLock_tsj(true);
                
        }
    }
    /// <summary>
    /// With bInit set, it first shows List_item_by_4 in its unlocked state for the saved count of
    /// kind 5. Then, only if the level changed since the last check, it sets iNumTsj to i + 1 for
    /// the last of the six iUnLockLvMax entries the level reaches. With thresholds 1, 5 and 10 and
    /// level 7, that gives 2.
    /// </summary>
    private void CheckUnLock_tsj(bool bInit)
    {
        if (bInit && MainData.m_sSoldierKind[5].iCount > 0)
        {
            if (List_item_by_4.transform.Find("lock_left_by").gameObject)
                List_item_by_4.transform.Find("lock_left_by").GetComponent<RectTransform>().anchoredPosition = new Vector3(10000, -93, 0);
            List_item_by_4.transform.Find("bq_head_icon").GetComponent<Image>().color = new Color(1, 1, 1, 1);
            List_item_by_4.transform.Find("bq_num").GetComponent<Text>().color = new Color32(213, 255, 120, 255);
            List_item_by_4.transform.Find("bq_num").GetComponent<Text>().text = MainData.m_sSoldierKind[5].iCount.ToString();
            List_item_by_4.transform.Find("bq_name").GetComponent<Text>().color = new Color(0, 0, 0, 1);
            // While fewer than itsjMax are owned, the hint names the level needed for the next
            // one, read from iUnLockLvMax at the owned count.
            if (MainData.m_sSoldierKind[5].iCount < MainData.itsjMax)
            {
                List_item_by_4.transform.Find("lock_text_by").GetComponent<Text>().text = "<" + MainData.iUnLockLvMax[MainData.m_sSoldierKind[5].iCount].ToString() + "级后解锁第" + (MainData.m_sSoldierKind[5].iCount + 1).ToString() + "台>";
            }
        }
        if (MainData.iLeveOld != MainData.iLeve)
        {
            MainData.bTsjUnlock = true;

            int iNumTsj = -1;
            for (int i = 0; i < 6; i++)
            {
                if (MainData.iLeve >= MainData.iUnLockLvMax[i])
                {
                    iNumTsj = i + 1;
                    MainData.m_inumTsj = iNumTsj;
                }
            }

            // Returning here skips the iLeveOld update at the end, so the same comparison repeats
            // on every later check.
            if (iNumTsj > MainData.itsjMax)
                return;
            if (iNumTsj != -1)
            {
                // Counts only rise; a level that maps to no more than the number already owned
                // changes nothing.
                if (MainData.m_sSoldierKind[5].iCount < iNumTsj)
                {
                    MainData.m_sSoldierKind[5].iCount = iNumTsj;
                    MainData.m_sbqKind[5].iCount = iNumTsj;

                    string strShow = "";
                    // Rebuilds bqNumber by keeping every field but the last and appending the new
                    // kind-5 count; "4,3,0,0,0,1" with a new count of 2 becomes "4,3,0,0,0,2".
                    // This depends on kind 5 being the last of six fields.
                    string[] szShow = jsonTemp.sGlbData[0].bqNumber.Split(',');
                    for (int i = 0; i < szShow.Length - 1; i++)
                    {
                        if (strShow == "")
                            strShow = szShow[i];
                        else
                            strShow = strShow + "," + szShow[i];
                    }
                    strShow = strShow + "," + MainData.m_sbqKind[5].iCount.ToString();
                    jsonTemp.sGlbData[0].bqNumber = strShow;
                    // The file is saved here. Then SaveDatabq_sd is requested through
                    // Main.donotdes, which writes again from the live counts.
                    InitSaveJson();
                    Main.donotdes.SendMessage("SaveDatabq_sd");

                    // A floating tip is cloned onto the canvas at (27, -200) and set to show for
                    // three seconds.
                    GameObject newItem = Instantiate(manageWarp.fly_tip_text);
                    newItem.transform.SetParent(TouchManager.Canvas.transform);
                    newItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    newItem.GetComponent<RectTransform>().anchoredPosition = new Vector3(27, -200, 0);
                    newItem.GetComponent<Text>().text = "恭喜,解锁第 " + iNumTsj.ToString() + " 台投石机!";

                    TextMovedByDOTween movedText = newItem.GetComponent<TextMovedByDOTween>();
                    movedText.fShowTime = 3.0f;
                    movedText.fcount = 1.0f;
                    // The unlock sound starts only if that source is idle, while the firework clip
                    // always plays. The integer Random.Range(0, 1) excludes its upper bound, so it
                    // always yields 0 and loads firework_0.
                    if(!UIEffect.m_AudioSource.isPlaying)
                    {
                        UIEffect.m_AudioSource.clip=(AudioClip)Resources.Load("audio/unLock_tsj_0", typeof(AudioClip));
                        UIEffect.m_AudioSource.Play();
                    }
                    map_op.m_AudioSource.clip= (AudioClip)Resources.Load("audio/firework_" + UnityEngine.Random.Range(0, 1).ToString(), typeof(AudioClip));
                    map_op.m_AudioSource.Play();

                    List_item_by_4.transform.Find("lock_left_by").GetComponent<RectTransform>().anchoredPosition = new Vector3(10000, -93, 0);
                    List_item_by_4.transform.Find("bq_head_icon").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    List_item_by_4.transform.Find("bq_num").GetComponent<Text>().color = new Color32(213, 255, 120, 255);
                    List_item_by_4.transform.Find("bq_num").GetComponent<Text>().text = iNumTsj.ToString();
                    List_item_by_4.transform.Find("bq_name").GetComponent<Text>().color = new Color(0, 0, 0, 1);
                    // While still below itsjMax, the hint points to the next threshold; otherwise
                    // it shows the all-unlocked text.
                    if (iNumTsj < MainData.itsjMax)
                    {
                        List_item_by_4.transform.Find("lock_text_by").GetComponent<Text>().text = "<" + MainData.iUnLockLvMax[iNumTsj].ToString() + "级后解锁第" + (iNumTsj + 1).ToString() + "台>";
                    }
                    else
                    {
                        List_item_by_4.transform.Find("lock_text_by").GetComponent<Text>().text = "<投石器全部解锁>";
                    }
                }
            }
            // Records the level so that the next check acts only after another level change.
            MainData.iLeveOld = MainData.iLeve;
        }
    }
    /// <summary>
    /// Seconds since the last unlock check; reset once it passes ten.
    /// </summary>
    float fckTsj;
}

/// <summary>
/// Root object of map_init.json: a list of records, of which only the first is used.
/// </summary>
public class JsonDataInit
{
    public List<GlbData> sGlbData;
}

/// <summary>
/// Serializable record of the global save. sdNumber and bqNumber each hold six comma-separated
/// counts, one per soldier kind and one per bq kind.
/// </summary>
[System.Serializable]
public class GlbData
{
    //玩家初始人数
    public int numMan;
    public int numManOld;
    public int numCoins;
    public int lv;
    public int lvnum;

    public int numWzp;
    public int numYzp;
    public string sdNumber;

    public string bqNumber;

    public int numzhuanhuan;
}
