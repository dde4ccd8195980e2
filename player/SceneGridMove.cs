// The scene table, part: gridmove (the world map and the grid) and grid_map_N
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    // ---------- gridmove: the world map and the grid ----------
    static void GridMove()
    {
        Host.PixelsPerUnit = 16f;
        var canvas = Canvas();
        Camera(40);
        var cam = Host.Find("Main Camera");
        cam.AddComponent<TouchManager>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<AudioSource>();

        var maps = O("Maps", canvas);
        var map0 = O("Map_0", maps);
        O("Map_item_group", map0);
        O("productGroup", map0);
        var fade = O("fade", canvas);
        var fadeImage = fade.AddComponent<RawImage>();

        var backTer = O("back_ter");
        backTer.AddComponent<AudioSource>();
        var main = backTer.AddComponent<Main>();
        var fadeIn = backTer.AddComponent<FadeInOut>();
        fadeIn.rawImage = fadeImage;
        fadeIn.rectTransform = (RectTransform)fade.transform;
        main.m_Fade = fadeIn;

        var donotdes = O("donotdes");
        donotdes.AddComponent<MainData>();
        donotdes.AddComponent<json>();
        donotdes.AddComponent<jsonGlb>();
        donotdes.AddComponent<JsonMapBase>();

        O("CubeManGroup").AddComponent<AudioSource>();
        var guide = O("guide", canvas);
        for (int i = 0; i < 38; i++) O("guide_" + i, guide, active: false);

        // the grid pieces: they stand at x -90 and turn about their own z (the world's up); each has a
        // "Cube" at each of its two openings, on the cell's edge, so that neighbours that join share a point
        var straight = GridPiece("GridMod_flat", new Vector3(1.29f, 0, 0), new Vector3(-1.29f, 0, 0));
        var corner = GridPiece("GridMod_1_flat", new Vector3(1.29f, 0, 0), new Vector3(0, 1.29f, 0));
        var plane = O("planeback", null, 0, -10, 0);
        plane.AddComponent<MeshRenderer>();
        plane.AddComponent<Collider>();
        Host.SetSize(plane, new Vector3(2.58f, 0.1f, 2.58f));
    }

    static GameObject GridPiece(string name, Vector3 a, Vector3 b)
    {
        var piece = O(name, null, -1000, -1000, 0);
        piece.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        foreach (var p in new[] { a, b })
        {
            O("Cube", piece, p.x, p.y, p.z);
            var dir = O("Dir_show", piece, p.x * 0.6f, p.y * 0.6f, 0.5f);
            dir.AddComponent<MeshRenderer>().enabled = false;
        }
        O("e_1", piece).AddComponent<MeshRenderer>();
        return piece;
    }

    // ---------- grid_map_N: a level, loaded over gridmove ----------
    static void GridMap()
    {
        var area = O("AreaNotGo", null, 0, -50, 0);
        var house = O("house1", area, 20, 50, 20);
        house.AddComponent<MeshRenderer>();
        Host.SetSize(house, new Vector3(6, 1, 6));
    }
}
