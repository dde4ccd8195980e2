/*
 * Loads the map progress file map_0.json from the persistent data folder, builds one marker per
 * map entry on the map canvas, and keeps production counters shown over owned entries. Start finds
 * the scene templates by name. If the file reads empty, Start also launches coroutines that copy
 * three bundled data files into the persistent folder. Update calls ReadJson every frame until the
 * file reads non-empty; ReadJson builds the markers once and sets binit. After that, about every
 * ten seconds, while TouchManager.Maps exists and is not at x 9460, freshProu rereads the file and
 * updates the counters. Parsed data lives in the static jsonTemp and szgbsubPro so other code can
 * reach it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using System.IO;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using DG.Tweening;




public class json : MonoBehaviour
{
    GameObject canvasMap;
    GameObject gbRedItem;
    GameObject gbBlueItem;
    GameObject gbGrayItem;
    string m_sStatus;
    /// <summary>
    /// Production markers indexed by MapId, so a MapId must lie between 0 and 99. A slot stays null
    /// until freshProu first creates a marker for that map; later passes only rewrite its number.
    /// </summary>
    public static GameObject[] szgbsubPro = new GameObject[100];
    GameObject productItem;
    float count;

    /// <summary>
    /// Most recently parsed contents of map_0.json. ReadJson and freshProu each replace it with a
    /// fresh parse, and SaveJson writes it back out.
    /// </summary>
    public static JsonData jsonTemp = null;
    private JsonData jsonData = new JsonData();

    [HeaderAttribute("OnGUI for frame rate---")]
    public Color textColor = Color.white;
    public int guiFontSize = 50;
    /// <summary>
    /// Area currently shown. ReadJson sets it to the iAreaId of the first entry in state 2. When no
    /// such entry is found it stays -1, and then every entry passes the area filter.
    /// </summary>
    public int iShowAreaID=-1;

    string label = string.Empty;
    private GUIStyle style = new GUIStyle();
    // Use this for initialization
    bool binit = false;
    bool binitTSJ = false;
    void Start()
    {
        // The array is static, so without this clearing, entries from a previous instance would
        // survive into this one.
        for(int i = 0; i < 100; i++)
        {
            szgbsubPro[i] = null;
        }
        canvasMap = GameObject.Find("Map_0");

        productGroup = GameObject.Find("productGroup");
        gbRedItem = GameObject.Find("Map_item_red");
        gbBlueItem = GameObject.Find("Map_item_blue");
        gbGrayItem = GameObject.Find("Map_item_gray");
        Map_item_group = GameObject.Find("Map_item_group");
        productItem = GameObject.Find("product");

        jsonTemp = new JsonData();
        InitJsonData();

        string[] arrStr = { "fight_map_base.json", "map_0.json", "map_init.json" };

        // An empty read means the file is not yet usable in the persistent folder, so the bundled
        // copies are written there. ReadJson in Update keeps retrying until a copy lands.
        m_sStatus = LoadFile("map_0.json");
        if (m_sStatus == "")
        {
            // The three copies run as independent coroutines and can finish in any order.
            for (int i = 0; i < 3; i++)
            {
                StartCoroutine(CopyToPersistent(arrStr[i]));
            }
            m_sStatus = "bucunz";
        }
        else
        {
            m_sStatus = "cunz";
        }
    }
    //把包内的数据文件拷到persistentDataPath下
    IEnumerator CopyToPersistent(string src)
    {
        // The source is read from inside the application archive through a jar:file URL with the
        // !/assets/ prefix. Any existing file at the destination is replaced.
        string des = Application.persistentDataPath + "/" + src;
        string src1 = "jar:file://" + Application.dataPath + "!/assets/" + src;

        Debug.Log("des:" + des);
        Debug.Log("src:" + src1);
        using (WWW w = new WWW(src1))
        {
            yield return w;

            // On success, any old file is deleted and the downloaded bytes are written in full. On
            // failure nothing is written, and the error text replaces m_sStatus.
            if (string.IsNullOrEmpty(w.error)) {
                while (!w.isDone) { yield return null; }
                if (File.Exists(des))
                {
                    File.Delete(des);
                }
                FileStream fs = File.Create(des);
                fs.Write(w.bytes, 0, w.bytes.Length);
                fs.Flush(); fs.Close();
            }
            else
            {
                m_sStatus = w.error;
                Debug.LogError(w.error);
            }
        }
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

    private string JsonPath()
    {
        return Application.persistentDataPath + "/map_0.json";
    }

    /// <summary>
    /// Serializes jsonTemp with JsonUtility in pretty-printed form and overwrites map_0.json at the
    /// path given by JsonPath.
    /// </summary>
    private void SaveJson()
    {
     
        m_sStatus = "开始保存";
        string json = JsonUtility.ToJson(jsonTemp, true);
        m_sStatus = "开始保存1";
        // refresh the new data
        File.WriteAllText(JsonPath(), json);
        Debug.Log("保存成功");
    }

    /// <summary>
    /// Gives the instance field jsonData an empty list; the static jsonTemp is not touched here.
    /// </summary>
    private void InitJsonData()
    {
        jsonData.sMapItem = new List<MapItem>();

    }

    void Update()
    {
        // Retried every frame until map_0.json reads non-empty, so the map builds as soon as the
        // copied file is available.
        if (!binit)
        {
            ReadJson();
        }

        // Counters are not refreshed while the map object is missing or sits at exactly x 9460.
        if (TouchManager.Maps == null || TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition.x == 9460f)
        {
            return;
        }
        // Accumulates frame time. Once it passes ten seconds, the timer resets to zero and
        // freshProu runs.
        ctRefreshPro += Time.deltaTime;
        if(ctRefreshPro>10.0f)
        {
            ctRefreshPro = 0f;
            print("freshProu");
            freshProu();
        }
    }

    private void ReadJson()
    {
        string json = LoadFile("map_0.json");

        if (json == "")
        {
            return;
        }
        // Set before parsing, so the build below runs only once even if it throws partway through.
        binit = true;

        jsonTemp = JsonUtility.FromJson<JsonData>(json);

        Debug.Log("玩家数量:" + jsonTemp.sMapItem.Count);

        if (canvasMap)
        {
            if (canvasMap.transform.Find("mask").gameObject)
            {
                // Finds the first entry in state 2 and takes its area as iShowAreaID. Areas below
                // 2 load a mask sprite from image/maps/map_0/mask_ plus the id; for example, area
                // 1 loads mask_1. Higher areas move the mask to x 10000 instead.
                for (int i = 0; i < jsonTemp.sMapItem.Count; i++)
                {
                    if (jsonTemp.sMapItem[i].State == 2)
                    {
                        iShowAreaID = jsonTemp.sMapItem[i].iAreaId;
                        if (iShowAreaID < 2)
                        {
                            print("iShowAreaID  "+ iShowAreaID);
                            Sprite cardSprite_=Resources.Load("image/maps/map_0/mask_"+ iShowAreaID.ToString(), typeof(Sprite)) as Sprite;
                            canvasMap.transform.Find("mask").GetComponent<Image>().sprite = cardSprite_;
                            break;
                        }
                        else
                        {
                            canvasMap.transform.Find("mask").transform.position = new Vector3(10000.0f, 0, 0);
                            break;
                        }
                    }
                }
            }
            // A value still at -1 means no state-2 entry was found. The mask is then moved to x
            // 10000, and the map title text and its color are set.
            if (iShowAreaID == -1)
            {
                canvasMap.transform.Find("mask").transform.position = new Vector3(10000.0f, 0, 0);
                Main.Main_map_name.GetComponent<Text>().text = "伊普西斯岛(全部攻占)";
                Main.Main_map_name.GetComponent<Text>().color =new Color32(250,255,86,255);
            }

            // Draws one marker per entry whose iAreaId is at most iShowAreaID, or for every entry
            // when it is -1. With iShowAreaID 2, entries in areas 0, 1 and 2 are drawn and area 3
            // is skipped.
            for (int i = 0; i < jsonTemp.sMapItem.Count; i++)
            {
                if (jsonTemp.sMapItem[i].iAreaId > iShowAreaID && iShowAreaID != -1)
                {
                    continue;
                }
                // State 0 clones the red template and sets only its name, id text and position.
                if (jsonTemp.sMapItem[i].State == 0)
                {
                    GameObject gbMapItem = Instantiate(gbRedItem);
                    gbMapItem.transform.SetParent(Map_item_group.transform);
                    gbMapItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    gbMapItem.name = "Map_item_red_" + jsonTemp.sMapItem[i].MapId;
                    gbMapItem.transform.Find("map_name").GetComponent<Text>().text = jsonTemp.sMapItem[i].CityName;
                    gbMapItem.transform.Find("state_num").GetComponent<Text>().text = jsonTemp.sMapItem[i].MapId.ToString();
                    gbMapItem.GetComponent<RectTransform>().anchoredPosition = new Vector3(jsonTemp.sMapItem[i].Map_x, jsonTemp.sMapItem[i].Map_y, 0);
                }

                else if (jsonTemp.sMapItem[i].State == 1 || iShowAreaID==-1)
                {
                    // Reached by state 1, or by any non-zero state when iShowAreaID is -1. Each
                    // entry reaching here also writes its level cap and fight settings into
                    // MainData, so the last such entry in the list decides the values left there.
                    GameObject gbMapItem = Instantiate(gbBlueItem);
                    gbMapItem.transform.SetParent(Map_item_group.transform);
                    gbMapItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    gbMapItem.name = "Map_item_red_" + jsonTemp.sMapItem[i].MapId;
                    gbMapItem.transform.Find("map_name").GetComponent<Text>().text = jsonTemp.sMapItem[i].CityName;
                    gbMapItem.transform.Find("state_num").GetComponent<Text>().text = jsonTemp.sMapItem[i].MapId.ToString();
                    gbMapItem.transform.Find("lv").transform.Find("num").GetComponent<Text>().text = jsonTemp.sMapItem[i].lv;
                    MainData.iLevelMax_exc = jsonTemp.sMapItem[i].Level_Max_exc;
                    MainData.Fight_TimeOut = jsonTemp.sMapItem[i].Fight_TimeOut;
                    MainData.Boom_num = jsonTemp.sMapItem[i].Boom_num;
                    MainData.Boom_speed = jsonTemp.sMapItem[i].Boom_speed;
                    MainData.du_speed = jsonTemp.sMapItem[i].du_speed;
                    gbMapItem.GetComponent<RectTransform>().anchoredPosition = new Vector3(jsonTemp.sMapItem[i].Map_x, jsonTemp.sMapItem[i].Map_y, 0);
                    // Star children 0 to 2 are hidden, then the first StarNum of them are shown;
                    // for example, StarNum 2 shows star_0 and star_1.
                    for (int j = 0; j < 3; j++)
                    {
                        gbMapItem.transform.Find("star_" + j.ToString()).gameObject.SetActive(false);
                    }
                    for (int j = 0; j < jsonTemp.sMapItem[i].StarNum; j++)
                    {
                        gbMapItem.transform.Find("star_" + j.ToString()).gameObject.SetActive(true);
                    }
                }
                else if (jsonTemp.sMapItem[i].State == 2 || iShowAreaID == -1)
                {
                    // State 2 clones the gray template. It also moves the whole map canvas to this
                    // entry's MainMap_offx and MainMap_offy.
                    GameObject gbMapItem = Instantiate(gbGrayItem);
                    gbMapItem.transform.SetParent(Map_item_group.transform);
                    gbMapItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    gbMapItem.name = "Map_item_gray_" + jsonTemp.sMapItem[i].MapId;
                    gbMapItem.transform.Find("map_name").GetComponent<Text>().text = jsonTemp.sMapItem[i].CityName;
                    gbMapItem.transform.Find("state_num").GetComponent<Text>().text = jsonTemp.sMapItem[i].MapId.ToString();
                    gbMapItem.GetComponent<RectTransform>().anchoredPosition = new Vector3(jsonTemp.sMapItem[i].Map_x, jsonTemp.sMapItem[i].Map_y, 0);
                    canvasMap.GetComponent<RectTransform>().anchoredPosition = new Vector3(jsonTemp.sMapItem[i].MainMap_offx, jsonTemp.sMapItem[i].MainMap_offy, 0);
                    gbMapItem.transform.Find("lv").transform.Find("num").GetComponent<Text>().text = jsonTemp.sMapItem[i].lv;
                    // sdNumber is a comma-separated list of counts whose sum goes into the label;
                    // for example, "3,5,2" shows 10 followed by the suffix. Every part must parse
                    // as an int, or int.Parse throws.
                    string[] szShow = jsonTemp.sMapItem[i].sdNumber.Split(',');
                    int inum = 0;
                    for (int j = 0; j < szShow.Length; j++)
                    {
                        inum = inum + int.Parse(szShow[j]);
                    }
                    gbMapItem.transform.Find("map_enm_num").GetComponent<Text>().text = inum.ToString() + "人";
                }
                // The red and blue templates themselves are moved to x 10000; only their clones
                // keep map positions.
                gbRedItem.transform.position = new Vector3(10000.0f, 0, 0);
                gbBlueItem.transform.position = new Vector3(10000.0f, 0, 0);

                Debug.Log(jsonTemp.sMapItem[i].MapId);
                Debug.Log(jsonTemp.sMapItem[i].CityName);
            }
            // Counters are drawn right after the markers instead of waiting for the first
            // ten-second tick.
            freshProu();
        }
    }
    void freshProu()
    {
        // Rereads map_0.json rather than reusing the earlier parse, so values written to the file
        // since then are picked up.
        jsonTemp = JsonUtility.FromJson<JsonData>(LoadFile("map_0.json"));

        Debug.Log("玩家数量:" + jsonTemp.sMapItem.Count);
        for (int i = 0; i < jsonTemp.sMapItem.Count; i++)
        {
            if (jsonTemp.sMapItem[i].iAreaId > iShowAreaID && iShowAreaID != -1)
            {
                continue;
            }
            // Only state-1 entries produce. Produce holds three comma-separated fields: a start
            // time read by Convert.ToDateTime, an icon name under image/pickicon, and the count
            // reached after twelve hours.
            if (jsonTemp.sMapItem[i].State == 1)
            {
                string[] product = jsonTemp.sMapItem[i].Produce.Split(',');
                DateTime date1 = Convert.ToDateTime(product[0]);
                DateTime date2 = System.DateTime.Now;

                TimeSpan ts1 = new TimeSpan(date1.Ticks);
                TimeSpan ts2 = new TimeSpan(date2.Ticks);
                float value = 0.0f;
                // Duration makes the gap absolute, so a start time in the future counts the same
                // as one in the past.
                TimeSpan ts = ts1.Subtract(ts2).Duration();
                int inum;
                // Past 720 minutes the full count applies; otherwise each unit takes 720 divided
                // by the count, in minutes. With a count of 6, a unit takes 120 minutes, so 300
                // minutes elapsed gives (int)2.5 = 2.
                if (ts.TotalMinutes > 12 * 60)
                {
                    inum = int.Parse(product[2]);
                }
                else
                {
                    value = (12 * 60f) / int.Parse(product[2]);
                    inum = (int)(ts.TotalMinutes / value);
                }
                
                // Nothing is shown until at least one unit exists. The marker is created once per
                // MapId, placed 80 left of and 50 below the map item; later calls only rewrite its
                // number.
                if (inum > 0)
                {
                    if (szgbsubPro[jsonTemp.sMapItem[i].MapId] == null)
                    {
                        GameObject newItem_pro = Instantiate(productItem);
                        newItem_pro.transform.SetParent(productGroup.transform);
                        newItem_pro.name = "gbsubPro_" + jsonTemp.sMapItem[i].MapId;
                        szgbsubPro[jsonTemp.sMapItem[i].MapId] = newItem_pro;
                        newItem_pro.GetComponent<RectTransform>().anchoredPosition = new Vector3(jsonTemp.sMapItem[i].Map_x - 80, jsonTemp.sMapItem[i].Map_y - 50, 0);

                        Sprite Loadproduct = Resources.Load("image/pickicon/" + product[1], typeof(Sprite)) as Sprite;
                        newItem_pro.transform.Find("Icon_prod").GetComponent<Image>().sprite = Loadproduct;
                        newItem_pro.transform.Find("Icon_prod").transform.Find("num").GetComponent<Text>().text = inum.ToString();
                    }
                    else
                    {
                        szgbsubPro[jsonTemp.sMapItem[i].MapId].transform.Find("Icon_prod").transform.Find("num").GetComponent<Text>().text = inum.ToString();
                    }
                }
            }
        }
    }
    float ctRefreshPro;
    public static GameObject Map_item_group;
    public static GameObject productGroup;

    /// <summary>
    /// Root object of map_0.json for JsonUtility: the list of map entries that is read and written
    /// above.
    /// </summary>
    public class JsonData
    {
        public List<MapItem> sMapItem;
    }
}
