// The scene table, part: the spin wheel (GamePlay)
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void GamePlay()
    {
    }
}
