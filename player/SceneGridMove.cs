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
        main.m_Fade = fadeIn;

        var donotdes = O("donotdes");
        donotdes.AddComponent<MainData>();
        donotdes.AddComponent<json>();
        donotdes.AddComponent<jsonGlb>();
        donotdes.AddComponent<JsonMapBase>();
        donotdes.AddComponent<AdService>();

        O("CubeManGroup").AddComponent<AudioSource>();
        Guide(canvas);

        // the city menus: their buttons (enter a stage, scout, fight, back) are wired to city_button_click
        foreach (var menu in new[] { "city_sel_menu_red", "city_sel_menu_blue" })
            O(menu, canvas).AddComponent<city_button_click>();
        foreach (var item in new[] { "Map_item_red", "Map_item_blue", "Map_item_gray" })
            O(item, map0, 10000).AddComponent<entercheckpoint>();
        // the bottom bar's buttons (lists, grid tools, shop refresh) are wired to UIChangeFk
        O("bt_refreshgoods", canvas).AddComponent<UIChangeFk>();
        WorldMap(canvas);
        Grid(canvas);
        Lists(canvas);
    }

    // the world map's own objects (cities, production, city menu, minimap)
    static void WorldMap(GameObject canvas)
    {
    }
}
