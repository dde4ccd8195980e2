// The scene table, part: gridmove's grid play, and the levels grid_map_N loaded over it
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static void Grid(GameObject canvas)
    {
        // the grid pieces: they stand at x -90 and turn about their own z (the world's up); each has a
        // "Cube" at each of its two openings, on the cell's edge, so that neighbours that join share a point.
        // Main sets a straight piece at y 1.69 and a corner at y 1: their Cubes sit on top, at y 2, where the
        // hero and the bombs walk (HeroNPC walks to a Cube until it is within 0.5)
        GridPiece("GridMod_flat", new Vector3(0, 1.29f, 0.31f), new Vector3(0, -1.29f, 0.31f));
        GridPiece("GridMod_1_flat", new Vector3(-1.29f, 0, 1), new Vector3(0, 1.29f, 1));
        // a cell's plane: a flat quad scaled in its own x and y (TouchManager scales it 2.57 / 2.62, z 1.4);
        // the stand-in's box keeps the scale's axes, so its y is the thin one and z makes up for the 1.4
        var plane = O("planeback", null, 0, -10, 0);
        plane.transform.localScale = new Vector3(2.57f, 2.57f, 1.4f);
        plane.AddComponent<MeshRenderer>();
        plane.AddComponent<Collider>();
        Host.SetSize(plane, new Vector3(1, 0.01f, 2.57f / 1.4f));

        // the crowd: its leader, the follower and civilian templates; the chests (rand_box, hooked by Doshoot)
        O("MainActor").AddComponent<mainActor>();
        O("CubeMan", null, -180, 2, 0).AddComponent<CubeMan>();
        O("CubeCivilian", null, 0, -50, 0).AddComponent<Civilian>();
        foreach (var kind in new[] { "jin", "yin", "tong" })
            foreach (var n in new[] { "", "1", "2" })
            {
                var box = O("Plane" + kind + n, null, 0, -100, 0);
                box.tag = "rand_box";
                box.AddComponent<randBox>();
            }
        // the bombs' template (Main clones it), the truck that takes a large crowd away
        var bomb = O("rangerNPC", null, 0, -10, 0);
        bomb.tag = "npc_boom";
        bomb.AddComponent<rangerNPC>();
        // a bomb's icon in the left panel, cloned when it locks on the path: it grows as the bomb walks
        O("Boom", O("LeftBoomPlane", canvas, -500, 0)).AddComponent<boomScaleEffect>();
        // the tools' shots (fire, ice, hook) that TouchManager clones
        foreach (var shot in new[] { "shootcubeFire", "shootcubeIce", "shootcubezhuagou" }) O(shot, null, 0, -100, 0).AddComponent<Doshoot>();
        var truck = O("truck");
        truck.AddComponent<TransportVelGrid>();
        O("Quad", truck);

        // the grid's HUD: the bag (its counters below it), the bottom weapon bar that the chest's
        // weapon reward flies to, the chest reward flyer, the poison arrow
        var bag = O("bag_pro_back", canvas, -300, 900);
        Pulse(O("numwzp_top", bag).AddComponent<Text>().gameObject);
        O("numyzp", bag).AddComponent<Text>();
        var weapons = O("bottom_bq_pro", canvas, 0, -873);
        weapons.AddComponent<Image>();
        weapons.AddComponent<scaleBIGUiEffect>();
        var reward = Pulse(O("fly_bq_text", canvas)).AddComponent<NewPickText>();
        reward.desc_gb = weapons;
        reward.Clfore = Color.white;
        // the counters and buttons that pulse when a reward reaches them: coins, weapons, the tools, a full level
        foreach (var n in new[] { "coin_top", "bingqi_button", "huo_bullet", "bing_bullet", "zhuagou_bullet", "full_level" }) Pulse(O(n, canvas));
        // the poison circle's arrow toward the fight area, and its banner
        O("duTip", canvas).AddComponent<inDuTip>();
        var banner = O("Map_sa_tip", canvas);
        banner.AddComponent<scaleWinEffect>();
        O("infor", banner).AddComponent<Text>();
        O("left_time", banner).AddComponent<Text>();
        // the chests' effects and the badges of new weapons / soldiers (ShowHideText)
        canvas.AddComponent<UIEffect>();

        // the hero's panels: on a dark backdrop (hiding it hides them) the meeting (capture, duel, flee), the
        // duel, its result and the flight; the capture's progress on a backdrop of its own
        var heroBack = O("hero_back_black", canvas, -2000, 42);
        O("MeetHeroSel", heroBack).AddComponent<HeroSelUI>();
        O("yingzhan_back", heroBack, -2000, -100);
        O("fightresultback", heroBack, -2000, -65).AddComponent<yingzhaning>();
        O("taopao_Back", heroBack, -2000, 42).AddComponent<taopao>();
        O("catchHero_back_black", canvas, -2000, 42);
    }

    static void GridPiece(string name, Vector3 a, Vector3 b)
    {
        var piece = O(name, null, -1000, -1000, 0);
        piece.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        // the two Cubes come first: a shot leaves by the first child that is not the Cube it came in by; the
        // arrows lie at their height, since HeroNPC walks to any child of the next piece near its own Cube
        foreach (var p in new[] { a, b })
            O("Cube", piece, p.x, p.y, p.z);
        foreach (var p in new[] { a, b })
            O("Dir_show", piece, p.x * 0.6f, p.y * 0.6f, p.z).AddComponent<MeshRenderer>().enabled = false;
        O("e_1", piece).AddComponent<MeshRenderer>();
    }

    // ---------- grid_map_N: a level, loaded over gridmove ----------
    static void GridMap(string scene)
    {
        var area = O("AreaNotGo", null, 0, -50, 0);
        var house = O("house1", area, 20, 50, 20);
        house.AddComponent<MeshRenderer>();
        Host.SetSize(house, new Vector3(6, 1, 6));
        // the poison circle closes in on the fight area (the enemy's house)
        var fight = O("FightArea", null, 20, 0, 20);
        fight.AddComponent<FightArea>();
        O("FightArea_flash", fight).AddComponent<MeshRenderer>().gameObject.AddComponent<flashEffect>();
        O("duquan").AddComponent<duquanCenter>();
        O("GenerateMesh").AddComponent<GenerateMesh>();
        // the hero walks grid_map_1
        if (scene == "grid_map_1") O("HeroNPC", null, 0, -10, 0).AddComponent<HeroNPC>();
    }
}
