/*
 * Rebuilds the tool list UI on the frame after the static m_bUpdateList flag is set. Ids come from
 * MainData.m_iToolIDList and details from MainData.m_sToolDate. With tools, it hides the
 * empty-list text, shows the scroll view and fills one row per id, using tool_list_item_0 as the
 * first row and as the template for the rest; with none, it does the reverse.
 */
using UnityEngine.UI;
using UnityEngine;

public class tool_list : MonoBehaviour {

	// Use this for initialization
    public static bool m_bUpdateList = false;
	void Start () {
		
	}
	
	// Update is called once per frame
    void Update()
    {
        if (m_bUpdateList)
        {

            m_bUpdateList = false;

            if (MainData.m_iToolIDList.Count > 0)
            {
                GameObject gbText = GameObject.Find("txt_no_tool");
                gbText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 0);

                GameObject gbScroll = GameObject.Find("Scroll View_tool");
                gbScroll.GetComponent<RectTransform>().anchoredPosition = new Vector2(2, -79);

                GameObject gbPrefab = GameObject.Find("tool_list_item_0");
                // GameObject.Find only returns active objects, so a missing or inactive template
                // row leaves the rows unfilled.
                if (gbPrefab != null)
                {


                    GameObject gbEquipList = GameObject.Find("tool_list");
                    // The content height is 138 units per row; for example, 3 tools give 414.
                    gbEquipList.GetComponent<RectTransform>().sizeDelta = new Vector2(625, MainData.m_iToolIDList.Count * 138);


                    for (int i = 0; i < MainData.m_iToolIDList.Count; i++)
                    {
                        int id = MainData.m_iToolIDList[i];

                        GameObject gb;
                        if (i == 0)
                        {
                            gb = gbPrefab;
                        }
                        else
                        {
                            // a second fill reuses the rows already made
                            Transform tItem = gbEquipList.transform.Find("tool_list_item_" + i.ToString());
                            // A new row copies the template, including its texts and icon, until
                            // they are overwritten below.
                            gb = tItem ? tItem.gameObject : Object.Instantiate(gbPrefab);
                        }
                        gb.name = "tool_list_item_" + i.ToString();
                        gb.transform.SetParent(gbEquipList.transform);
                        // SetParent keeps the world transform by default, which can alter the
                        // local scale, so the scale is reset to 1.
                        gb.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);


                        ///display
                        Text txt = gb.transform.Find("tool_num").GetComponent<Text>();
                        txt.text = MainData.m_sToolDate[id].inum.ToString();


                        txt = gb.transform.Find("tool_name").GetComponent<Text>();
                        txt.text = MainData.m_sToolDate[id].sName;

                        txt = gb.transform.Find("tool_infor").GetComponent<Text>();
                        txt.text = (MainData.m_sToolDate[id].sInfor);

                        // Resources.Load returns null when no icon exists for the id, which leaves
                        // the row without a sprite.
                        Sprite sp = Resources.Load("image/tools/tool_icon_" + id.ToString(), typeof(Sprite)) as Sprite;

                        Image imgEquipIcon = gb.transform.Find("tool_icon").GetComponent<Image>();
                        imgEquipIcon.sprite = sp;

                    }

                }
            }
            else
            {

                GameObject gbText = GameObject.Find("txt_no_tool");
                gbText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-4, -80);

                GameObject gbScroll = GameObject.Find("Scroll View_tool");
                gbScroll.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 0);
            }
        }
    }
}
