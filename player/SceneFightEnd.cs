// The scene table, part: fightscenes' end of a fight (results, pause menu, ad buttons)
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void FightEnd(GameObject canvas)
    {
        // the result panel (fightfinish; its buttons iknow and ad_0/1/2 are wired to it), parked until a
        // result shows: the stats, the XP and coin counters, the buttons to the map, to the wheel, the ads
        // (the ad for time carries its reward, reenterFight_time); a victory's first screen before it
        var result = O("fight_result", canvas, 10000);
        result.AddComponent<fightfinish>();
        O("mask_lay", result);
        var ext = O("win_infor_ext", O("result_bg", result));
        O("hp_icon", ext);
        O("gd_icon", ext);
        foreach (var b in new[] { "Back_MainMap_0", "fenpei_proud_0", "ads_re_fight_time" }) O(b, result).AddComponent<fightbackmainmap>();
        foreach (var b in new[] { "ads_re_fight_0", "ads_re_gd3" }) O(b, result);
        O("result_first", canvas);

        // the panel of a watched ad's reward: its pulse gives the reward (scaleADGUiEffect), its buttons
        // go on with the fight, to the wheel or to the map
        var ads = O("AdsBack", canvas, 10000);
        O("jiangli", ads).AddComponent<Text>();
        O("rotaFla", ads).AddComponent<scaleADGUiEffect>();
        foreach (var b in new[] { "ads_re_fight", "fenpei_proud_1", "Back_MainMap" }) O(b, ads).AddComponent<fightbackmainmap>();
        // the reward's counters (five soldier kinds, coins) and what flies to them
        var men = O("man_top", canvas, 10000);
        for (int i = 0; i < 5; i++) Pulse(O("jl_" + i, men));
        Pulse(O("coin_top", canvas, 10000));
        Pulse(O("fly_man_text_1", canvas, 10000)).AddComponent<FlyManJl>();
        var coins = O("fly_coins_text", canvas, 10000);
        coins.AddComponent<FlyCoinsJL>();
        coins.AddComponent<coins_amt>();

        // the pause button and its menu (city_sel_menu_red/blue) over a dark mask
        O("Close_fight", canvas).AddComponent<FightClose>();
        O("mask_black", canvas, -10000);
        // the fade on the way out (to the map, the wheel or the fight again)
        var fade = O("fade", canvas);
        var fadeOut = O("Directional Light").AddComponent<FadeInOut_fight>();
        fadeOut.rawImage = fade.AddComponent<RawImage>();
        fadeOut.rectTransform = (RectTransform)fade.transform;
    }
}
