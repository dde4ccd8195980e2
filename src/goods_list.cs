/*
 * Runs the shop goods list and its refresh countdown. Start fills m_iGoodsIDList with a fixed set
 * of IDs, caches scene objects by name and loads the countdown length. Each second of accumulated
 * time, Update shows the counter and lowers it by one. When the counter goes below 0, it stops
 * counting, swaps the timer panel for the refresh button and triggers a refresh if every row is
 * out of stock. When the static m_bUpdateList flag is raised, the rows are rebuilt from random
 * goods: goods_list_item_0 is kept as a template, and the clones from the last build are
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class goods_list : MonoBehaviour {

    public bool m_bStartCount = true;
    /// <summary>
    /// Countdown in whole seconds, shown as mm:ss and lowered once per second.
    /// </summary>
    private int iCountRefreh = 10;
    /// <summary>
    /// Holds only the cloned rows (row 0 is the template), so a rebuild can destroy them; this caps
    /// the clones at 20.
    /// </summary>
    private GameObject[] gbItem = new GameObject[20];
    public static bool m_bUpdateList = false;

    float fCountGoods = 0;
    public GameObject gbTime;

    GameObject gbParent;
    GameObject infor_sp_time;
    public static GameObject bt_refreshgoods;
    GameObject ScrollView_hero;
    GameObject bt_qm_top;
    // Use this for initialization
    void Start () {

       // Seeded IDs in display order, duplicates included; these are used before any random
       // rebuild happens.
       gbTime = GameObject.Find("refreshTime");
        MainData.m_iGoodsIDList.Add(1);
        MainData.m_iGoodsIDList.Add(4);
        MainData.m_iGoodsIDList.Add(5);
        MainData.m_iGoodsIDList.Add(2);
        MainData.m_iGoodsIDList.Add(6);
        MainData.m_iGoodsIDList.Add(2);

        MainData.m_iGoodsIDList.Add(0);

        MainData.m_iGoodsIDList.Add(2);
        MainData.m_iGoodsIDList.Add(2);


        gbParent = GameObject.Find("goods_list");

        infor_sp_time= GameObject.Find("infor_sp_time");

        bt_refreshgoods = GameObject.Find("bt_refreshgoods");

        ScrollView_hero= GameObject.Find("Scroll View_hero");

        bt_qm_top= GameObject.Find("bt_qm_top");


        iCountRefreh = MainData.iTimeRefreshGoods;
    }

    /// <summary>
    /// Formats seconds as minutes and seconds without hours; 3725 gives h = 1, m = 2, s = 5 and
    /// returns "02:05".
    /// </summary>
    string GetTime(float time)
    {
        float h = Mathf.FloorToInt(time / 3600);
        float m = Mathf.FloorToInt(time / 60 - h * 60);
        float s = Mathf.FloorToInt(time-m*60- h * 3600);
        return m.ToString("00") + ":" + s.ToString("00");
    }

    void Update()
    {
        if (m_bStartCount)
        {

            fCountGoods += Time.deltaTime;
            // One tick per accumulated second; the leftover fraction is dropped when the timer
            // resets to 0.
            if (fCountGoods > 1)
            {
                fCountGoods = 0;
                // With a start of 10, the display shows 10 down to 00:00; the next tick, at -1,
                // takes this branch.
                if (iCountRefreh < 0)
                {
                    bool bSoldOut = true;
                    // Checks rows 0 to 6 by name; each row must exist and hold an integer stock
                    // text, or Find or int.Parse fails.
                    for (int i = 0; i < 7; i++)
                    {
                        Transform tr = gbParent.transform.Find("goods_list_item_" + i.ToString());
                        string strName = tr.Find("goods_name").GetComponent<Text>().text;
                        int iNum = int.Parse(tr.Find("goods_num").GetComponent<Text>().text);
                        if (iNum != 0)
                        {
                            bSoldOut = false;
                        }
                    }

                    infor_sp_time.GetComponent<RectTransform>().anchoredPosition= new Vector2(-1000, 0);
                    bt_refreshgoods.GetComponent<RectTransform>().anchoredPosition= new Vector2(248, 800);
                    bt_qm_top.GetComponent<RectTransform>().anchoredPosition = new Vector2(265.66f, 443);

                    iCountRefreh = MainData.iTimeRefreshGoods;
                    m_bStartCount = false;
                    if (bSoldOut)
                    {
                        // The refresh runs automatically only when every checked row shows 0
                        // stock.
                        bt_refreshgoods.SendMessage("reFreshGoods_Click");
                    }
                }
                gbTime.GetComponent<Text>().text = GetTime(iCountRefreh);
                iCountRefreh--;
            }
        }

        if (m_bUpdateList == true)
        {
            m_bStartCount = true;
            m_bUpdateList = false;

            // Rebuild: old IDs are cleared, and the clones from the last build are destroyed
            // children first.
            MainData.m_iGoodsIDList.Clear();

            //删除物品
            for (int i = 0; i < MainData.iRefreshGoodsNum; i++)
            {
                if (gbItem[i])
                {
                    for (int j = gbItem[i].transform.childCount - 1; j >= 0; j--)
                    {
                        DestroyImmediate(gbItem[i].transform.GetChild(j).gameObject);
                    }
                    DestroyImmediate(gbItem[i].gameObject);
                }
            }

            for (int i = 0; i < MainData.iRefreshGoodsNum; i++)
            {
                // Integer Random.Range excludes its max, giving IDs 0 to 6; goods tagged
                // "toushiji" are drawn again, and repeats are allowed.
                int iGoodsId = Random.Range(0, 7);

                if (MainData.m_sGoodsDate[iGoodsId].sTagName == "toushiji")
                {
                    i--;
                }
                else
                {
                    if (MainData.m_sGoodsDate[iGoodsId].sTagName == "pingmin")
                    {
                        // Stock ranges are 8+s to 17+s for "pingmin" and 5+s to 9+s otherwise,
                        // where s is iScalNumbq.
                        MainData.m_sGoodsDate[iGoodsId].inum = Random.Range(8+MainData.iScalNumbq, 18 + MainData.iScalNumbq);
                    }
                    else
                    {
                        MainData.m_sGoodsDate[iGoodsId].inum = Random.Range(5+MainData.iScalNumbq, 10 + MainData.iScalNumbq);
                    }

                    // Stock is stored per ID, so two rows with the same ID both show the stock
                    // from that ID's last draw.
                    MainData.m_iGoodsIDList.Add(iGoodsId);
                }
                
            }

            if (MainData.m_iGoodsIDList.Count > 0)
            {

                
                GameObject gb = GameObject.Find("goods_list_item_0");
                if (gb)
                {

                    // Content height is 143 per row, so 6 rows give 858.
                    gbParent.GetComponent<RectTransform>().sizeDelta = new Vector2(625, MainData.m_iGoodsIDList.Count * 143);

                    int iPos = 0;
                    for (int i = 0; i < MainData.m_iGoodsIDList.Count; i++)
                    {
                        int ID = MainData.m_iGoodsIDList[i];

                        GameObject gbGoods;
                        if (i == 0)
                        {
                            // Row 0 reuses the scene object and the other rows are its clones, so
                            // the template always stays named goods_list_item_0 for the next Find.
                            gbGoods = gb;
                        }
                        else
                        {
                            gbGoods = Instantiate(gb);
                        }
                        gbGoods.name = "goods_list_item_" + i.ToString();
                        gbGoods.transform.SetParent(gbParent.transform);
                        gbGoods.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                        gbGoods.transform.Find("goods_num").GetComponent<Text>().text = MainData.m_sGoodsDate[ID].inum.ToString();
                        gbGoods.transform.Find("goods_name").GetComponent<Text>().text = MainData.m_sGoodsDate[ID].sName;
                        gbGoods.transform.Find("goods_price").GetComponent<Text>().text = MainData.m_sGoodsDate[ID].iPrice.ToString();
                        gbGoods.transform.Find("kind_id").GetComponent<Text>().text = ID.ToString();


                        Sprite sprite = Resources.Load("image/bg_icon_" + MainData.m_sGoodsDate[ID].sTagName, typeof(Sprite)) as Sprite;

                        gbGoods.transform.Find("bq_head_icon").GetComponent<Image>().sprite = sprite;


                        // ID 6 shows the bt_qz and bt_zm buttons with its own label; the other
                        // goods show bt_gm and bt_qm instead. Hidden buttons are moved off screen.
                        if (ID == 6)
                        {
                            gbGoods.transform.Find("bt_qz").GetComponent<RectTransform>().anchoredPosition = new Vector2(355, -1);

                            gbGoods.transform.Find("bt_zm").GetComponent<RectTransform>().anchoredPosition = new Vector2(205, -1);

                            gbGoods.transform.Find("bt_gm").GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 0);
                            gbGoods.transform.Find("bt_qm").GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 0);

                            gbGoods.transform.Find("bq_kc").GetComponent<Text>().text = "名额";
                        }
                        else
                        {
                            gbGoods.transform.Find("bt_gm").GetComponent<RectTransform>().anchoredPosition = new Vector2(205, -1);
                            gbGoods.transform.Find("bt_qm").GetComponent<RectTransform>().anchoredPosition = new Vector2(355, -1);

                            gbGoods.transform.Find("bt_zm").GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 0);
                            gbGoods.transform.Find("bt_qz").GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, -1);
                            gbGoods.transform.Find("bq_kc").GetComponent<Text>().text = "库存";
                        }


                        // Clones are stored from index 0 up, and the template is never stored, so
                        // the next rebuild won't destroy it.
                        if (i != 0)
                        {
                            gbItem[iPos] = gbGoods;
                            iPos++;
                        }
                    }

                    bt_qm_top.GetComponent<RectTransform>().anchoredPosition = new Vector2(265.66f, 443);
                }
            }
            else
            {
                // With no goods drawn, the scroll view is moved off screen.
                ScrollView_hero.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 0);
            }
        }
    }
}
