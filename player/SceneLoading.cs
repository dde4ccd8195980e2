// The scene table, part: the loading scenes (loading, loadfight)
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void Loading(string scene)
    {
    }
}
