// The scene table, part: gridmove's teaching guide
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void Guide(GameObject canvas)
    {
        var guide = O("guide", canvas);
        for (int i = 0; i < 38; i++) O("guide_" + i, guide, active: false);
        guide.AddComponent<guideGlb>();
    }
}
