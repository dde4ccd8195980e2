using System;

/// <summary>
/// One city of map_0.json (json.JsonData.sMapItem), read and saved with JsonUtility.
/// </summary>
[Serializable]
public class MapItem
{
    public int MapId;
    public string CityName;
    //0 locked, 1 conquered, 2 open to attack
    public int State;
    public float Map_x;
    public float Map_y;
    public float MainMap_offx;
    public float MainMap_offy;
    public string lv;
    public int StarNum;
    //"datetime,iconIndex,num"
    public string Produce;
    public string sdNumber;
    public string sdOrderList;
    public int iAreaId;
    public int Level_Max_exc;
    public int Fight_TimeOut;
    public int Boom_num;
    public float Boom_speed;
    public float du_speed;
    public int map_real_id;
    public int enmCount;
    //"1" once the scout report is bought
    public string citan;
    //"r,g,b" colours of the grid
    public string bg_color;
    public string backColor;
    public string backColorSel;
    public string backColorSelNPC;
    public int MapFightKindId;
}
