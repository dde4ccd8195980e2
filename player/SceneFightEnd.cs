// The scene table, part: fightscenes' end of a fight (results, pause menu, ad buttons)
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void FightEnd(GameObject canvas)
    {
    }
}
