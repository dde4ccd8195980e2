// Stand-in for the ad service (not rebuilt, not the game's code): it sits on donotdes, where the ad
// buttons send OnClick_0/1/2 (fightfinish.ad_0/1/2, Main.AD_2), plays the rewarded ad at once and hands
// the game its own reward path: MainData.iAdsKind, the AdsBack panel on screen and StartEffect to its
// rotaFla (scaleADGUiEffect after a fight, scaleADGUiEffect_grid in the grid); a fight lost on time gets
// its three more minutes (fightbackmainmap.reenterFight_time on the ad button ads_re_fight_time).
using UnityEngine;

public class AdService : MonoBehaviour
{
    // a fight lost (ads_re_fight_0): +100 reinforcements and the fight goes on
    void OnClick_0() => Rewarded(fightfinish.AdsBack, 0);
    // a fight won (ads_re_gd3): triple coins
    void OnClick_1() => Rewarded(fightfinish.AdsBack, 3);
    // in the grid: +100 soldiers; a fight lost on time (ads_re_fight_time): three more minutes
    void OnClick_2()
    {
        if (Main.AdsBack) Rewarded(Main.AdsBack, 2);
        else GameObject.Find("ads_re_fight_time").SendMessage("reenterFight_time");
    }

    static void Rewarded(GameObject adsBack, int kind)
    {
        MainData.iAdsKind = kind;
        adsBack.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        adsBack.transform.Find("rotaFla").SendMessage("StartEffect");
    }
}
