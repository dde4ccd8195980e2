// The scene table, part: gridmove's grid play, and the levels grid_map_N loaded over it
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void Grid(GameObject canvas)
    {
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
