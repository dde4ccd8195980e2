/*
 * Turns the position of a shared UI slider into live counts, coin totals and labels for one of
 * five dialog modes, chosen by the static field ikind. Other code fills the static context fields
 * (mode, unit price and baseline counts) and calls the public GetValue. GetValue recomputes
 * everything from those baselines plus the current slider value. It writes text objects found by
 * name in Start and fields of MainData, and some modes also write UIEffect and TouchManager.
 * Because each call starts from the baselines, moving the slider back and forth never accumulates
 * changes. Modes 3 and 5 apply nothing when the cost exceeds the baseline coins.
 */
using UnityEngine;

using UnityEngine.UI;


public class sliderValue : MonoBehaviour
{
    public static Slider slider;
    GameObject sel_value;
    GameObject coin_num;
    public static GameObject num_p_wz;
    GameObject num_p_by_wz;
    GameObject num_p_yz;
    public static GameObject num_p_by_yz;
    GameObject renshu;
    public static GameObject gbNumText = null;
    public static GameObject gbNameText = null;
    /// <summary>
    /// -1 disables GetValue. Modes 1 and 4 move units between the wzp and yzp pools, 2 sells for
    /// coins, 3 buys with coins, and 5 recruits with coins.
    /// </summary>
    public static int ikind = -1;
    /// <summary>
    /// Unit price, used by modes 2, 3 and 5.
    /// </summary>
    public static int idj = -1;
    /// <summary>
    /// The fields from here to irsTemp are baselines captured before the slider moves. GetValue
    /// only reads them, so callers must refresh them whenever a dialog opens.
    /// </summary>
    public static int iglbp_wzp = 0;
    public static int icoin_num = 0;
    public static int iglbp_yzp = 0;
    public static int ibqCountTemp = 0;
    public static int iSdCountTemp = 0;
    public static int ibqKindId = 0;
    public static int irsTemp = 0;
    GameObject adjustValue;
    void Start()
    {
        adjustValue = GameObject.Find("adjustValue");
        slider = this.gameObject.GetComponent<Slider>();
        // The remaining count r shown in most modes is maxValue minus the slider value, so with
        // these settings it starts at 60.
        slider.maxValue = 70;
        slider.value = 10;
        sel_value = GameObject.Find("sel_value");
        coin_num = GameObject.Find("coin_num");
        num_p_wz = GameObject.Find("num_p_wz");
        num_p_by_wz = GameObject.Find("num_p_by_wz");
        num_p_by_yz = GameObject.Find("num_p_by_yz");
        num_p_yz = GameObject.Find("num_p_yz");
        renshu = GameObject.Find("renshu");
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void GetValue()
    {
        // Any ikind outside 1 to 5, including -1, makes this a no-op. Every mode also requires
        // gbNumText, and Unity's object test is false for null or destroyed objects.
        if (ikind != -1)
        {
            if (ikind == 1)//调整兵种
            {
                if (gbNumText)
                {
                    int iYidong = 0;
                    // Convert.ToInt32 on a float rounds to nearest, with ties to even, rather than
                    // truncating. The amount moved is the lesser of the rounded slider value and
                    // iglbp_wzp. Example: with wzp 5 and slider 8, moved is 5, wzp shows 0, yzp
                    // gains 5, and r is 70 − 5 = 65.
                    if ((iglbp_wzp - System.Convert.ToInt32(slider.value)) >= 0)
                    {
                        iYidong = System.Convert.ToInt32(slider.value);
                    }
                    else
                    {
                        iYidong = iglbp_wzp;
                    }

                    int r;
                    r = System.Convert.ToInt32(slider.maxValue) - iYidong;

                    num_p_wz.GetComponent<Text>().text = (iglbp_wzp - iYidong).ToString();
                    num_p_by_wz.GetComponent<Text>().text = num_p_wz.GetComponent<Text>().text;                   
                    // Parses back the text written just above, so iWzpSd equals iglbp_wzp −
                    // iYidong.
                    MainData.iWzpSd = int.Parse(num_p_wz.GetComponent<Text>().text);

                    gbNumText.GetComponent<Text>().text = r.ToString();

                    num_p_by_yz.GetComponent<Text>().text = (iglbp_yzp + iYidong).ToString();
                    TouchManager.yzp_num.GetComponent<Text>().text = (iglbp_yzp + iYidong).ToString();
                    TouchManager.num_wzp_ask.GetComponent<Text>().text = (iglbp_yzp + iYidong).ToString();
                    string s = gbNameText.GetComponent<Text>().text;
                    // The same index addresses both arrays, which move by equal and opposite
                    // amounts, so ibqKindId must be valid for both.
                    MainData.m_sbqKind[ibqKindId].iCount = ibqCountTemp - iYidong;
                    MainData.m_sSoldierKind[ibqKindId].iCount = iSdCountTemp + iYidong;
                    adjustValue.transform.Find("sd_num").GetComponent<Text>().text = (iSdCountTemp + iYidong).ToString();
                    adjustValue.transform.Find("wzp_num").GetComponent<Text>().text = (MainData.iWzpSd).ToString();
                    MainData.iYzpSd = iglbp_yzp + iYidong;
                }

            }
            if (ikind == 2)//装备买手册
            {
                if (gbNumText)
                {
                    int r;
                    // Example: price 25 and slider 3 give 25 × 3 × 0.8 = 60. The coin label and
                    // MainData.iCoinsNum become icoin_num + 60.
                    int shouyi = System.Convert.ToInt32(((idj) * slider.value*0.8f));
                    sel_value.GetComponent<Text>().text = "数量: " + System.Convert.ToInt32(slider.value).ToString() + " X" + idj.ToString() + "X80%折旧=" + shouyi.ToString() + "金币";
                    r = System.Convert.ToInt32(slider.maxValue) - System.Convert.ToInt32(slider.value);
                    coin_num.GetComponent<Text>().text = (icoin_num + shouyi).ToString();
                    MainData.iCoinsNum = int.Parse(coin_num.GetComponent<Text>().text);
                    gbNumText.GetComponent<Text>().text = r.ToString();
                    MainData.m_sbqKind[ibqKindId].iCount = ibqCountTemp - System.Convert.ToInt32(slider.value);
                }

            }
            if (ikind == 3)//装备兵器铺
            {
                if (gbNumText)
                {
                    int r;

                    int jine = System.Convert.ToInt32(((idj) * slider.value));
                    // Example: 100 coins at price 30. Slider 3 leaves 10 and is applied. Slider 4
                    // would leave −20, so nothing updates and the last affordable values stay
                    // shown and stored.
                    int icc = icoin_num - jine;
                    if (icc >= 0)
                    {
                        sel_value.GetComponent<Text>().text = "购买花费:  " + System.Convert.ToInt32(slider.value).ToString() + "  X" + idj.ToString() + "=" + jine.ToString() + " 金币";
                        r = System.Convert.ToInt32(slider.maxValue) - System.Convert.ToInt32(slider.value);
                        coin_num.GetComponent<Text>().text =(icc).ToString();
                        MainData.iCoinsNum = icc;
                        gbNumText.GetComponent<Text>().text = r.ToString();
                        MainData.m_sbqKind[ibqKindId].iCount = ibqCountTemp + System.Convert.ToInt32(slider.value);

                        UIEffect.m_ibqCount = UIEffect.m_ibqCountTemp + System.Convert.ToInt32(slider.value);
                        // Sends ShowHideText to the canvas held by TouchManager after the UIEffect
                        // count is mirrored.
                        TouchManager.Canvas.SendMessage("ShowHideText");
                    }
                }
            }
            if (ikind == 5)//招募兵
            {
                if (gbNumText)
                {
                    int jine = System.Convert.ToInt32(((idj) * slider.value));
                    int icc = icoin_num - jine;
                    if (icc >= 0)
                    {
                        sel_value.GetComponent<Text>().text = "招募花费:  " + System.Convert.ToInt32(slider.value).ToString() + "  X" + idj.ToString() + "=" + jine.ToString() + " 金币";
                        int r = System.Convert.ToInt32(slider.maxValue) - System.Convert.ToInt32(slider.value);
                        coin_num.GetComponent<Text>().text = (icc).ToString();
                        MainData.iCoinsNum = icc;
                        gbNumText.GetComponent<Text>().text = r.ToString();

                        // r is reused here. It first holds the remaining count shown in gbNumText,
                        // then the new wzp total stored in iWzpSd.
                        r = (iglbp_wzp + System.Convert.ToInt32(slider.value));
                        renshu.GetComponent<Text>().text = (irsTemp + System.Convert.ToInt32(slider.value)).ToString();
                        num_p_wz.GetComponent<Text>().text = (iglbp_wzp + System.Convert.ToInt32(slider.value)).ToString();
                        num_p_by_wz.GetComponent<Text>().text = num_p_wz.GetComponent<Text>().text;
                        MainData.iWzpSd = r;
                        // Adds the last stored iYzpSd to the new iWzpSd.
                        MainData.iCubeManMax = MainData.iYzpSd + MainData.iWzpSd;

                        MainData.m_sbqKind[ibqKindId].iCount = ibqCountTemp + System.Convert.ToInt32(slider.value);
                        UIEffect.m_ibyCount = UIEffect.m_ibyCountTemp + System.Convert.ToInt32(slider.value);
                        TouchManager.Canvas.SendMessage("ShowHideText");
                    }
                }
            }
            if (ikind == 4)//调整兵器
            {
                if (gbNumText)
                {
                    // Mode 4 reverses mode 1: wzp gains the slider value and yzp loses it. There
                    // is no clamp, so the yzp labels go negative when the slider exceeds
                    // iglbp_yzp.
                    int r = (iglbp_wzp + System.Convert.ToInt32(slider.value));
                    num_p_wz.GetComponent<Text>().text = (iglbp_wzp + System.Convert.ToInt32(slider.value)).ToString();
                    num_p_by_wz.GetComponent<Text>().text = num_p_wz.GetComponent<Text>().text;
                    MainData.iWzpSd = r;
                    num_p_by_yz.GetComponent<Text>().text = (iglbp_yzp - System.Convert.ToInt32(slider.value)).ToString();
                    TouchManager.yzp_num.GetComponent<Text>().text = num_p_by_yz.GetComponent<Text>().text;
                    TouchManager.num_wzp_ask.GetComponent<Text>().text = num_p_by_yz.GetComponent<Text>().text;
                    MainData.m_sbqKind[ibqKindId].iCount = ibqCountTemp + System.Convert.ToInt32(slider.value);

                    MainData.m_sSoldierKind[ibqKindId].iCount = iSdCountTemp - System.Convert.ToInt32(slider.value);
                    // In this mode gbNumText shows the new soldier count rather than maxValue
                    // minus the slider value.
                    gbNumText.GetComponent<Text>().text = MainData.m_sSoldierKind[ibqKindId].iCount.ToString();
                    // sd_num shows ibqCountTemp plus the slider value here, while mode 1 shows the
                    // soldier count.
                    adjustValue.transform.Find("sd_num").GetComponent<Text>().text = (ibqCountTemp + System.Convert.ToInt32(slider.value)).ToString();
                    adjustValue.transform.Find("wzp_num").GetComponent<Text>().text = (MainData.iWzpSd).ToString();
                }

            }
        }
    }
}
