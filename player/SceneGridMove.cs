// The scene table, part: gridmove, the scene of the world map and the grid: what both share, and the world map
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    // ---------- gridmove: the world map and the grid ----------
    static void GridMove()
    {
        Host.PixelsPerUnit = 16f;
        var canvas = Canvas();
        Camera(40);
        var cam = Host.Find("Main Camera");
        cam.AddComponent<TouchManager>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<AudioSource>();

        var maps = O("Maps", canvas);
        var map0 = O("Map_0", maps);
        O("Map_item_group", map0);
        O("productGroup", map0);
        var fade = O("fade", canvas);
        var fadeImage = fade.AddComponent<RawImage>();

        var backTer = O("back_ter");
        backTer.AddComponent<AudioSource>();
        var main = backTer.AddComponent<Main>();
        var fadeIn = backTer.AddComponent<FadeInOut>();
        fadeIn.rawImage = fadeImage;
        fadeIn.rectTransform = (RectTransform)fade.transform;
        fadeIn.fadeSpeed = 2f;
        main.m_Fade = fadeIn;

        // the game's data and saves; it lives on through the fights and the wheel (LoadNoRe, tag Global)
        var donotdes = O("donotdes");
        donotdes.tag = "Global";
        donotdes.AddComponent<LoadNoRe>();
        donotdes.AddComponent<MainData>();
        donotdes.AddComponent<json>();
        donotdes.AddComponent<jsonGlb>();
        donotdes.AddComponent<JsonMapBase>();
        donotdes.AddComponent<AdService>();

        O("CubeManGroup").AddComponent<AudioSource>();
        // the panel of a watched ad's reward (Main.AdsBack), parked off screen
        var ads = O("AdsBack", canvas, 10000);
        O("jiangli", ads).AddComponent<Text>();
        var rota = O("rotaFla", ads);
        rota.AddComponent<AudioSource>();
        rota.AddComponent<scaleADGUiEffect_grid>();
        // the reward's soldier kinds and the number that flies up to them
        var men = O("man_top", canvas, 10000);
        for (int i = 0; i < 5; i++) Pulse(O("jl_" + i, men));
        Pulse(O("fly_man_text_1", canvas, 10000)).AddComponent<FlyManJl>();
        // the flyers that the game clones: a picked-up soldier, a tip, coins, the hp lost
        O("sp_main_icon", canvas, 10000).AddComponent<FlyText>();
        TipTemplate(O("fly_tip_text", canvas, 10000));
        O("fly_coins_text", canvas, 10000).AddComponent<FlyCoins>();
        O("fly_hp_text", canvas, 10000).AddComponent<flyhp>();
        Guide(canvas);

        // the city menus: their buttons (enter a stage, scout, fight, back) are wired to city_button_click
        foreach (var menu in new[] { "city_sel_menu_red", "city_sel_menu_blue" })
            Pulse(O(menu, canvas)).AddComponent<city_button_click>();
        foreach (var item in new[] { "Map_item_red", "Map_item_blue", "Map_item_gray" })
            Pulse(O(item, map0, 10000)).AddComponent<entercheckpoint>();
        // the bottom bar's buttons (lists, grid tools, shop refresh) are wired to UIChangeFk
        Pulse(O("bt_refreshgoods", canvas)).AddComponent<UIChangeFk>();
        WorldMap(canvas);
        Grid(canvas);
        Lists(canvas);
    }

    // the world map's own objects (cities, production, city menu, minimap)
    static void WorldMap(GameObject canvas)
    {
        var map0 = canvas.transform.Find("Maps/Map_0").gameObject;
        // the map image pans under one finger (map_op) and is a button that closes the city menus
        map0.AddComponent<map_op>();
        // the product bubble that json.freshProu clones into productGroup as gbsubPro_<MapId>
        var product = O("product", map0, 10000);
        product.AddComponent<proudct_effect>();
        O("num_sd_icon", canvas).AddComponent<scaleUiEffect>();

        // the city menus' parts whose lookups must find the menu's own child; the scout button in the
        // red menu, with its price
        var red = Host.Find("city_sel_menu_red");
        O("citan_infor_sd", red);
        O("citan_infor_sd", Host.Find("city_sel_menu_blue"));
        var scout = O("citangroup", red);
        O("num", O("cthuafei", scout)).AddComponent<Text>().text = "50";

        // renaming an owned city: the panel that Main parks and NameCity hides
        Pulse(O("NameForCity", O("mask_black_name", canvas))).AddComponent<NameCity>();
        // the minimap's size toggle sits on its mask, the rounded map image in it
        var mask = O("MapMask", canvas, 195, -342);
        mask.AddComponent<MapOp>();
        O("Map", mask).AddComponent<UIRoundedRawImage>();
    }
}
