// The scene table, part: the fight (fightscenes) and fight_map_N
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    static readonly string[] kinds = { "bubing", "maobing", "gongjian", "dunbing", "qibing" };

    // ---------- fightscenes: the line-up, the battle's HUD and commands, the templates that the battle clones ----------
    static void FightScenes()
    {
        Host.PixelsPerUnit = 8f;
        var canvas = Canvas();
        canvas.AddComponent<CanvasGroup>();
        canvas.AddComponent<rightTopInfor>();          // the group info panel (rightTopInfor, hidden at start); changeLen
        var cam = O("Camera", null, 0, 60, 0);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<ShakeCamera>();
        O("help_ui", canvas).AddComponent<help_ui>();   // before InitFightMap, which hides it at its start

        // the line-up: own groups on the left (item 0 is the template), the five starting slots, the enemy's five
        var mask = O("zr_Mask_glb", canvas);
        mask.AddComponent<AudioSource>();
        O("mask_pic", mask).AddComponent<Image>();
        var back = O("zhenrong_back", mask);
        Pulse(O("zr_itemback_0", O("LeftList", back))).AddComponent<GroupIndexSelUI>();
        var right = O("List_right_sd", back);
        for (int i = 0; i < 5; i++) Pulse(O("zr_right_item_" + i, right)).AddComponent<GroupIndexSelUI>();
        var enemy = O("List_right_enm", back);
        for (int i = 0; i < 5; i++) O("zr_right_enm_item_" + i, enemy);
        O("zr_sel_cout", back).AddComponent<Text>().text = "5";
        Pulse(O("start_fight", back)).AddComponent<InitFightMap>();

        // the battle's HUD: group flags (templates per kind), kind buttons, head counts, reinforcements, flag capture
        var fightBack = O("fightBack");
        fightBack.AddComponent<GroupIndexSel>();
        fightBack.AddComponent<op_soldier>();
        O("enm_Ctl_AI").AddComponent<enm_Ctl_AI>();
        var flags = O("CanvasFlag", null, 540, 1080);
        flags.AddComponent<Canvas>();
        ((RectTransform)flags.transform).sizeDelta = new Vector2(1080, 2160);
        foreach (var k in kinds) { Flag("flagNew_" + k, flags); Flag("flagNew_enm_" + k, flags); }
        Flag("flag_toushiji", flags);
        var icons = O("TeamSelIcon", canvas);
        icons.AddComponent<UI_soldierButton>();
        foreach (var k in kinds) Pulse(O(k, icons));
        Pulse(O("toushiji", icons));
        Pulse(O("renshu_player", O("HpCenter", canvas)));
        Pulse(O("renshu_enm", O("enmHpCenter", canvas)));
        O("fly_tip_text", canvas).AddComponent<TextMovedByDOTween>();
        O("sp_main_icon", canvas);
        var kill = O("KillText", flags);
        kill.AddComponent<Text>();
        kill.AddComponent<Outline>();
        kill.AddComponent<Outline>();
        foreach (var menu in new[] { "city_sel_menu_red", "city_sel_menu_blue" }) O(menu, canvas);
        var yb = O("yuanjunBack", canvas);
        yb.AddComponent<yuanbing_sel>();
        for (int i = 0; i < 3; i++) Pulse(O("yb_" + i, yb)).AddComponent<yuanbing_sel_bt>();
        O("callTransVel").AddComponent<callTransVel>();
        O("TransVel").AddComponent<TransportVel>();
        O("TransVelenm").AddComponent<TransportVelenm>();
        var robOk = O("RobFlagOk", canvas);
        robOk.AddComponent<showRobFlagOK>();
        O("RobFlagOk_bt", robOk).AddComponent<flag_rob_ok>();
        O("icon_miss_0", canvas).AddComponent<effect_miss>();
        O("text_mis_0", canvas).AddComponent<effect_miss>();
        var clouds = O("Cloud_group");
        for (int i = 0; i < 6; i++) O("Cloud_" + i, clouds).AddComponent<cloud_move>();
        O("CubeCenterGroup");

        // the templates: soldiers (own and enemy), the hero, the catapult, arrows and stone, effects
        string[] names = { "CubeSoldier", "SphereSoldier", "CapsuleSoldier", "Cubedunbing", "CylinderSoldier" };
        foreach (var n in names)
        {
            Soldier(n, -200).AddComponent<Navsoldier>();
            Soldier(n + "_enm", -200).AddComponent<Navsoldier_enm>();
        }
        Soldier("Hero", -24, -30).AddComponent<Heroctl>();
        var catapult = O("toushiji", O("group_toushiji", null, 0, -200, 0));
        catapult.tag = "toushiji";
        Host.SetSize(Solid(O("toushiji_base", catapult)), new Vector3(3, 2, 3));
        O("toushiji_ganggan", catapult);
        O("toushiji_stone", catapult);
        O("selsd", catapult).AddComponent<MeshRenderer>().enabled = false;
        O("bullet", null, 0, -5, 0).AddComponent<Trajectory>();
        O("bullet_enm", null, 0, -5, 0).AddComponent<Trajectory_enm>();
        O("bullet_tsq", null, 0, -5, 0).AddComponent<Flytoushiqi>();
        for (int i = 0; i < 8; i++) O("VenomSpellMain_" + i).AddComponent<destroyMe>();
        O("DrawBzLine").AddComponent<Bezier>();
        FightEnd(canvas);
    }

    // an object that answers StartEffect with a pulse
    static GameObject Pulse(GameObject go)
    {
        go.AddComponent<scaleUiEffect>();
        return go;
    }

    // a group flag: the hit flash (FightBIGUi), its fill and count
    static void Flag(string name, GameObject canvas)
    {
        var flag = O(name, canvas);
        flag.AddComponent<FightBIGUi>();
        O("blood_center", O("mask", flag)).AddComponent<Image>();
        O("num_sd", flag).AddComponent<Text>();
    }

    static GameObject Solid(GameObject go)
    {
        go.AddComponent<MeshRenderer>();
        go.AddComponent<Collider>();
        return go;
    }

    // a soldier as its prefab holds it: what the scripts look at and no more (so its clones carry no other script)
    static GameObject Soldier(string name, float x, float z = 0)
    {
        var s = new GameObject(name);
        s.transform.position = new Vector3(x, 3.6f, z);
        Solid(s);
        s.AddComponent<NavMeshAgent>();
        s.AddComponent<AudioSource>();
        foreach (var part in new[] { "Character", "selsd", "xuetiao" })
        {
            var c = new GameObject(part);
            c.transform.SetParent(s.transform, false);
            if (part == "Character") c.AddComponent<Animator>();
            if (part == "selsd") c.AddComponent<MeshRenderer>().enabled = false;
        }
        return s;
    }

    // ---------- fight_map_N: the battlefield, loaded over fightscenes ----------
    // the own army forms up from Cube_PlayPos (catapults by Cube_Playtsj), the enemy's from Cube_EnmPos
    // along +x and +z; two walls stand before the enemy, the flag zone in the middle, the buff box
    // appears in its area
    static void FightMap()
    {
        Host.SetSize(Solid(O("fight_ground", null, 0, -0.5f, 0)), new Vector3(300, 1, 300));
        O("Cube_PlayPos", null, -20, 0, -25);
        O("Cube_EnmPos", null, 15, 0, -25);
        O("Cube_Playtsj", null, -27, 0, -35);
        for (int i = 0; i < 2; i++)
        {
            var wall = Solid(O("wall_dis_" + i, null, 8, 2, i * 30 - 15));
            Host.SetSize(wall, new Vector3(1.5f, 4, 20));
            wall.AddComponent<fightWall>();
            wall.AddComponent<ArrowHitWall>();
            O("arrow", wall, active: false);
        }
        var zone = Solid(O("flag_in", null, 0, 2, 0));
        Host.SetSize(zone, new Vector3(6, 4, 6));
        zone.AddComponent<Rigidbody>();
        zone.AddComponent<robFlag>();
        O("flag_qi", zone, 0, 3, 0).AddComponent<MeshRenderer>();
        O("ring1_flag", zone).AddComponent<ParticleSystem>();
        O("flag_ring", zone).AddComponent<robFlagEffect>();
        var box = Solid(O("randBox_fight"));
        Host.SetSize(box, new Vector3(2, 4, 2));
        box.AddComponent<Rigidbody>();
        box.AddComponent<randBox_fight>();
        O("selsd", box).AddComponent<MeshRenderer>().enabled = false;
        O("shadows", box).AddComponent<MeshRenderer>();
        var area = O("randBoxArea_0", O("randBoxAreaGroup"), -10, 0, 0);
        Host.SetSize(area.AddComponent<MeshRenderer>().gameObject, new Vector3(50, 1, 50));
    }
}
