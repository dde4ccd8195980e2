// The scene table, part: the fight (fightscenes) and fight_map_N
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandIn;

public static partial class SceneTable
{
    // ---------- fightscenes: the line-up, the battle's HUD and commands, the templates that the battle clones ----------
    static void FightScenes()
    {
        Host.PixelsPerUnit = 6f;
        var canvas = Canvas();
        canvas.AddComponent<CanvasGroup>();
        canvas.AddComponent<rightTopInfor>();           // drives the group info panel "rightTopInfor"; changeLen
        var cam = O("Camera", null, 0, 60, 0);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<ShakeCamera>();
        O("help_ui", canvas).AddComponent<help_ui>();   // before InitFightMap, which hides it at its start

        // the line-up: own groups on the left (item 0 is the template), the five starting slots, the enemy's five
        var back = O("zhenrong_back", O("zr_Mask_glb", canvas));
        Pulse(O("zr_itemback_0", O("LeftList", back))).AddComponent<GroupIndexSelUI>();
        var right = O("List_right_sd", back);
        for (int i = 0; i < 5; i++) Pulse(O("zr_right_item_" + i, right)).AddComponent<GroupIndexSelUI>();
        var enemy = O("List_right_enm", back);
        for (int i = 0; i < 5; i++) O("zr_right_enm_item_" + i, enemy);
        O("zr_sel_cout", back).AddComponent<Text>().text = "5";
        Pulse(O("start_fight", back)).AddComponent<InitFightMap>();

        // the battle: group flags (a template per kind), kind buttons, head counts, reinforcements, flag capture
        var fightBack = O("fightBack");
        fightBack.AddComponent<GroupIndexSel>();
        fightBack.AddComponent<op_soldier>();
        O("enm_Ctl_AI").AddComponent<enm_Ctl_AI>();
        var flags = O("CanvasFlag", null, 540, 1080);
        flags.AddComponent<Canvas>();
        ((RectTransform)flags.transform).sizeDelta = new Vector2(1080, 2160);
        var icons = O("TeamSelIcon", canvas);
        icons.AddComponent<UI_soldierButton>();
        foreach (var k in new[] { "bubing", "maobing", "gongjian", "dunbing", "qibing" })
        {
            O("flagNew_" + k, flags).AddComponent<FightBIGUi>();
            O("flagNew_enm_" + k, flags).AddComponent<FightBIGUi>();
            Pulse(O(k, icons));
        }
        O("flag_toushiji", flags).AddComponent<FightBIGUi>();
        Pulse(O("toushiji", icons));
        Pulse(O("cancelsel", icons));
        Pulse(O("renshu_player", O("HpCenter", canvas)));
        Pulse(O("renshu_enm", O("enmHpCenter", canvas)));
        var kill = O("KillText", flags);
        kill.AddComponent<killTextEffect>();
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
        Real("CubeCenterGroup");                         // a centre looked up there may be gone: no placeholders

        // the templates: soldiers (own and enemy), the hero, the catapult, the kill effects
        foreach (var n in new[] { "CubeSoldier", "SphereSoldier", "CapsuleSoldier", "Cubedunbing", "CylinderSoldier" })
        {
            Soldier(n, -200, 0).AddComponent<Navsoldier>();
            Soldier(n + "_enm", -200, 0).AddComponent<Navsoldier_enm>();
        }
        Soldier("Hero", -44, -30).AddComponent<Heroctl>();
        var catapult = O("toushiji", O("group_toushiji", null, 0, -200, 0));
        catapult.tag = "toushiji";
        Box(O("toushiji_base", catapult), 3, 2, 3);      // what a tap on a catapult hits
        O("toushiji_ganggan", catapult);
        O("toushiji_stone", catapult);
        O("selsd", catapult).AddComponent<MeshRenderer>().enabled = false;
        for (int i = 0; i < 8; i++) O("VenomSpellMain_" + i).AddComponent<destroyMe>();
        // the arrows, the catapult's stone, the bodies of the fallen (one a kind), the lines of a group's
        // march, the team-kill banners and the flyers of the fight
        O("bullet").AddComponent<Trajectory>();
        O("bullet_enm").AddComponent<Trajectory_enm>();
        O("bullet_tsq").AddComponent<Flytoushiqi>();
        var dead = O("dieAnima");
        var deadEnemies = O("dieAnima_enm");
        foreach (var k in new[] { "bubing", "maobing", "gongjian", "dunbing", "qibing" })
        {
            O(k, dead).AddComponent<dieBody>();
            O("enm_" + k, deadEnemies).AddComponent<dieBody>();
        }
        O("DrawBzLine").AddComponent<Bezier>();
        O("TeamKillImage").AddComponent<TeamkillEffectImage>();
        O("TeamKillText").AddComponent<TeamkillEffect>();
        O("sp_main_icon").AddComponent<flyText_fight>();
        TipTemplate(O("fly_tip_text"));
        FightEnd(canvas);
    }

    // an object that answers StartEffect (and StartEffectColor) with a pulse
    static GameObject Pulse(GameObject go)
    {
        go.AddComponent<scaleUiEffect>();
        return go;
    }

    // the template of a tip that a script copies, writes and lets rise and fade
    static void TipTemplate(GameObject go)
    {
        go.AddComponent<Text>();
        go.AddComponent<TextMovedByDOTween>();
    }

    // a collider: the box of the object's transform, this size
    static GameObject Box(GameObject go, float x, float y, float z)
    {
        Host.SetSize(go.AddComponent<Collider>().gameObject, new Vector3(x, y, z));
        return go;
    }

    // an object as a scene holds it, with only the components and children given here (not a placeholder)
    static GameObject Real(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    // a soldier as its prefab holds it: what the scripts look at and no more (so its clones carry no other script)
    static GameObject Soldier(string name, float x, float z)
    {
        var s = Box(Real(name), 1, 1, 1);
        s.transform.position = new Vector3(x, 3.6f, z);
        s.AddComponent<MeshRenderer>();
        s.AddComponent<NavMeshAgent>();
        s.AddComponent<AudioSource>();
        Real("Character", s).AddComponent<Animator>();
        Real("selsd", s).AddComponent<MeshRenderer>().enabled = false;
        Real("xuetiao", s);
        return s;
    }

    // ---------- fight_map_N: the battlefield, loaded over fightscenes ----------
    // The own army forms up from Cube_PlayPos along +x and +z (the reinforcement transport's fixed lanes
    // and slow-down point, TransportVel, put it near x -40, z -25), the catapults beside it by
    // Cube_Playtsj, the enemy from Cube_EnmPos 50 further on; two walls stand before the enemy, the flag
    // zone between the armies, the buff box appears in its area. The ground takes the taps.
    static void FightMap()
    {
        Box(O("fight_ground", null, 0, -0.5f, 0), 300, 1, 300);
        O("Cube_PlayPos", null, -40, 0, -25);
        O("Cube_EnmPos", null, 10, 0, -25);
        O("Cube_Playtsj", null, -47, 0, -35);
        for (int i = 0; i < 2; i++)
        {
            var wall = Box(O("wall_dis_" + i, null, 5, 2, i * 30 - 15), 1.5f, 4, 20);
            wall.AddComponent<fightWall>();
            wall.AddComponent<ArrowHitWall>();
            O("arrow", wall, active: false);
            // the wall's area of the map's navigation data (wall0, wall1): closed until the wall falls
            var navArea = O("wall_area_" + i, null, 5, 0, i * 30 - 15).AddComponent<NavMeshModifierVolume>();
            navArea.size = new Vector3(1.5f, 4, 20);
            navArea.area = NavMesh.GetAreaFromName("wall" + i);
        }
        var zone = Box(O("flag_in", null, 0, 2, 0), 10, 4, 10);
        zone.AddComponent<Rigidbody>().isKinematic = true;
        zone.AddComponent<robFlag>();
        O("flag_qi", zone, 0, 3, 0);
        O("ring1_flag", zone);
        O("flag_ring", zone).AddComponent<robFlagEffect>();
        var box = Box(O("randBox_fight"), 2, 4, 2);
        box.AddComponent<Rigidbody>().isKinematic = true;
        box.AddComponent<randBox_fight>();
        var area = O("randBoxArea_0", O("randBoxAreaGroup"), -15, 0, 0);
        Host.SetSize(area.AddComponent<MeshRenderer>().gameObject, new Vector3(50, 1, 50));
    }
}
