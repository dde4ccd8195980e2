// The scene table, part: the loading scenes (loading, loadfight)
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    // a progress bar (0..100) and its "N%" text; loadfight also comes additively over fightscenes
    static void Loading(string scene)
    {
        var canvas = O(scene + "_canvas");
        canvas.AddComponent<Canvas>();
        var loader = canvas.AddComponent<LoadScene>();
        loader.progressUI = O("progress_bar", canvas).AddComponent<Slider>();
        loader.progressUI.maxValue = 100;
        loader.progressValue = O("progress_value", canvas).AddComponent<Text>();
    }
}
