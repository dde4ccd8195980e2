/*
 * Loads a list of MapBase records (an id plus two position strings) from fight_map_base.json in
 * the persistent data folder into the static jsonTemp when Start runs. LoadFile spins in a busy
 * loop until the WWW read finishes, and InitSaveJson writes jsonTemp back to the same path.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
public class JsonMapBase : MonoBehaviour
{
    public static MapBaseDataInit jsonTemp;
    void Start()
    {
        jsonTemp = new MapBaseDataInit();
        InitJsonData();
    }

    string JsonPath()
    {
        return Application.persistentDataPath + "/fight_map_base.json";
    }

    void InitSaveJson()
    {
        string data = JsonUtility.ToJson(jsonTemp, true);
        File.WriteAllText(JsonPath(), data);
    }

    void InitJsonData()
    {
        jsonTemp.sMapBase = new List<MapBase>();

        ReadJson();
    }

   public static string LoadFile(string filePath)
    {
        WWW www = new WWW("file://" + Application.persistentDataPath + "/" + filePath);
            while (!www.isDone) { }
        return www.text;
    }

    void ReadJson()
    {
        // Replaces jsonTemp as a whole, so the empty list set in InitJsonData is discarded.
        jsonTemp = JsonUtility.FromJson<MapBaseDataInit>(LoadFile("fight_map_base.json"));
    }
}

public class MapBaseDataInit
{

    public List<MapBase> sMapBase;
}

[Serializable]
public class MapBase
{
    public int id;
    public string PlayInitPos;
    public string EnmInitPos;
}
