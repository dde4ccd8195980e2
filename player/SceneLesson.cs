// The scene table, part: the intro lesson (bt_click, tech_1/3/5)
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    // three small grids, each brought into view by a button of bt_click (on the Canvas): tech_1 turns two
    // cells, tech_3 joins two cells, tech_5 lays a path of six; pic_N are the pages between them, each with
    // its button (bt_0 on pic_0 ... bt_9 on pic_9)
    static void Lesson()
    {
        var canvas = Canvas();
        Camera(40);
        var cam = Host.Find("Main Camera");
        var fade = O("fade", canvas);
        var fadeIn = cam.AddComponent<FadeInOut>();
        fadeIn.rawImage = fade.AddComponent<RawImage>();
        fadeIn.rectTransform = (RectTransform)fade.transform;
        canvas.AddComponent<bt_click>();
        O("pic_0", canvas);
        foreach (var pic in new[] { "pic_2", "pic_4", "pic_7", "pic_8", "pic_9" }) O(pic, canvas, 2000);
        foreach (var panel in new[] { "tech_1_pic", "tech_3", "tech_5" })
        {
            var p = O(panel, canvas, 2000, -29.2f);
            O("do_well", p);
            O("click_tip", p);
        }
        O("face", O("CubeMan", null, 20000, 1), 0, 0, 1);

        // lesson 1: two straight cells across
        var group0 = O("grid_group_0", O("tech_1", null, -1000));
        group0.AddComponent<tech_1>();
        LessonCell(group0, 0, -1, 0, false, 1, 0);
        LessonCell(group0, 1, 1, 0, false, 1, 0);
        // lesson 3: two straight cells standing across their way; one turn each joins them
        int clone = LayerMask.NameToLayer("clonePlaneBack");
        var group1 = O("grid_group_1", null, 1000);
        group1.AddComponent<tech_3>();
        LessonCell(group1, 0, -0.5f, 0, false, 1, clone);
        LessonCell(group1, 1, 0.5f, 0, false, 1, clone);
        // lesson 5: a path east, north, east; each cell a turn away from its place in it but the first two: the
        // taps of lesson 3 reach those too (tech_5 turns its own cell of any planeback_N under the pointer), and
        // one tap each there turns them across
        var group2 = O("grid_group_2", null, 2000);
        group2.AddComponent<tech_5>();
        LessonCell(group2, 0, -2, 0, false, 0, clone);
        LessonCell(group2, 1, -1, 0, false, 0, clone);
        LessonCell(group2, 2, 0, 0, true, 1, clone);
        LessonCell(group2, 3, 0, 1, false, 0, clone);
        LessonCell(group2, 4, 0, 2, true, 3, clone);
        LessonCell(group2, 5, 1, 2, false, 1, clone);
    }

    // a cell GridMod_N at (x, z) cells from its group's middle: it stands at x -90 and turns about its own z,
    // a "Cube" at each opening on its edge (straight: east and west; corner: east and south), turned a
    // quarter anticlockwise `turns` times; its tap plane planeback_N
    static void LessonCell(GameObject group, int n, float x, float z, bool corner, int turns, int layer)
    {
        var cell = O("GridMod_" + n, group, x * 2.58f, 0, z * 2.58f);
        cell.transform.localRotation = Quaternion.Euler(-90, 0, 0) * Quaternion.Euler(0, 0, -90 * turns);
        O("Cube", cell, 1.29f);
        if (corner) O("Cube", cell, 0, 1.29f); else O("Cube", cell, -1.29f);
        var plane = O("planeback_" + n, cell);
        plane.layer = layer;
        plane.AddComponent<Collider>();
        Host.SetSize(plane, new Vector3(2.58f, 0.1f, 2.58f));
    }
}
