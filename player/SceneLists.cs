// The scene table, part: gridmove's lists, shop, slider, level bar and bag
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void Lists(GameObject canvas)
    {
    }
}
