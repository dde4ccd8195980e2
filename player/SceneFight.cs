// The scene table, part: the fight (fightscenes) and fight_map_N
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void FightScenes()
    {
    }

    static void FightMap()
    {
    }
}
