using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// The hero list (on HeroList, like tool_list on ToolList). When m_bUpdateList is set (MainData.Start,
/// HeroSelUI after a capture) it fills hero_list_item_N from MainData.m_iHeroIDList / m_sHeroDate,
/// or shows "txt_no_hero" while no hero is owned. Its own children txt_no_hero and "Scroll View_hero"
/// are found below this object, since goods_list also finds a "Scroll View_hero" by name.
/// </summary>
public class hero_list : MonoBehaviour {

    public static bool m_bUpdateList = false;

    void Update()
    {
        if (m_bUpdateList)
        {
            m_bUpdateList = false;

            if (MainData.m_iHeroIDList.Count > 0)
            {
                transform.Find("txt_no_hero").GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 0);
                transform.Find("Scroll View_hero").GetComponent<RectTransform>().anchoredPosition = new Vector2(2, -79);

                GameObject gbPrefab = GameObject.Find("hero_list_item_0");
                if (gbPrefab != null)
                {
                    GameObject gbHeroList = GameObject.Find("hero_list");
                    gbHeroList.GetComponent<RectTransform>().sizeDelta = new Vector2(625, MainData.m_iHeroIDList.Count * 138);

                    for (int i = 0; i < MainData.m_iHeroIDList.Count; i++)
                    {
                        int id = MainData.m_iHeroIDList[i];

                        // a refill after a capture reuses the rows already made
                        Transform tItem = gbHeroList.transform.Find("hero_list_item_" + i.ToString());
                        GameObject gb = tItem ? tItem.gameObject : Object.Instantiate(gbPrefab);
                        gb.name = "hero_list_item_" + i.ToString();
                        gb.transform.SetParent(gbHeroList.transform);
                        gb.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                        gb.transform.Find("hero_name").GetComponent<Text>().text = MainData.m_sHeroDate[id].sName;
                        gb.transform.Find("hero_lv").GetComponent<Text>().text = MainData.m_sHeroDate[id].iLevel.ToString();
                        gb.transform.Find("hero_weili").GetComponent<Text>().text = MainData.m_sHeroDate[id].iweili.ToString();
                        gb.transform.Find("hero_fangyu").GetComponent<Text>().text = MainData.m_sHeroDate[id].iFangyu.ToString();
                        gb.transform.Find("hero_infor").GetComponent<Text>().text = MainData.m_sHeroDate[id].sjn_infor;

                        Sprite sp = Resources.Load("image/hero/hero_icon_" + id.ToString(), typeof(Sprite)) as Sprite;
                        gb.transform.Find("hero_icon").GetComponent<Image>().sprite = sp;
                    }
                }
            }
            else
            {
                transform.Find("txt_no_hero").GetComponent<RectTransform>().anchoredPosition = new Vector2(-4, -80);
                transform.Find("Scroll View_hero").GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 0);
            }
        }
    }
}
