using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bag (barracks) capacity: iBagMAX caps the crowd that the grid collects (TouchManager). It grows
/// with the bag stars iBagStarNum (flystarup, NewPickText): 1000 at 2 stars, 2000 at 3. It sits on the
/// bag display in gridmove; bUpdateBag asks it to redraw: the stars and capacity follow iBagStarNum
/// (fightbackmainmap sets it back to 0), bag_Value shows the capacity, and the crowd reaching the cap
/// gives its tips once a stage (Main resets istarCount, bShowMsg, bShowMsg_0 at each grid start).
/// Nothing of the bag is saved (map_init.json has no bag or star data).
/// </summary>
public class bagrongliang : MonoBehaviour {
    public static int iBagMAX = 500;
    public static int iBagStarNum = 0;
    //the stars the display shows
    public static int istarCount = 0;
    //the "full" tip was shown this stage
    public static bool bShowMsg = false;
    //the "nearly full" tip was shown this stage
    public static bool bShowMsg_0 = false;
    public static bool bUpdateBag = false;

    void ShowTip(string sText)
    {
        GameObject tip = Instantiate(manageWarp.fly_tip_text);
        tip.transform.SetParent(TouchManager.Canvas.transform);
        tip.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27, -200, 0);
        tip.GetComponent<Text>().text = sText;
        TextMovedByDOTween tipMove = tip.GetComponent<TextMovedByDOTween>();
        tipMove.fShowTime = 2;
        tipMove.fcount = 1;
    }

    void Update () {
        if (bUpdateBag)
        {
            bUpdateBag = false;
            if (istarCount != iBagStarNum)
            {
                istarCount = iBagStarNum;
                iBagMAX = iBagStarNum >= 3 ? 2000 : (iBagStarNum == 2 ? 1000 : 500);
                TouchManager.starList.transform.Find("star_1").GetComponent<RectTransform>().anchoredPosition = iBagStarNum >= 2 ? new Vector2(-454.43f, -39.3f) : new Vector2(10000, -39.3f);
                TouchManager.starList.transform.Find("star_2").GetComponent<RectTransform>().anchoredPosition = iBagStarNum >= 3 ? new Vector2(-407.0f, -44.0f) : new Vector2(10000, -44.0f);
            }
            GameObject.Find("bag_Value").GetComponent<Text>().text = iBagMAX.ToString();

            if (MainData.iCubeManMax >= iBagMAX)
            {
                if (!bShowMsg)
                {
                    bShowMsg = true;
                    ShowTip("兵营满了.");
                }
            }
            else if (MainData.iCubeManMax >= iBagMAX * 9 / 10 && !bShowMsg_0)
            {
                bShowMsg_0 = true;
                ShowTip("兵营快满了!");
            }
        }
    }
}
