// The scene table, part: gridmove's lists, shop, slider, level bar and bag
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void Lists(GameObject canvas)
    {
        // the slider popup that the list rows open; UIChangeFk moves it into the list shown
        var adjust = O("adjustValue", canvas, 0, 10000);
        foreach (var n in new[] { "sd_kind", "wzp_txt", "wzp_num", "sd_num", "ToValue", "sel_value", "infor_bq" }) O(n, adjust);
        O("close_plane", adjust).AddComponent<HideSilder>();
        var slider = O("Slider", adjust);
        slider.AddComponent<Slider>();
        slider.AddComponent<sliderValue>();

        // each row button that a player presses carries manageWarp (the button is wired to its own object)
        void Button(string name, GameObject parent) => Pulse(O(name, parent)).AddComponent<manageWarp>();
        void Row(string name, GameObject list, int i, string kind, string tag, params string[] buttons)
        {
            var row = O(name, list, 0, -143 * i);
            var label = O("bq_name", row);
            label.tag = tag;
            label.AddComponent<Text>().text = kind;
            O("bq_num", row).AddComponent<Text>().text = "0";
            foreach (var b in buttons) Button(b, row);
        }

        // the armoury: weapons in store; equip (zp) or sell (cs) through the slider, equip all (qbzp)
        var warp = Pulse(O("warpList", canvas));
        string[] weapons = { "大刀", "长矛", "弓箭", "战马", "盾牌" };
        for (int i = 0; i < weapons.Length; i++) Row("List_item_bq_" + i, warp, i, weapons[i], "bq_name", "bt_zp", "bt_cs");
        Button("bt_qbzp", warp);
        Button("bt_close_bq", warp);

        // the barracks: soldiers by kind; unequip (xxbq) through the slider; row 4 the catapults (jsonGlb)
        var soldiers = Pulse(O("soldierList", canvas));
        string[] kinds = { "步兵", "矛兵", "弓箭", "骑兵", "投石车", "盾兵" };
        for (int i = 0; i < kinds.Length; i++) Row("List_item_by_" + i, soldiers, i, kinds[i], "sd_name", "bt_xx");
        Button("bt_close_by", soldiers);

        // the shop: goods_list fills goods_list_item_0 and its clones; buy (gm) / recruit (zm) through the
        // slider, buy a row (qm) / recruit a row (qz), buy everything (bt_qm_top)
        var shop = Pulse(O("bqShopList", canvas));
        var goods = O("goods_list", shop);
        goods.AddComponent<goods_list>();
        var item = O("goods_list_item_0", goods);
        foreach (var n in new[] { "goods_name", "goods_num", "goods_price", "kind_id", "bq_kc" }) O(n, item).AddComponent<Text>();
        foreach (var b in new[] { "bt_gm", "bt_qm", "bt_zm", "bt_qz" }) Button(b, item);
        O("refreshTime", shop);
        O("infor_sp_time", shop);
        Button("bt_qm_top", shop);
        Button("bt_close_sp", shop);

        // the tool and hero lists, filled by their scripts from MainData
        var tools = Pulse(O("ToolList", canvas));
        tools.AddComponent<tool_list>();
        O("tool_list_item_0", O("tool_list", O("Scroll View_tool", tools)));
        var heroes = O("HeroList", canvas);
        heroes.AddComponent<hero_list>();
        O("hero_list_item_0", O("hero_list", O("Scroll View_hero", heroes)));

        // the level bar and the bag capacity
        var bar = O("HP_back", canvas);
        bar.AddComponent<hp_manage>();
        O("HP_center", bar).AddComponent<Image>();
        O("Lv_num_dt", bar);
        var bag = O("bag", canvas);
        bag.AddComponent<bagrongliang>();
        O("bag_Value", bag);
    }
}
