// The scene table, part: the spin wheel (GamePlay)
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void GamePlay()
    {
        var canvas = Canvas();
        // the wheel: SpinWheel finds its sectors c_0..c_11 and the pins' sound (Colliders) itself; the
        // prize list (one a sector) and the spin curves are its inspector values
        var wheel = O("wheeloffortune").AddComponent<SpinWheel>();
        wheel.prize = Enumerable.Range(1, 12).ToList();
        wheel.animationCurves = Enumerable.Range(0, 3).Select(i => AnimationCurve.EaseInOut(0, 0, 1, 1)).ToList();
        // the spin button; the prize panel and the result pop-up, shown when the wheel stops
        O("bt_spin", canvas).AddComponent<scaleUiEffect>();
        O("product", canvas, 20000, -170);
        O("wheelShowRz", canvas).AddComponent<showWheelRzt>();
        // the naming panel (SpinWheel parks it, nextStep brings it in) with the button that leaves the wheel
        var naming = O("NameForCity", O("mask_black", canvas));
        naming.AddComponent<NameCity>();
        naming.AddComponent<scaleUiEffect>();
        O("back_mainMap", naming, 20000, -210).AddComponent<scaleUiEffect>();
        // the tip's template (NameCity shows "修改成功!" with a copy of it)
        TipTemplate(O("fly_tip_text"));
        // the fade on the way out
        var fade = O("fade", canvas);
        var fadeOut = O("Directional Light").AddComponent<FadeInOut_wheel>();
        fadeOut.rawImage = fade.AddComponent<RawImage>();
        fadeOut.rectTransform = (RectTransform)fade.transform;
    }
}
