/*
 * Runs the shop and barracks list buttons. Each public handler sits on a button inside a list row
 * and reads that row's name, count and price from its child Text objects. It then either commits a
 * purchase or conversion at once, or fills and opens the shared adjustValue slider panel.
 * Committed actions update MainData counts, the civilian and soldier labels and the UIEffect
 * counters, and they pass the coin cost as a negative FlyCoins value. The static iOpen and
 * sliderValue.ikind record which handler filled the panel, and Start must run first because every
 * handler uses the objects it caches by name.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
/// <summary>
/// 商店购买士兵
/// </summary>
public class manageWarp : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances. It is 0 when the panel is closed, 1 after zp_click, zm_click,
    /// gm_click or xxbq_click opened it, and 2 after cs_click opened it. Each open test accepts the
    /// other value, so clicking a row of the other kind refills the visible panel, while a second
    /// click of the same kind closes it.
    /// </summary>
    public static int iOpen = 0;

    /// <summary>
    /// Text that shows the chosen m_sInfor blurb; the handlers also move it above or below the
    /// panel content to match the side the panel opens on.
    /// </summary>
    private GameObject infor_bq;

    /// <summary>
    /// Trait blurbs. Start fills entries 0 to 6 and the rest stay null. cs_click, zp_click and
    /// xxbq_click pick an entry from characters in the row name, while zm_click and gm_click index
    /// it with the row's kind_id text.
    /// </summary>
    private string[] m_sInfor = new string[20];
    
    private GameObject gbWapList;
    /// <summary>
    /// Head-count label; qz_click and qbgm_click add bought civilians to it, and zm_click copies
    /// its value into sliderValue.irsTemp.
    /// </summary>
    private GameObject renshu;
    private GameObject adjustValue;
    private GameObject coin_num;
    private GameObject num_p_wz;
    /// <summary>
    /// Mirror of num_p_wz: every write to num_p_wz in this class copies the same text here straight
    /// after.
    /// </summary>
    private GameObject num_p_by_wz;
    /// <summary>
    /// Soldier count label read by zp_click, xxbq_click and qbzp_click; qbzp_click also writes the
    /// raised total back to it.
    /// </summary>
    private GameObject num_p_by_yz;
    private GameObject num_p_yz;
    /// <summary>
    /// Template for the floating "not enough coins" tip, cloned with Instantiate on each failed
    /// purchase; it is static and reassigned by every instance's Start.
    /// </summary>
    public static GameObject fly_tip_text;
    /// <summary>
    /// Cost caption of the slider panel; handlers whose layout does not use it park it at x 2000.
    /// </summary>
    private GameObject sel_value;
    private GameObject Canvas;
    private GameObject goods_list;
    private GameObject warpList;
    /// <summary>
    /// Close control of the panel, moved between y 137 and y -138 to follow the side the panel
    /// opens on.
    /// </summary>
    private GameObject close_plane;
    /// <summary>
    /// Static source on the Canvas shared by all instances; each click sound swaps its clip and
    /// restarts it, cutting off the previous sound.
    /// </summary>
    public static AudioSource m_AudioSource;
    /// <summary>
    /// Caches scene objects with GameObject.Find, which returns only active objects, so each named
    /// object must be active when Start runs.
    /// </summary>
    void Start()
    {
        adjustValue = GameObject.Find("adjustValue");
        renshu = GameObject.Find("renshu");
        Canvas = GameObject.Find("Canvas");
        goods_list = GameObject.Find("goods_list");
        infor_bq = GameObject.Find("infor_bq");
       
        RectTransform adjust_rect = adjustValue.GetComponent<RectTransform>();
        m_AudioSource = GameObject.Find("Canvas").GetComponent<AudioSource>();
        coin_num = GameObject.Find("coin_num");
        // Parks the panel at y 10000. Every popup handler treats Math.Round(y) == 10000 as the
        // hidden marker, and closing restores it.
        adjust_rect.anchoredPosition = new Vector3(0, 10000, 0);
        // Entries 0 to 6 line up with the kind_id values that zm_click and gm_click read, and with
        // the character tests in the other handlers.
        m_sInfor[0] = "特点:近战威力强大.";
        m_sInfor[1] = "特点:武器具有长度优势,攻击骑兵效果好";
        m_sInfor[2] = "特点:攻击范围很远,弹药量有限,近战弱.";
        m_sInfor[3] = "特点:移动迅速,适合进攻弓箭手.";
        m_sInfor[4] = "特点:防御能力强大,但移动缓慢.";
        m_sInfor[5] = "特点:威力强大,射程远,弹药量有限.";
        m_sInfor[6] = "特点:招募平民壮大队伍.";
      
        num_p_wz = GameObject.Find("num_p_wz");

        num_p_by_wz = GameObject.Find("num_p_by_wz");
        num_p_by_yz = GameObject.Find("num_p_by_yz");
        num_p_yz = GameObject.Find("num_p_yz");
        fly_tip_text = GameObject.Find("fly_tip_text");
        sel_value = GameObject.Find("sel_value"); 
        warpList = GameObject.Find("warpList"); 

        close_plane = GameObject.Find("close_plane"); 
    }
    // Update is called once per frame
    void Update()
    {



    }
    /// <summary>
    /// 关闭列表方法
    /// </summary>
    public void close_list()
    {
        // Closes the whole overlay and resumes play. The guide checks are separate ifs on one
        // value, so at most one fires: step 25 hides guide panel 24 and resets guideGlb.fcount,
        // and steps 5 and 8 send their button message to Main.guide.
        if (Main.iGuide == 25)
        {
            guideGlb.guidesz[24].SetActive(false);
            guideGlb.fcount = 1;
        }
        
        if (Main.iGuide == 5)
        {
            Main.guide.SendMessage("guide_5_bt");
        }
        if (Main.iGuide == 8)
        {
            Main.guide.SendMessage("guide_8_bt");
        }
        // The bottom bar returns to y -873 only when there is no map object or the map's x is
        // exactly 9460, which is an exact float comparison.
        if (TouchManager.Maps == null || TouchManager.Maps.GetComponent<RectTransform>().anchoredPosition.x == 9460)
        {
            UIChangeFk.bottom_bq_pro.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -873, 0);
        }
        // Hides the city menus and list panels by moving them far off-screen rather than
        // deactivating them; the three lists share the spot (-2000, 42).
        city_button_click.city_sel_menu_red.transform.position = new Vector3(10000, 0, 0);
        city_button_click.city_sel_menu_blue.transform.position = new Vector3(10000, 0, 0);

        UIChangeFk.soldierList.transform.GetComponent<Transform>().position = new Vector3(-2000, 42, 0);
        UIChangeFk.bqShopList.transform.GetComponent<Transform>().position = new Vector3(-2000, 42, 0);
        UIChangeFk.warpList.transform.GetComponent<Transform>().position = new Vector3(-2000, 42, 0);
        // Because unpausing happens here, closing from any list resumes the game whichever list
        // was showing.
        Main.m_AudioSource1.UnPause();
        MainData.bGamePause = false;

        // Moves this button's parent panel and the pause mask away, then clears all four
        // UIChangeFk show flags so that no list counts as open.
        this.transform.parent.GetComponent<Transform>().position = new Vector3(-2000, 42, 0);
        UIChangeFk.MaskPause.GetComponent<Transform>().position = new Vector3(-2000, -11.226f, 0);

        UIChangeFk.bShowbqList = false;
        UIChangeFk.bShowsdList = false;
        UIChangeFk.bShowspList = false;
        UIChangeFk.bShowgjList = false;

        city_button_click.Ask_enter_fight.GetComponent<RectTransform>().localPosition = new Vector3(10000, 0, 0);
        show_audio_close();
    }
    /// <summary>
    /// Loads btn_1 from Resources on every call and restarts the shared source; show_audio_close
    /// does the same with btn_0. The popup handlers use the pair for the open and close halves of a
    /// toggle.
    /// </summary>
    public void show_audio_open()
    {
        m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_1", typeof(AudioClip));
        m_AudioSource.Play();
    }
    public void show_audio_close()
    {
        m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_0", typeof(AudioClip));
        m_AudioSource.Play();
    }
    /// <summary>
    /// 背包招募兵
    /// </summary>
    public void cs_click()
    {
        // Toggles the panel for a backpack weapon row. First it pushes the four soldier labels
        // off-screen, so that labels placed by zp_click or xxbq_click do not stay in this
        // slider-and-coins layout.
        SendMessage("StartEffect");
        string strTemp = transform.parent.Find("bq_name").GetComponent<Text>().text;
        RectTransform adjust_rect = adjustValue.GetComponent<RectTransform>();
        adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 102, 0);
        adjustValue.transform.Find("wzp_txt").GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000, 102, 0);
        adjustValue.transform.Find("wzp_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000, 106, 0);
        adjustValue.transform.Find("sd_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 106, 0);
        // Opens when the panel is hidden or holds an iOpen 1 layout. If cs_click filled it (iOpen
        // 2) and it is still visible, this click closes it instead.
        if (((Math.Round(adjust_rect.anchoredPosition.y) == 10000) || (iOpen == 1)))
        {
            show_audio_open();
            iOpen = 2;
            // ikind stays -1 while the sliderValue fields, slider maximum and slider value are
            // reset; it is set to 2 only at the end of this branch.
            sliderValue.ikind = -1;
            int k;
            // Scans the first six entries of both tables without breaking, so when the name
            // contains several entry names, the last match decides. The price comes from
            // m_sGoodsDate, and the kind id and both counts come from m_sbqKind and m_sSoldierKind
            // at the matching index.
            for (k = 0; k < 6; k++)
            {
                if (strTemp.IndexOf(MainData.m_sGoodsDate[k].sName) != -1)
                {
                    sliderValue.idj = MainData.m_sGoodsDate[k].iPrice;
                }
                if (strTemp.IndexOf(MainData.m_sbqKind[k].sKindName) != -1)
                {
                    sliderValue.ibqKindId = k;
                    sliderValue.ibqCountTemp = MainData.m_sbqKind[k].iCount;
                    sliderValue.iSdCountTemp = MainData.m_sSoldierKind[k].iCount;
                }
            }
            GameObject gbNumText = transform.parent.Find("bq_num").gameObject;
            GameObject.Find("ToValue").GetComponent<Text>().text = transform.parent.Find("bq_num").GetComponent<Text>().text;
            // The slider range is 0 to the row's bq_num count, and int.Parse throws if that text
            // is not a whole number.
            sliderValue.slider.maxValue = int.Parse(gbNumText.GetComponent<Text>().text);
            sliderValue.icoin_num = MainData.iCoinsNum;
            sliderValue.gbNumText = gbNumText;
            sel_value.GetComponent<Text>().text = "数量: 0 金币";
            sliderValue.slider.value = 0;
            // The character tests run in order and later matches overwrite earlier text. A name
            // with 盾 gets m_sInfor[5] in the side branch and then m_sInfor[4] below, so it ends on
            // entry 4 while keeping the upper layout.
            if (strTemp.IndexOf("刀") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[0];
            }
            if (strTemp.IndexOf("矛") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[1];
            }
            if (strTemp.IndexOf("弓") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[2];
            }
            if (strTemp.IndexOf("马") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[3];
            }
            // Names containing 投 or 盾 place the panel 237 above the row with back_adjust_up and
            // flip the info, close and cost texts to match; every other row places it 237 below.
            // For a row at y -300 that is -63 above versus -537 below.
            if ((strTemp.IndexOf("投") != -1) || (strTemp.IndexOf("盾") != -1))
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[5];
                Sprite p = Resources.Load("image/back_adjust_up", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y + 237, 0);
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 104, 0);
                GameObject.Find("close_plane").GetComponent<RectTransform>().anchoredPosition = new Vector3(400, 137, 0);
                sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(137, -119, 0);
            }
            else
            {
                Sprite p = Resources.Load("image/back_adjust_down", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y - 237, 0);
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -140, 0);
                close_plane.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, -138, 0);
                sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(137, 119, 0);
            }
            if (strTemp.IndexOf("盾") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[4];
            }
            // The mode is set only after the panel is fully filled.
            sliderValue.ikind = 2;
        }
        else
        {
            // Closing resets iOpen to 0 and parks the panel at the y 10000 hidden marker that the
            // open test checks.
            show_audio_close();
            iOpen = 0;
            adjust_rect.anchoredPosition = new Vector3(0, 10000, 0);
        }

    }
    /// <summary>
    /// Buys a goods row's whole pending quantity at once and adds it to the civilian pool. The
    /// quantity is the row's goods_num text; zero plays the error clip and returns before anything
    /// changes.
    /// </summary>
    public void qz_click()
    {
        SendMessage("StartEffect");
        string strTemp = transform.parent.Find("goods_name").GetComponent<Text>().text;
        int goods_num = int.Parse(transform.parent.Find("goods_num").GetComponent<Text>().text);
        if (goods_num == 0)
        {
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/error", typeof(AudioClip));
            m_AudioSource.Play();
            return;
        }

        sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
        int DJ = int.Parse(transform.parent.Find("goods_price").gameObject.GetComponent<Text>().text);
        // Cost is quantity times the goods_price text. For example, 5 items at 20 coins cost 100:
        // the purchase goes through with 100 coins and fails with 99.
        int icha = goods_num * DJ;

        // Coins are only compared here, not subtracted; the negative cost goes to a new FlyCoins
        // as fValue, which starts at the camera's x and z with y 5.
        if (MainData.iCoinsNum - icha >= 0)
        {
            // After a successful purchase, the row's bt_zm button and this button are moved
            // off-screen.
            transform.parent.Find("bt_zm").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
            GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
            GameObject fly_coins = Instantiate(TouchManager.fly_coins_text);
            fly_coins.transform.SetParent(Canvas.transform);
            FlyCoins fc = fly_coins.GetComponent<FlyCoins>();
            fc.vFrom = new Vector3(Camera.main.transform.position.x, 5f, Camera.main.transform.position.z);
            fc.fValue = -icha;
            fc.istep = 4;
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/shouyin", typeof(AudioClip));
            m_AudioSource.Play();
            int index = -1;
            int i;
            // Takes the first of the seven kind names found in the row name. The stock update
            // below indexes m_sbqKind with it, so the row name has to contain one of them.
            for (i = 0; i < 7; i++)
            {
                if (strTemp.IndexOf(MainData.m_sbqKind[i].sKindName) != -1)
                {
                    index = i;
                    break;
                }
            }
            // Clears the pending quantity, then adds it to the stored kind count and to the
            // renshu, num_p_wz and num_p_by_wz labels.
            transform.parent.Find("goods_num").GetComponent<Text>().text = "0";
            MainData.m_sbqKind[index].iCount = MainData.m_sbqKind[index].iCount + goods_num;
            // The civilian count is read back from the num_p_wz text, and MainData.iWzpSd is set
            // to the same new total. iCubeManMax is then recomputed as iYzpSd plus iWzpSd, so 12
            // soldiers and 8 civilians give 20.
            int wzp_sd = int.Parse(num_p_wz.GetComponent<Text>().text);
            int count_newwzp = wzp_sd + goods_num;
            renshu.GetComponent<Text>().text = (int.Parse(renshu.GetComponent<Text>().text) + goods_num).ToString();
            num_p_wz.GetComponent<Text>().text = (wzp_sd + goods_num).ToString();
            num_p_by_wz.GetComponent<Text>().text = num_p_wz.GetComponent<Text>().text;
            MainData.iWzpSd = count_newwzp;
            MainData.iCubeManMax = MainData.iYzpSd + MainData.iWzpSd;
            // Raises the UIEffect civilian counter and asks the Canvas to refresh its texts
            // through ShowHideText.
            UIEffect.m_ibyCount += goods_num;
            TouchManager.Canvas.SendMessage("ShowHideText");
        }
        else
        {
            // Not enough coins: plays error_1 and spawns a tip under TouchManager.Canvas at (27,
            // -200). localScale is reset to 1 because SetParent keeps world scale by default.
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/error_1", typeof(AudioClip));
            m_AudioSource.Play();
            GameObject fly_tip = Instantiate(fly_tip_text);
            fly_tip.transform.SetParent(TouchManager.Canvas.transform);
            fly_tip.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            fly_tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27, -200, 0);
            fly_tip.GetComponent<Text>().text = "金币不够了!";
            TextMovedByDOTween movedText = fly_tip.GetComponent<TextMovedByDOTween>();
            movedText.fShowTime = 1;
            movedText.fcount = 1;
        }
    }
    /// <summary>
    /// Buys a weapon row's whole pending quantity at once. It follows qz_click, but hides bt_gm,
    /// searches only the first six kind names, leaves the civilian labels and iWzpSd untouched, and
    /// adds to UIEffect.m_ibqCount.
    /// </summary>
    public void qm_click()
    {
        SendMessage("StartEffect");
        // Here the cost caption is hidden before the zero check, so a zero quantity still hides
        // it.
        sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
        string strTemp = transform.parent.Find("goods_name").GetComponent<Text>().text;
        int goods_num = int.Parse(transform.parent.Find("goods_num").GetComponent<Text>().text);
        if (goods_num == 0)
        {
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/error", typeof(AudioClip));
            m_AudioSource.Play();
            return;
        }
        int DJ = int.Parse(transform.parent.Find("goods_price").gameObject.GetComponent<Text>().text);
        // Same cost rule as qz_click: the total is compared with MainData.iCoinsNum and passed on
        // only through FlyCoins.
        int icha = goods_num * DJ;

        if (MainData.iCoinsNum - icha >= 0)
        {
            transform.parent.Find("bt_gm").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
            GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
            GameObject fly_coins = Instantiate(TouchManager.fly_coins_text);
            fly_coins.transform.SetParent(TouchManager.Canvas.transform);
            FlyCoins fc = fly_coins.GetComponent<FlyCoins>();
            fc.vFrom = new Vector3(Camera.main.transform.position.x, 5f, Camera.main.transform.position.z);
            fc.fValue = -icha;
            fc.istep = 4;
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/shouyin", typeof(AudioClip));
            m_AudioSource.Play();
            int index = -1;
            int i;
            for (i = 0; i < 6; i++)
            {
                if (strTemp.IndexOf(MainData.m_sbqKind[i].sKindName) != -1)
                {
                    index = i;
                    break;
                }
            }
            // Clears the row's pending quantity once it has moved into the stored weapon count.
            transform.parent.Find("goods_num").GetComponent<Text>().text = "0";
            MainData.m_sbqKind[index].iCount = MainData.m_sbqKind[index].iCount + goods_num;
            UIEffect.m_ibqCount += goods_num;
            TouchManager.Canvas.SendMessage("ShowHideText");
        }
        else
        {
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/error_1", typeof(AudioClip));
            m_AudioSource.Play();
            GameObject fly_tip = Instantiate(fly_tip_text);
            fly_tip.transform.SetParent(TouchManager.Canvas.transform);
            fly_tip.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            fly_tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27, -200, 0);
            fly_tip.GetComponent<Text>().text = "金币不够了!";
            TextMovedByDOTween movedText = fly_tip.GetComponent<TextMovedByDOTween>();
            movedText.fShowTime = 1;
            movedText.fcount = 1;
        }
    }
    /// <summary>
    /// Toggles the panel for turning stored weapons of one kind into soldiers. It opens when the
    /// panel is hidden or was filled by cs_click, and closes it when an iOpen 1 handler filled it.
    /// </summary>
    public void zp_click()
    {
        SendMessage("StartEffect");
        sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
        RectTransform adjust_rect = adjustValue.GetComponent<RectTransform>();
        string strTemp = transform.parent.Find("bq_name").GetComponent<Text>().text;
        if (((Math.Round(adjust_rect.anchoredPosition.y) == 10000) || (iOpen == 2)))
        {
            show_audio_open();
            sliderValue.ikind = -1;
            int k;
            // Stops at the first of six kind names in the row name. If none matches, the kind id
            // and counts from the previous opening stay in sliderValue.
            for (k = 0; k < 6; k++)
            {
                if (strTemp.IndexOf(MainData.m_sbqKind[k].sKindName) != -1)
                {
                    sliderValue.ibqKindId = k;
                    sliderValue.ibqCountTemp = MainData.m_sbqKind[k].iCount;
                    sliderValue.iSdCountTemp = MainData.m_sSoldierKind[k].iCount;
                    break;
                }
            }
            iOpen = 1;
            GameObject gbNumText = transform.parent.Find("bq_num").gameObject;
            GameObject.Find("ToValue").GetComponent<Text>().text = transform.parent.Find("bq_num").GetComponent<Text>().text;
            // The slider runs from 0 to the row's bq_num. The civilian pool comes from num_p_wz
            // and the soldier pool from num_p_by_yz, both parsed from label text.
            sliderValue.slider.maxValue = int.Parse(gbNumText.GetComponent<Text>().text);
            sliderValue.iglbp_wzp = int.Parse(num_p_wz.GetComponent<Text>().text);
            sliderValue.iglbp_yzp = int.Parse(num_p_by_yz.GetComponent<Text>().text);
            sliderValue.gbNumText = gbNumText;
            // Unlike cs_click, this layout also gives sliderValue the row's name object.
            sliderValue.gbNameText = transform.parent.Find("bq_name").gameObject;
            sliderValue.slider.value = 0;
            adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y - 237, 0);
            // Picks the trait text and the sd_kind caption from characters in the name. The tests
            // are independent, so a name containing several of them keeps the last caption set.
            if (strTemp.IndexOf("刀") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[0];
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "步兵：           人";


            }
            if (strTemp.IndexOf("矛") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[1];
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "矛兵：           人";
            }
            if (strTemp.IndexOf("弓") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[2];
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "弓箭手：           人";
                adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(180, 75, 0);
            }
            else
            {
                adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(200, 75, 0);
            }

            if (strTemp.IndexOf("马") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[3];
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "骑兵：           人";
            }
            // As in cs_click, 投 or 盾 rows open the panel above the row. Here the four soldier
            // labels are also placed: at y -125 or -120 in the upper layout and at 102 or 106 in
            // the lower one, with sd_kind 30 units further left for 弓 rows.
            if ((strTemp.IndexOf("投") != -1) || (strTemp.IndexOf("盾") != -1))
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[5];
                Sprite p = Resources.Load("image/back_adjust_up", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y + 237, 0);
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 104, 0);
                close_plane.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, 137, 0);
                adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(-152, -125, 0);
                adjustValue.transform.Find("wzp_txt").GetComponent<RectTransform>().anchoredPosition = new Vector3(241, -125, 0);
                adjustValue.transform.Find("wzp_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(52, -120, 0);
                adjustValue.transform.Find("sd_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(-180, -120, 0);
                if (strTemp.IndexOf("弓") != -1)
                {
                    adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(-182, -125, 0);
                }
            }
            else
            {
                Sprite p = Resources.Load("image/back_adjust_down", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y - 237, 0);
                adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(-152, 102, 0);
                adjustValue.transform.Find("wzp_txt").GetComponent<RectTransform>().anchoredPosition = new Vector3(241, 102, 0);
                adjustValue.transform.Find("wzp_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(52, 106, 0);
                adjustValue.transform.Find("sd_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(-180, 106, 0);
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -140, 0);
                close_plane.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, -138, 0);
                if (strTemp.IndexOf("弓") != -1)
                {
                    adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(-182, 102, 0);
                }

            }
            // 盾 sets both texts last, so a 盾 row always shows entry 4 and the shield caption.
            if (strTemp.IndexOf("盾") != -1)
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[4];
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "盾兵：           人";
            }

            // Fills the two counters: the kind's soldier count captured above and the civilian
            // total from MainData.iWzpSd.
            adjustValue.transform.Find("sd_num").GetComponent<Text>().text = sliderValue.iSdCountTemp.ToString();
            adjustValue.transform.Find("wzp_num").GetComponent<Text>().text = MainData.iWzpSd.ToString();
            // Mode 1 marks this conversion layout for sliderValue, and it is set only after the
            // panel is filled.
            sliderValue.ikind = 1;
        }
        else
        {
            show_audio_close();
            iOpen = 0;
            adjust_rect.anchoredPosition = new Vector3(0, 10000, 0);
        }
    }
    /// <summary>
    /// 全部招募战士
    /// </summary>
    public void qbzp_click()
    {
        // Converts as many stored weapons into soldiers as the civilians allow, over warpList rows
        // List_item_bq_0 to List_item_bq_4 in order. Guide step 24 first hides guide panel 23.
        if (Main.iGuide == 24)
        {
            guideGlb.guidesz[23].SetActive(false);
            guideGlb.fcount = 1;
        }
        SendMessage("StartEffect");

        for (int k = 0; k < 5; k++)
        {
            int index = -1;
            Transform child = warpList.transform.Find("List_item_bq_" + k.ToString());
            // The btn_2 clip is reloaded and restarted on every pass of the loop within the same
            // call.
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/btn_2", typeof(AudioClip));
            m_AudioSource.Play();
            string strTemp = child.Find("bq_name").GetComponent<Text>().text;
            int goods_num = int.Parse(child.Find("bq_num").GetComponent<Text>().text);
            int i;
            // Takes the first matching name among seven kinds; the index picks the same slot in
            // m_sbqKind and m_sSoldierKind.
            for (i = 0; i < 7; i++)
            {
                if (strTemp.IndexOf(MainData.m_sbqKind[i].sKindName) != -1)
                {
                    index = i;
                    break;
                }
            }
            int icha = 0;

            // Civilians are re-read from the label on each pass, so earlier rows use them up
            // first. Each converted unit takes one weapon and one civilian, so icha is the smaller
            // of the two. With 10 civilians and rows of 4 and 8 weapons, row 0 converts 4, row 1
            // converts 6 and keeps 2, and later rows are skipped.
            int wzpNum = int.Parse(num_p_wz.GetComponent<Text>().text);
            if (wzpNum > 0)
            {
                if (wzpNum > goods_num)
                {
                    icha = goods_num;
                }
                else
                {
                    icha = wzpNum;
                }
                // Civilians drop by icha in the label, its mirror and MainData.iWzpSd. Soldiers,
                // read from num_p_by_yz, rise by icha in three labels and in MainData.iYzpSd.
                num_p_wz.GetComponent<Text>().text = (wzpNum - icha).ToString();
                num_p_by_wz.GetComponent<Text>().text = num_p_wz.GetComponent<Text>().text;
                MainData.iWzpSd = int.Parse(num_p_wz.GetComponent<Text>().text);
                int yzpNum = int.Parse(num_p_by_yz.GetComponent<Text>().text);
                    TouchManager.yzp_num.GetComponent<Text>().text = (yzpNum + icha).ToString();
                    TouchManager.num_wzp_ask.GetComponent<Text>().text = (yzpNum + icha).ToString();
                    num_p_by_yz.GetComponent<Text>().text = (yzpNum + icha).ToString();
                    MainData.iYzpSd = yzpNum + icha;
                    // The row count and the kind's weapon stock fall by icha, and the soldier
                    // count of the same kind rises by the same amount.
                    child.Find("bq_num").GetComponent<Text>().text = (goods_num - icha).ToString();
                    MainData.m_sbqKind[index].iCount -= icha;
                    MainData.m_sSoldierKind[index].iCount += icha;
                
            }
        }
    }
    /// <summary>
    /// 全部购买
    /// </summary>
    
    public void qbgm_click()
    {
        // Buys every row from goods_list_item_0 to goods_list_item_6, in order, for as long as the
        // running total stays within MainData.iCoinsNum.
        SendMessage("StartEffect");
        int icha = 0;
        int icha_sum = 0;
        for (int k = 0; k < 7; k++)
        {
            Transform childs = goods_list.transform.Find("goods_list_item_" + k.ToString());
            sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
            string strTemp = childs.Find("goods_name").GetComponent<Text>().text;
            int goods_num = int.Parse(childs.Find("goods_num").GetComponent<Text>().text);
            int DJ = int.Parse(childs.Find("goods_price").gameObject.GetComponent<Text>().text);
            int iCostTemp = goods_num * DJ;
            // icha is the total if this row were added. A row that does not fit gets its own coins
            // tip, but later rows are still tried. With 100 coins and rows costing 60, 50 and 30,
            // rows 0 and 2 are bought for 90 and row 1 shows the tip. A zero-quantity row costs
            // nothing and counts as bought.
            icha = icha_sum + iCostTemp;
            if (MainData.iCoinsNum - icha >= 0)
            {
                icha_sum += iCostTemp;
                // Hides all four action buttons of each committed row.
                childs.Find("bt_gm").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
                childs.Find("bt_qm").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
                childs.Find("bt_zm").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
                childs.Find("bt_qz").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
                GetComponent<RectTransform>().anchoredPosition = new Vector3(20000, 119, 0);

                int index = -1;
                int i;
                // This loop has no break, so the last of the seven kind names found in the row
                // name wins.
                for (i = 0; i < 7; i++)
                {
                    if (strTemp.IndexOf(MainData.m_sbqKind[i].sKindName) != -1)
                    {
                        index = i;
                    }
                }
                childs.Find("goods_num").GetComponent<Text>().text = "0";
                MainData.m_sbqKind[index].iCount = MainData.m_sbqKind[index].iCount + goods_num;
                // Only a row named exactly 平民 also feeds renshu, the civilian labels and
                // MainData.iWzpSd, and counts toward m_ibyCount; every other row counts toward
                // m_ibqCount.
                if (strTemp == "平民")
                {
                    int wzp_sd = int.Parse(num_p_wz.GetComponent<Text>().text);
                    int count_newwzp = wzp_sd + goods_num;
                    renshu.GetComponent<Text>().text = (int.Parse(renshu.GetComponent<Text>().text) + goods_num).ToString();
                    num_p_wz.GetComponent<Text>().text = (wzp_sd + goods_num).ToString();
                    num_p_by_wz.GetComponent<Text>().text = num_p_wz.GetComponent<Text>().text;
                    MainData.iWzpSd = count_newwzp;
                    UIEffect.m_ibyCount += goods_num;
                }
                else
                {
                    UIEffect.m_ibqCount += goods_num;
                }
                TouchManager.Canvas.SendMessage("ShowHideText");
            }
            else
            {
                m_AudioSource.clip = (AudioClip)Resources.Load("audio/error_1", typeof(AudioClip));
                m_AudioSource.Play();
                GameObject fly_tip = Instantiate(fly_tip_text);
                fly_tip.transform.SetParent(TouchManager.Canvas.transform);
                fly_tip.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                fly_tip.GetComponent<RectTransform>().anchoredPosition = new Vector3(27, -200, 0);
                fly_tip.GetComponent<Text>().text = "金币不够了!";
                TextMovedByDOTween movedText = fly_tip.GetComponent<TextMovedByDOTween>();
                movedText.fShowTime = 1;
                movedText.fcount = 1;

            }
        }
        // Coins are spent once for the whole batch: one FlyCoins with the negative sum and one
        // checkout sound, or nothing when no row cost anything.
        if (icha_sum > 0)
        {
            GameObject fly_coins = Instantiate(TouchManager.fly_coins_text);
            fly_coins.transform.SetParent(TouchManager.Canvas.transform);
            FlyCoins fc = fly_coins.GetComponent<FlyCoins>();
            fc.vFrom = new Vector3(Camera.main.transform.position.x, 5f, Camera.main.transform.position.z);
            fc.fValue = -icha_sum;
            fc.istep = 4;
            m_AudioSource.clip = (AudioClip)Resources.Load("audio/shouyin", typeof(AudioClip));
            m_AudioSource.Play();
        }
    }
    /// <summary>
    /// 招募士兵
    /// </summary>
    public void zm_click()
    {
        // Toggles the slider panel for recruiting from a goods row. It first pushes the four
        // soldier labels off-screen, because this layout uses only the slider and the cost
        // caption.
        SendMessage("StartEffect");
        adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 102, 0);
        adjustValue.transform.Find("wzp_txt").GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000, 102, 0);
        adjustValue.transform.Find("wzp_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000, 106, 0);
        adjustValue.transform.Find("sd_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 106, 0);

        sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
        RectTransform adjust_rect = adjustValue.GetComponent<RectTransform>();
        string strTemp = transform.parent.Find("goods_name").GetComponent<Text>().text;
        // Opens when the panel is hidden or was filled by cs_click. When an iOpen 1 handler filled
        // it, including this one, the click closes it.
        if (((Math.Round(adjust_rect.anchoredPosition.y) == 10000) || (iOpen == 2)))
        {
            sliderValue.ikind = -1;
            show_audio_open();
            int i;
            // At the first matching name, captures the kind id and both counts and copies
            // UIEffect.m_ibyCount into m_ibyCountTemp; nothing is captured if no name matches.
            for (i = 0; i < 7; i++)
            {
                if (strTemp.IndexOf(MainData.m_sbqKind[i].sKindName) != -1)
                {
                    sliderValue.ibqKindId = i;
                    sliderValue.ibqCountTemp = MainData.m_sbqKind[i].iCount;
                    sliderValue.iSdCountTemp = MainData.m_sSoldierKind[i].iCount;
                    UIEffect.m_ibyCountTemp = UIEffect.m_ibyCount;
                    break;
                }
            }
            // The slider runs from 0 to the row's goods_num. The current renshu, civilian and coin
            // totals and the unit price are copied into sliderValue beforehand.
            sliderValue.irsTemp = int.Parse(renshu.GetComponent<Text>().text);
            iOpen = 1;
            GameObject gbNumText = transform.parent.Find("goods_num").gameObject;
            GameObject.Find("ToValue").GetComponent<Text>().text = gbNumText.GetComponent<Text>().text;
            sliderValue.slider.maxValue = int.Parse(gbNumText.GetComponent<Text>().text);
            sliderValue.iglbp_wzp = int.Parse(num_p_wz.GetComponent<Text>().text);
            sliderValue.icoin_num = MainData.iCoinsNum;
            sliderValue.idj = int.Parse(transform.parent.Find("goods_price").gameObject.GetComponent<Text>().text);
            sliderValue.gbNumText = gbNumText;
            sel_value.GetComponent<Text>().text = "招募花费:0";
            sliderValue.slider.value = 0;
            // The kind_id text indexes m_sInfor directly, so only 0 to 6 give a blurb.
            int kind_id = int.Parse(transform.parent.Find("kind_id").gameObject.GetComponent<Text>().text);
            adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y - 237, 0);
            infor_bq.GetComponent<Text>().text = m_sInfor[kind_id];
            // Picks the side from the row's y plus the list's scroll offset, which replaces the y
            // set just above. Above -420 the panel goes below at rowY + 137 + listY; otherwise it
            // goes above at rowY + 604 + listY. A row at -300 in an unscrolled list lands at -163,
            // and a row at -500 lands at 104.
            if (transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y + goods_list.GetComponent<RectTransform>().anchoredPosition.y > -420)
            {
                Sprite p = Resources.Load("image/back_adjust_down", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -144, 0);
                close_plane.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, -138, 0);
                sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(130, 120, 0);
                adjust_rect.anchoredPosition = new Vector3(-16, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y + 137 + goods_list.GetComponent<RectTransform>().anchoredPosition.y, 0);
            }
            else
            {
                Sprite p = Resources.Load("image/back_adjust_up", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 105, 0);
                close_plane.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, 137, 0);
                sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(130, -132, 0);
                adjust_rect.anchoredPosition = new Vector3(-16, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y + 604 + goods_list.GetComponent<RectTransform>().anchoredPosition.y, 0);
            }
            sliderValue.ikind = 5;
        }
        else
        {
            show_audio_close();
            iOpen = 0;
            adjust_rect.anchoredPosition = new Vector3(0, 10000, 0);
        }
    }
    /// <summary>
    /// 购买士兵
    /// </summary>
    public void gm_click()
    {
        // Same as zm_click, but for buying weapons: it copies UIEffect.m_ibqCount instead, shows a
        // buy-cost caption, sets mode 3, and plays no sound when it closes.
        SendMessage("StartEffect");
        adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 102, 0);
        adjustValue.transform.Find("wzp_txt").GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000, 102, 0);
        adjustValue.transform.Find("wzp_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(-2000, 106, 0);
        adjustValue.transform.Find("sd_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 106, 0);


        RectTransform adjust_rect = adjustValue.GetComponent<RectTransform>();
        string strTemp = transform.parent.Find("goods_name").GetComponent<Text>().text;
        if (((Math.Round(adjust_rect.anchoredPosition.y) == 10000) || (iOpen == 2)))
        {
            sliderValue.ikind = -1;
            show_audio_open();
            int i;
            for (i = 0; i < 7; i++)
            {
                if (strTemp.IndexOf(MainData.m_sbqKind[i].sKindName) != -1)
                {
                    sliderValue.ibqKindId = i;
                    sliderValue.ibqCountTemp = MainData.m_sbqKind[i].iCount;
                    sliderValue.iSdCountTemp = MainData.m_sSoldierKind[i].iCount;
                    UIEffect.m_ibqCountTemp = UIEffect.m_ibqCount;
                    break;
                }
            }
            iOpen = 1;
            GameObject gbNumText = transform.parent.Find("goods_num").gameObject;
            GameObject.Find("ToValue").GetComponent<Text>().text = gbNumText.GetComponent<Text>().text;
            sliderValue.slider.maxValue = int.Parse(gbNumText.GetComponent<Text>().text);
            sliderValue.iglbp_wzp = int.Parse(num_p_wz.GetComponent<Text>().text);
            sliderValue.icoin_num = MainData.iCoinsNum;
            sliderValue.idj = int.Parse(transform.parent.Find("goods_price").gameObject.GetComponent<Text>().text);
            sliderValue.gbNumText = gbNumText;
            sel_value.GetComponent<Text>().text = "购买花费:0";
            sliderValue.slider.value = 0;
            int kind_id = int.Parse(transform.parent.Find("kind_id").gameObject.GetComponent<Text>().text);
            adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y - 237, 0);
            infor_bq.GetComponent<Text>().text = m_sInfor[kind_id];
            if (transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y + goods_list.GetComponent<RectTransform>().anchoredPosition.y > -420)
            {
                Sprite p = Resources.Load("image/back_adjust_down", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -144, 0);
                close_plane.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, -138, 0);
                sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(130, 120, 0);
                adjust_rect.anchoredPosition = new Vector3(-16, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y + 137 + goods_list.GetComponent<RectTransform>().anchoredPosition.y, 0);
            }
            else
            {
                Sprite p = Resources.Load("image/back_adjust_up", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 105, 0);
                close_plane.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, 137, 0);
                sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(130, -132, 0);
                adjust_rect.anchoredPosition = new Vector3(-16, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y + 604 + goods_list.GetComponent<RectTransform>().anchoredPosition.y, 0);
            }
            Debug.Log(goods_list.GetComponent<RectTransform>().anchoredPosition);
            sliderValue.ikind = 3;
        }
        else
        {
            iOpen = 0;
            adjust_rect.anchoredPosition = new Vector3(0, 10000, 0);
        }
    }
    /// <summary>
    /// 详细武器库存兵
    /// </summary>
    public void xxbq_click()
    {
        // Toggles the panel for a soldier row and shows the matching weapon stock. Guide step 3
        // sends guide_3_bt before anything else.
        if (Main.iGuide == 3)
        {
            Main.guide.SendMessage("guide_3_bt");
        }
        SendMessage("StartEffect");
        sel_value.GetComponent<RectTransform>().anchoredPosition = new Vector3(2000, 119, 0);
        RectTransform adjust_rect = adjustValue.GetComponent<RectTransform>();
        string strTemp = transform.parent.Find("bq_name").GetComponent<Text>().text;
        if (((Math.Round(adjust_rect.anchoredPosition.y) == 10000) || (iOpen == 2)))
        {
            show_audio_open();
            sliderValue.ikind = -1;
            int k;
            // Matches against soldier kind names here, then takes both counts at that index.
            for (k = 0; k < 6; k++)
            {
                if (strTemp.IndexOf(MainData.m_sSoldierKind[k].sKindName) != -1)
                {
                    sliderValue.ibqKindId = k;
                    sliderValue.ibqCountTemp = MainData.m_sbqKind[k].iCount;
                    sliderValue.iSdCountTemp = MainData.m_sSoldierKind[k].iCount;
                    break;
                }
            }
            iOpen = 1;
            GameObject gbNumText = transform.parent.Find("bq_num").gameObject;
            GameObject.Find("ToValue").GetComponent<Text>().text = gbNumText.GetComponent<Text>().text;
            sliderValue.slider.maxValue = int.Parse(gbNumText.GetComponent<Text>().text);
            // Unlike zp_click, both pool counts come from the num_p_by_ labels.
            sliderValue.iglbp_yzp = int.Parse(num_p_by_yz.GetComponent<Text>().text);

            sliderValue.iglbp_wzp = int.Parse(num_p_by_wz.GetComponent<Text>().text);

            sliderValue.gbNumText = gbNumText;
            sliderValue.slider.value = 0;

            adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(132, 75, 0);
            adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y - 237, 0);
            // Each caption names the weapon stock for the soldier kind, so 步 rows show the blade
            // stock and 骑 rows the horse stock.
            if (strTemp.IndexOf("步") != -1)
            {
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "库存大刀：          把";
                infor_bq.GetComponent<Text>().text = m_sInfor[0];
            }
            if (strTemp.IndexOf("矛") != -1)
            {
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "库存长矛：          支";
                infor_bq.GetComponent<Text>().text = m_sInfor[1];
            }
            if (strTemp.IndexOf("弓") != -1)
            {
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "库存弓箭：          把";
                infor_bq.GetComponent<Text>().text = m_sInfor[2];
            }
            if (strTemp.IndexOf("骑") != -1)
            {
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "库存战马：          匹";
                infor_bq.GetComponent<Text>().text = m_sInfor[3];
            }
            // Same side flip as zp_click, but sd_kind and sd_num sit on the right and the civilian
            // pair on the left.
            if ((strTemp.IndexOf("投") != -1) || (strTemp.IndexOf("盾") != -1))
            {
                infor_bq.GetComponent<Text>().text = m_sInfor[5];
                Sprite p = Resources.Load("image/back_adjust_up", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y + 237, 0);
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 104, 0);
                close_plane.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, 137, 0);
                adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(138, -125, 0);
                adjustValue.transform.Find("wzp_txt").GetComponent<RectTransform>().anchoredPosition = new Vector3(-150, -125, 0);
                adjustValue.transform.Find("wzp_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(-338, -120, 0);
                adjustValue.transform.Find("sd_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(192, -120, 0);
            }
            else
            {
                Sprite p = Resources.Load("image/back_adjust_down", typeof(Sprite)) as Sprite;
                adjustValue.GetComponent<Image>().sprite = p;
                adjust_rect.anchoredPosition = new Vector3(-5.38f, transform.parent.transform.GetComponent<RectTransform>().anchoredPosition.y - 237, 0);
                adjustValue.transform.Find("sd_kind").GetComponent<RectTransform>().anchoredPosition = new Vector3(138, 102, 0);
                adjustValue.transform.Find("wzp_txt").GetComponent<RectTransform>().anchoredPosition = new Vector3(-150, 102, 0);
                adjustValue.transform.Find("wzp_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(-338, 106, 0);
                adjustValue.transform.Find("sd_num").GetComponent<RectTransform>().anchoredPosition = new Vector3(192, 106, 0);
                infor_bq.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -140, 0);
                close_plane.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, -138, 0);

            }
            if (strTemp.IndexOf("盾") != -1)
            {
                adjustValue.transform.Find("sd_kind").GetComponent<Text>().text = "库存盾牌：          面";
                infor_bq.GetComponent<Text>().text = m_sInfor[4];
            }
            adjustValue.transform.Find("wzp_num").GetComponent<Text>().text = MainData.iWzpSd.ToString();
            // sd_num shows the weapon stock ibqCountTemp here, where zp_click shows the soldier
            // count.
            adjustValue.transform.Find("sd_num").GetComponent<Text>().text = sliderValue.ibqCountTemp.ToString();
            sliderValue.ikind = 4;
        }
        else
        {
            // Closing restores the hidden marker and resets iOpen, as in the other toggles.
            show_audio_close();
            iOpen = 0;
            adjust_rect.anchoredPosition = new Vector3(0, 10000, 0);
        }
    }
}
