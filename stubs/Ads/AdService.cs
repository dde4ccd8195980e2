// Stand-in for the ad service (not rebuilt, not the game's code): it sits on donotdes, where the ad
// buttons send OnClick_0/1/2 (fightfinish.ad_0/1/2, Main.AD_2), plays the rewarded ad at once and hands
// the game its own reward path: MainData.iAdsKind, the AdsBack panel on screen and StartEffect to its
// rotaFla (scaleADGUiEffect after a fight, scaleADGUiEffect_grid in the grid).
using UnityEngine;

public class AdService : MonoBehaviour
{
    // after a fight: +100 reinforcements and the fight goes on
    void OnClick_0() => Rewarded(fightfinish.AdsBack, 0);
    // after a fight: triple coins
    void OnClick_1() => Rewarded(fightfinish.AdsBack, 3);
    // in the grid: +100 soldiers
    void OnClick_2() => Rewarded(Main.AdsBack, 2);

    static void Rewarded(GameObject adsBack, int kind)
    {
        MainData.iAdsKind = kind;
        adsBack.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        adsBack.transform.Find("rotaFla").SendMessage("StartEffect");
    }
}
