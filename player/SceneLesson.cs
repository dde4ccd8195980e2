// The scene table, part: the intro lesson (bt_click, tech_1/3/5)
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void Lesson()
    {
    }
}
