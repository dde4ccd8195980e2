// The scene table: what Unity's scene files would hold, in the plainest form that the scripts need.
// For each scene that src/ loads, the named objects and the scripts that sit on them where no code of
// the game makes them or asks for them, the few level objects whose children scripts look at, and the
// inspector values that scripts read. Any other object a script looks up by name comes into being as a
// placeholder on first lookup (see stubs/UnityStandIn/Host.cs).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    // names that only the game's own code makes (clones, level objects of other scenes): a lookup of
    // one of these that finds nothing gets nothing, as in Unity
    static readonly string[] madeByCode =
    {
        "GridSub_", "clonePlaneBack_", "CubeMan_", "Map_item_red_", "Map_item_gray_", "gbsubPro_", "rangerNPC_",
        "Soldier", "VenomSpellMain_", "clonetsj_", "zr_itemback_", "AreaNotGo", "randBoxAreaGroup",
        "Cube_PlayPos", "Cube_EnmPos", "flag_in", "walDis", "tool_list_item_",
    };
    public static bool MayBePlaceholder(string name) => !madeByCode.Any(p => name == p || (p.EndsWith("_") && name.StartsWith(p)) || (p == "Soldier" && name.StartsWith(p) && name.Length > 7 && char.IsDigit(name[7])));

    public static void Build(string scene)
    {
        switch (scene)
        {
            case "gridmove": GridMove(); break;
            case "loading": case "loadfight": Loading(scene); break;
            case "fightscenes": FightScenes(); break;
            case "GamePlay": GamePlay(); break;
            case "lesson": Lesson(); break;
            default:
                if (scene.StartsWith("grid_map_")) GridMap(scene);
                else if (scene.StartsWith("fight_map_")) FightMap();
                break;
        }
    }

    internal static GameObject O(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = Host.Make(name, parent);
        go.transform.localPosition = new Vector3(x, y, z);
        if (!active) go.SetActive(false);
        return go;
    }

    internal static GameObject Canvas()
    {
        var canvas = O("Canvas", null, 540, 1080);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<AudioSource>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 2160);
        return canvas;
    }

    internal static void Camera(float height)
    {
        var cam = O("Main Camera", null, 0, height, 0);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
    }
}
