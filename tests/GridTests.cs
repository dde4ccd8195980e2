// Grid play (jobs 6-10 and 12), run from the start program as a player would. A stage's layout is
// random, so the longer runs play it interactively: they read the cells back and tap where the path
// ends, as a player looks at the board before each tap.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class GridTests
{
    public const string Enter = "frames 5; call Map_item_gray_3 selCheckPoint; frames 3; call city_sel_menu_red clickselSave; frames 90";

    // a save folder holding the shipped data, with the stage (Ironhold, MapId 3) and the player's stats
    // changed ("field=json|field=json")
    static string Save(string city = "", string player = "")
    {
        var save = Play.NewSaveFolder();
        var assets = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "assets");
        foreach (var f in new[] { "map_0.json", "map_init.json", "fight_map_base.json" })
            File.Copy(Path.Combine(assets, f), Path.Combine(save, f));
        void Edit(string file, Func<JsonNode, JsonNode> at, string changes)
        {
            var path = Path.Combine(save, file);
            var root = JsonNode.Parse(File.ReadAllText(path));
            foreach (var kv in changes.Split('|', StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split('=')))
                at(root)[kv[0].Trim()] = JsonNode.Parse(kv[1]);
            File.WriteAllText(path, root.ToJsonString());
        }
        Edit("map_0.json", r => r["sMapItem"].AsArray().First(m => (int)m["MapId"] == 3), city);
        Edit("map_init.json", r => r["sGlbData"][0], player);
        return save;
    }

    public static readonly string[] Chests = { "Planejin", "Planejin1", "Planejin2", "Planeyin", "Planeyin1", "Planeyin2", "Planetong", "Planetong1", "Planetong2" };

    public static GridPoint Pos(string output, string name)
    {
        var m = Regex.Match(output, Regex.Escape(name) + @"(?: \[inactive\])? pos=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
        Assert.True(m.Success, name + " not shown");
        return new GridPoint(F(m.Groups[1].Value), F(m.Groups[2].Value), F(m.Groups[3].Value));
    }
    public static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static string Text(string output, string name) => Regex.Match(output, Regex.Escape(name) + @" pos=\([^)]*\) text=""([^""]*)""").Groups[1].Value;

    [Fact]
    public void EnteringAStageBuildsTheGridAroundTheLeader_WithItsChestsAndBombs()
    {
        var output = Play.Run(Save(), Enter + "; show GridGroup 0; show MainActor 0; show CubeMan_0 0; show Planejin 0; show Planetong2 0; "
            + "show rangerNPC_0 0; show rangerNPC_2 0; show bottom_bq_pro 0; call bt_refreshgoods gongjuClick; call bt_refreshgoods gongjuClick; show bottom_bq_pro 0; "
            + "show Maps 0; tap clonePlaneBack_600; frames 15; tap clonePlaneBack_624; frames 15", "--pref", "tech=1");
        Assert.Contains("[scene grid_map_0 loaded additively]", output);
        Assert.Contains("... 625 children", output);
        var leader = Pos(output, "MainActor");
        Assert.True((Pos(output, "CubeMan_0") - leader).Flat < 2, "the crowd stands at the leader's cell");
        foreach (var thing in new[] { "Planejin", "Planetong2", "rangerNPC_0", "rangerNPC_2" })
            Assert.True(Pos(output, thing).y > 0, thing + " stands on a cell of the board");
        Assert.Equal(207, Pos(output, "bottom_bq_pro").y);     // the grid's weapon bar is up: state "gridinit"
        Assert.Equal(207, Pos(output.Substring(output.IndexOf("gongjuClick")), "bottom_bq_pro").y);   // and again after the tool list
        Assert.Equal(10000, Pos(output, "Maps").x);            // the world map is moved away behind the grid
        Assert.DoesNotContain("Error", output);                                // the taps on the last column's corners too
    }

    [Fact]
    public void TappingAtThePathsEndGrowsItToAChest_ItsRewardsAndTheCrowdOnItReachTheCounters_ATruckTakesALargeCrowd()
    {
        // no bombs; a city of 3000 gives large crowds of civilians
        using var board = new GridBoard(Save("Boom_num=0|sdNumber=\"1000,1000,1000,0,0,0\""));
        var before = board.Do("show CubeMan_0 0");
        // chest after chest, until the crowd that the paths gathered is large enough for the truck
        const string riding = @"truck pos=[^\n]*\n  Quad[^\n]*\n  CubeMan_\d+";
        int moves = 0;
        while (!Regex.IsMatch(board.Log.ToString(), riding) && ++moves < 150) board.Walk(watch: "show truck 1");
        var after = board.Do("frames 60; show coin_num 0; show numwzp_top 0; show Canvas 1; show CubeMan_0 0");
        Assert.True(moves < 150, "no truck came");                         // the crowd rides off
        Assert.True(int.Parse(Text(after, "coin_num")) > 1000);           // the chest's coins (and the path's)
        Assert.True(int.Parse(Text(after, "numwzp_top")) > 20);           // the civilians on the path
        Assert.Contains("fly_bq_text(Clone) pos=(10000,", after);          // the rewards flew to their counters
        Assert.True((Pos(before, "CubeMan_0") - Pos(after, "CubeMan_0")).Flat > 2, "the follower walked the path");
        Assert.DoesNotContain("Error", board.Log.ToString());
    }

    [Fact]
    public void TheCrowdStopsAtTheBagCap_AndTheLevelCapShowsLevelFull()
    {
        // 480 of a bag of 500: the first crowd fills the bag, and no later chest adds to it
        using (var board = new GridBoard(Save("Boom_num=0|sdNumber=\"1000,1000,1000,0,0,0\"", "numWzp=440")))
        {
            int moves = 0;
            while (!board.Log.ToString().Contains("text=\"兵营满了.\"") && ++moves < 60) board.Walk();
            var full = Text(board.Do("frames 60; show numwzp_top 0"), "numwzp_top");
            Assert.True(int.Parse(full) > 460, full);
            while (!board.Walk() && ++moves < 90) { }
            Assert.True(moves < 90, "no second chest");
            Assert.Equal(full, Text(board.Do("frames 60; show numwzp_top 0"), "numwzp_top"));
        }
        // 390 of a level of 400 (its 400 enemies): the crowd is cut at the level's size
        var save = Save("Boom_num=0|sdNumber=\"400,0,0,0,0,0\"|Level_Max_exc=0", "numWzp=350");
        using (var board = new GridBoard(save))
        {
            int moves = 0;
            while (board.Do("frames 30; show full_level 0").Contains("[inactive]") && ++moves < 60) board.Walk();
            Assert.True(moves < 60, "the level never filled");
            Assert.Equal(1f, float.Parse(Regex.Match(board.Do("show self_pro_center_wzp 0"), @"fill=([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture) * 1000 / 400, 2);
            // the chests' coins counted once, though the path's coins reached the counter first
            var coins = board.Do("frames 150; call donotdes SaveDatabq_sd; show coin_num 0");
            Assert.Equal(JsonNode.Parse(File.ReadAllText(Path.Combine(save, "map_init.json")))["sGlbData"][0]["numCoins"].ToString(), Text(coins, "coin_num"));
        }
    }

    [Fact]
    public void TheConversionToolRebuildsATappedCell_TheFireIceAndHookShotsFlyFromTheNewCellsOfThePath()
    {
        using var board = new GridBoard(Save("Boom_num=0"));
        float Span(string cell) => (Regex.Matches(cell, @"Cube pos=\(([-\d.]+), [-\d.]+, ([-\d.]+)\)").Select(m => new GridPoint(F(m.Groups[1].Value), 0, F(m.Groups[2].Value))).Aggregate((a, b) => a - b)).Flat;
        float before = Span(board.Do("show GridSub_0 1"));
        var after = board.Do("call bt_refreshgoods ChangeClick; frames 2; tap clonePlaneBack_0; frames 40; show GridSub_0 1; show zhuanhuan_bullet 1");
        Assert.NotEqual(before > 2.2f, Span(after) > 2.2f);                 // a straight piece became a corner or back
        Assert.Equal("2", Text(after, "num"));                                // of the 3 conversions saved
        // a gold or silver chest's tool (its third reward) goes to that tool's stock: the conversion stock
        // stays but for the conversion tool's own
        int Rewards() => Regex.Matches(board.Do("show Canvas 1"), @"fly_bq_text\(Clone\)").Count;
        bool kept = false;
        for (int moves = 0; moves < 40 && !kept; moves++)
        {
            var (num, rewards) = (Text(board.Do("show zhuanhuan_bullet 1"), "num"), Rewards());
            if (board.Walk(Chests.Take(6).ToArray()))
                kept = Rewards() - rewards > 2 && Text(board.Do("frames 150; show zhuanhuan_bullet 1"), "num") == num;
        }
        Assert.True(kept, "each tool went to the conversion stock");
        foreach (var (button, bullet) in new[] { ("zd_huo_Click", "shootcubeFire"), ("zd_bing_Click", "shootcubeIce"), ("zd_gouzi_Click", "shootcubezhuagou") })
        {
            board.Do("call bt_refreshgoods " + button);
            for (int moves = 0; !board.Log.ToString().Contains(bullet + "(Clone) pos=") && moves < 20; moves++)
                board.Walk(frames: 20, watch: $"show {bullet}(Clone) 0");
            Assert.Contains(bullet + "(Clone) pos=", board.Log.ToString());
        }
        Assert.DoesNotContain("Error", board.Log.ToString());
    }

    [Fact]
    public void ThePoisonCircleShrinksOnItsCountdown_CostsTheCrowdOutsideIt_AndEndsPausedWithTheFightPrompt()
    {
        // 5 free soldiers and 70 armed: the circle costs more than the free ones
        var output = Play.Run(Save("Boom_num=0", "numWzp=5|sdNumber=\"20,20,20,5,5,0\""), Enter + "; frames 200; show duquan_time 0; show duquan_Time_text 0; frames 200; show Map_sa_tip 1; "
            + "frames 2400; show Ask_enter_fight 1; show numwzp_top 0; show num_wzp_ask_wz 0; show num_p_wz 0; show num_enm_ask 0; show GridSub_0 1; "
            + "tap clonePlaneBack_0; frames 30; show GridSub_0 1", "--pref", "tech=1");
        Assert.Equal(7, Pos(output, "duquan_time").x);                       // the countdown up: "00:0N"
        Assert.Matches(@"duquan_Time_text [^\n]*text=""00:0\d""", output);
        Assert.Contains("text=\"        地图开始收缩\"", output);              // the banner: the map shrinks
        Assert.Equal("0", Text(output, "numwzp_top"));                        // the leader stood outside
        Assert.Matches(@"Ask_enter_fight pos=\(-2061, -1089, 0\)\n  Texttip", output);
        Assert.Matches(@"^\d+$", Text(output, "num_wzp_ask_wz"));             // the crowd that would fight
        Assert.Equal("0", Text(output, "num_p_wz"));                          // the rest taken from the armed
        Assert.Equal("110", Text(output, "num_enm_ask"));
        var cell = Regex.Matches(output, @"GridSub_0 pos=[^>]*?\n(?:    [^\n]*\n)*").Select(m => m.Value).ToArray();
        Assert.Equal(cell[0], cell[1]);                                          // paused: a tap turns nothing
        Assert.DoesNotContain("Error", output);
        // a fast circle steps over its target in one frame: it still stops there, waits and ends
        var fast = Play.Run(Save("Boom_num=0|du_speed=60"), Enter + "; frames 1700; show Ask_enter_fight 1", "--pref", "tech=1");
        Assert.Matches(@"Ask_enter_fight pos=\(-2061, -1089, 0\)\n  Texttip", fast);
    }

    [Fact]
    public void LeavingTheGrid_BackToTheMapOrRestartingTheStage_OrAskedToFight_EnteringTheFightSavesAndLoadsTheFight()
    {
        var back = Play.Run(Save(), Enter + "; call city_sel_menu_red back_mainMenu_grid; frames 2; show Ask_quite 1; "
            + "call city_sel_menu_red back_mainMenu_grid_ok; frames 60; show GridGroup; show Map_item_gray_3 0", "--pref", "tech=1");
        Assert.Contains("Ask_text pos=(0, -109, 0) text=\"返回主地图后", back);
        Assert.Matches(@"\[scene gridmove loaded\]\n\[frame \d+, scene gridmove\]\n> show GridGroup\nGridGroup pos=\(0, 0, 0\)\n> show Map_item_gray_3", back);

        var again = Play.Run(Save(), Enter + "; call city_sel_menu_red reclickselSave; frames 2; show Ask_quite 1; "
            + "call city_sel_menu_red back_mainMenu_grid_ok; frames 150; show GridGroup 0", "--pref", "tech=1");
        Assert.Contains("Ask_text pos=(0, -109, 0) text=\"重新开始后", again);
        Assert.Matches(@"\[scene gridmove loaded\]\n\[scene grid_map_0 loaded additively\]\n[^>]*> show GridGroup 0\nGridGroup pos=\(0, 0, 0\)\n  \.\.\. 625 children", again);

        var save = Save();
        var fight = Play.Run(save, Enter + "; call city_sel_menu_red enterFightAsk; frames 2; show Ask_enter_fight 1; show num_wzp_ask_wz 0; show num_enm_ask 0; "
            + "call city_sel_menu_red zp_show; frames 2; show Ask_enter_fight 0; call city_sel_menu_red enterFightAsk; frames 2; "
            + "call city_sel_menu_red enterFight; frames 90", "--pref", "tech=1");
        Assert.Matches(@"Ask_enter_fight pos=\(-2061, -1089, 0\)\n  Texttip \[inactive\]", fight);
        Assert.Equal("20", Text(fight, "num_wzp_ask_wz"));                  // the free soldiers against the 110 enemies
        Assert.Equal("110", Text(fight, "num_enm_ask"));
        Assert.Contains("Ask_enter_fight pos=(10000, 0, 0)", fight);           // the armoury instead
        Assert.Matches(@"> call city_sel_menu_red enterFight\n(> frames 90\n)?\[scene loadfight loaded\]\n(\[[^\n]*\n)*\[scene fightscenes loaded\]", fight);   // the loading scene, then the fight
        Assert.Contains("\"numCoins\": 1000", File.ReadAllText(Path.Combine(save, "map_init.json")));   // saved by the game
    }

    static readonly string[] Bombs = Enumerable.Range(0, 6).Select(i => "rangerNPC_" + i).ToArray();

    // a bomb's icon in the left panel while it chases the path; parked far to the left once it is gone
    static bool Chasing(string panel) => Regex.IsMatch(panel, @"gbBoomsub_\d pos=\(\d");
    static bool Gone(string panel) => Regex.IsMatch(panel, @"gbBoomsub_\d pos=\(-\d{4}");

    static void WalkUntil(GridBoard board, Func<bool> done, string[] toward = null, int moves = 150, string watch = null)
    {
        while (!done() && moves-- > 0) board.Walk(toward, watch: watch, frames: watch == null ? 10 : 20);
        Assert.True(done(), "not reached: " + board.Log.ToString().Split('\n').Last(l => l.StartsWith(">")));
    }

    [Fact]
    public void ABombLocksOnThePathWalksItAndBlowsUp_ItsLossComesFirstFromTheFreeSoldiers_ThePathFlips()
    {
        // no free soldiers, 40 in the army: a blast of 10-25 takes what the path gave and the rest from the army
        using var board = new GridBoard(Save("Boom_num=6|Boom_speed=3|du_speed=0.1", "numWzp=0"), "boom=1");
        WalkUntil(board, () => Chasing(board.Do("show LeftBoomPlane 1")), Bombs);
        Assert.Equal("1", Text(board.Do("show boomCount 1"), "num"));
        string before = "", hud;
        const string show = "show LeftBoomPlane 1; show bag_pro_back; show self_pro_center_wzp 0";
        for (int wait = 0; wait < 40 && !Gone(hud = board.Do("frames 15; " + show)); wait++) before = hud;
        var after = board.Do("frames 90; " + show + "; show wudiTime 0");
        int Crowd(string o) => (int)MathF.Round(F(Regex.Match(o, @"fill=([\d.]+)").Groups[1].Value) * 1000);
        int free = int.Parse(Text(before, "numwzp_top")), army = int.Parse(Text(before, "numyzp")), loss = Crowd(before) - Crowd(after);
        Assert.InRange(loss, 10, 25);
        Assert.Equal(Math.Max(0, free - loss), int.Parse(Text(after, "numwzp_top")));
        Assert.Equal(army - Math.Max(0, loss - free), int.Parse(Text(after, "numyzp")));
        Assert.True(Pos(after, "wudiTime").y > 0, "the path flipped: a new start");
        // the next chase: the player turns the cell that the bomb is stepping onto, so the path ends
        // before it; it blows up there, as at the path's end
        WalkUntil(board, () => Chasing(board.Do("show LeftBoomPlane 1")), Bombs);
        var bomb = "rangerNPC_" + Regex.Match(board.Do("show LeftBoomPlane 1"), @"gbBoomsub_(\d) pos=\(\d").Groups[1].Value;
        for (float frame = 0, last = 0, h; frame < 300; frame++, last = h)
        {
            var at = Pos(board.Do("frames 1; show " + bomb + " 0"), bomb);
            float x = MathF.Round(at.x / 2.58f), z = MathF.Round(at.z / 2.58f);
            h = new GridPoint(at.x - x * 2.58f, 0, at.z - z * 2.58f).Flat;      // from the centre of the cell below it
            if (frame > 0 && h < 0.6f && h < last && at.y > 0) { board.Do($"tap clonePlaneBack_{(x + 12) * 25 + z + 12}"); break; }
        }
        bool blown = false;
        for (int wait = 0; wait < 30 && !blown; wait++) blown = Pos(board.Do("frames 2; show " + bomb + " 0"), bomb).y < 0;
        Assert.True(blown, "the bomb blew up where the path was cut");
        Assert.DoesNotContain("Error", board.Log.ToString());
    }

    [Fact]
    public void ABombChasingThePathIsDefusedByAChest_OrBlownUpByAShot_EachPaysCoinsAndExperience()
    {
        var save = Save("Boom_num=6|Boom_speed=0.2|du_speed=0.1");
        using (var board = new GridBoard(save, "boom=1"))
        {
            // a chest reached while bombs chase the path defuses them (a bomb that got there first blew up)
            bool defused = false;
            for (int round = 0; round < 3 && !defused; round++)
            {
                WalkUntil(board, () => Chasing(board.Do("show LeftBoomPlane 1")), Bombs);
                int soldiers = int.Parse(Text(board.Do("show numwzp_top 0"), "numwzp_top"));
                for (int moves = 0; moves < 100 && !board.Walk(); moves++) { }
                var after = board.Do("show LeftBoomPlane 1; show numwzp_top 0");
                defused = !Chasing(after) && soldiers - int.Parse(Text(after, "numwzp_top")) < 10;
            }
            Assert.True(defused);
            board.Do("call bt_refreshgoods zd_huo_Click");
            int Hits() => Regex.Matches(board.Log.ToString(), @"fly_hp_text\(Clone\) pos=").Count;
            int hits = Hits();
            WalkUntil(board, () => Hits() > hits, Bombs, watch: "show fly_hp_text(Clone) 0");
            for (int moves = 0; moves < 100 && !board.Walk(); moves++) { }     // the next chest saves the player
        }
        // the experience of both reached the level bar, and was saved with the coins
        var player = JsonNode.Parse(File.ReadAllText(Path.Combine(save, "map_init.json")))["sGlbData"][0];
        Assert.True((int)player["lvnum"] >= 2, player.ToJsonString());
        Assert.True((int)player["numCoins"] > 1100, player.ToJsonString());
    }

    [Fact]
    public void TheHeroChasesThePathToTheCrowd_ThePlayerFleesPaying_DuelsForCoins_OrCapturesIt()
    {
        // the hero walks grid_map_1
        // (no poison circle: the crowd's counter changes only by the hero)
        var save = Save("Boom_num=0|map_real_id=1|du_speed=0", "numWzp=200");
        using var board = new GridBoard(save, "boom=1");
        // a path toward the hero, waiting whenever it is near
        bool Met() => board.Do("frames 45; show hero_back_black 0").Contains("hero_back_black pos=(530, 1106");
        void Meet()
        {
            bool met = false;
            for (int moves = 0; moves < 200 && !(met = Met()); moves++)
                if (board.Near("HeroNPC") > 3) board.Approach("HeroNPC");
            Assert.True(met, "the hero never came");
        }
        int Count(string o, string name) => int.Parse(Text(o, name));

        Meet();
        var flee = board.Do("frames 60; show numwzp_top 0; call taopao_Back taopaoclick; frames 2; show taopao_Back 1");
        var fled = board.Do("call taopao_Back taopaoOk; frames 90; show hero_back_black 0; show numwzp_top 0");
        Assert.Equal(Count(flee, "numwzp_top") - Count(flee, "zg_num"), Count(fled, "numwzp_top"));
        Assert.Equal(-1460, Pos(fled, "hero_back_black").x);

        Meet();
        // the player's coins as the game saves them (the counter can run ahead of them while a chest's
        // reward counts up)
        int Coins() => (int)JsonNode.Parse(File.ReadAllText(Path.Combine(save, "map_init.json")))["sGlbData"][0]["numCoins"];
        var duel = board.Do("frames 60; show numwzp_top 0; call donotdes SaveDatabq_sd; call MeetHeroSel yingzhanclick");
        int coins = Coins();
        string result = "";
        for (int wait = 0; wait < 20 && Pos(result = board.Do("frames 30; show fightresultback 1"), "fightresultback").x < 0; wait++) { }
        // the coins fly to the counter and count up to what is saved
        var paid = board.Do("call fightresultback iKnow; frames 60; show numwzp_top 0; call donotdes SaveDatabq_sd; show coin_num 0");
        for (int wait = 0; wait < 10 && Count(paid, "coin_num") != Coins(); wait++) paid = board.Do("frames 15; show numwzp_top 0; call donotdes SaveDatabq_sd; show coin_num 0");
        Assert.Equal(Count(duel, "numwzp_top") - Count(result, "Text_zw") - Count(result, "Text_fl"), Count(paid, "numwzp_top"));
        Assert.Equal(coins + Count(result, "Text_jb"), Count(paid, "coin_num"));

        Meet();
        var caught = board.Do("call MeetHeroSel buhuoclick; frames 90; show hero_back_black 0; show catchHero_back_black 1");
        Assert.Equal(-2000, Pos(caught, "hero_back_black").x);
        Assert.Matches(@"catchHero_back_black pos=\(530, 1106, 0\)\n  pro_center pos=\([^)]*\)\n", caught);   // its bar full
        Assert.Equal(-2000, Pos(board.Do("call MeetHeroSel close_hero; frames 5; show catchHero_back_black 0"), "catchHero_back_black").x);
        Assert.DoesNotContain("Error", board.Log.ToString());
    }
}

// A stage played interactively: commands go in a batch at a time, each answer is read up to a marker.
// Walk() plays as a player does: it reads the cells and taps the cell at the open end of the path (or
// turns the end at the board's edge), steering at corners toward the nearest of some objects (the
// chests unless told). The path runs from the start cell (where wudiTime stands until it grows, and
// again after each flip) through the first cell the player joined to it.
sealed class GridBoard : Play.Session
{
    int start, first = -1, opened;
    Dictionary<int, (GridPoint pos, GridPoint[] cubes, bool on)> cells;
    readonly Dictionary<int, int> taps = new Dictionary<int, int>();

    public GridBoard(string save, params string[] prefs) : base(save, new[] { "--pref", "tech=1" }.Concat(prefs.SelectMany(x => new[] { "--pref", x })).ToArray())
    {
        Do(GridTests.Enter);
        Read();
        FindStart();
    }

    void Read()
    {
        cells = new Dictionary<int, (GridPoint, GridPoint[], bool)>();
        foreach (var block in Do("show GridGroup 2", false).Split("  GridSub_").Skip(1))
        {
            var name = block.Substring(0, block.IndexOf(' '));
            var cubes = Regex.Matches(block, @"    Cube pos=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)")
                .Select(m => new GridPoint(GridTests.F(m.Groups[1].Value), GridTests.F(m.Groups[2].Value), GridTests.F(m.Groups[3].Value))).ToArray();
            cells[int.Parse(name)] = (GridTests.Pos("GridSub_" + block, "GridSub_" + name), cubes, !block.StartsWith(name + " [inactive]"));
        }
    }

    // after a flip the path starts again where wudiTime stands; false while it is off the board
    bool FindStart()
    {
        var at = GridTests.Pos(Do("show wudiTime 0"), "wudiTime");
        int cell = cells.OrderBy(c => (c.Value.pos - at).Flat).First().Key;
        if (at.y < 0 || (cell == start && first == -1)) return at.y > 0;
        start = cell;
        first = -1;
        taps.Clear();
        return true;
    }

    // the cell beyond the opening at cube (-1 off the board)
    int Beyond(int cell, GridPoint cube)
    {
        var d = cube - cells[cell].pos;
        int n = Math.Abs(d.z) > Math.Abs(d.x) ? cell + Math.Sign(d.z) : cell + 25 * Math.Sign(d.x);
        bool onBoard = n >= 0 && n < 625 && (Math.Abs(n - cell) == 25 || n / 25 == cell / 25);
        return onBoard && cells[n].on ? n : -1;
    }

    GridPoint Joint(int a, int b) => cells[a].cubes.FirstOrDefault(x => cells[b].cubes.Any(y => (x - y).Length < 1), new GridPoint(0, -1000, 0));

    // the joined cells from the start through the first, and the open cube at their end
    (List<int> cells, GridPoint open) Path()
    {
        var path = new List<int>();
        if (first == -1 || Joint(start, first).y < -100) { first = -1; return (path, default); }
        var from = Joint(start, first);
        for (int end = start, n; (n = Beyond(end, from)) != -1 && n != start && !path.Contains(n); end = n)
        {
            var joint = Joint(n, end);
            if (joint.y < -100 || (joint - from).Length >= 1) break;
            from = cells[n].cubes.First(c => !c.Equals(joint));
            path.Add(n);
        }
        return (path, from);
    }

    // how far an object stands from the nearest cell of the path (its start too)
    public float Near(string name)
    {
        Read();
        FindStart();
        var at = GridTests.Pos(Do($"show {name} 0"), name);
        return Path().cells.Append(start).Min(c => (cells[c].pos - at).Flat);
    }

    // one move of the player; true when it opened a chest; watch: commands to run every 2 frames after the tap
    public bool Walk(string[] toward = null, int frames = 10, string watch = null)
    {
        toward ??= GridTests.Chests;
        var shown = Do(string.Join("; ", toward.Select(c => "show " + c + " 0")));
        var (path, open) = Path();
        int end = path.Count > 0 ? path[^1] : start;
        var from = path.Count > 0 ? open : cells[start].pos;
        var target = toward.Select(c => GridTests.Pos(shown, c)).Where(c => c.y > 0).OrderBy(c => (c - from).Length).FirstOrDefault(from);
        if (path.Count == 0) open = cells[start].cubes.OrderBy(c => (c - target).Length).First();
        // at the board's edge or after 4 taps in vain the end is turned, else the cell before it
        int next = new[] { Beyond(end, open) }.Concat(path.AsEnumerable().Reverse()).Append(start).First(c => c != -1 && taps.GetValueOrDefault(c) < 4 || c == start);
        taps[next] = taps.GetValueOrDefault(next) + 1;
        Do($"tap clonePlaneBack_{next}" + (watch == null ? $"; frames {frames}" : string.Concat(Enumerable.Repeat("; frames 2; " + watch, frames / 2))));
        Read();
        if (first == -1 && next != start && Math.Abs(next - start) is 1 or 25 && Joint(start, next).y > -100) first = next;
        var (now, nowOpen) = Path();
        if (Settle(watch) is bool settled) return settled;
        // a joined corner that turns away from the target is turned once more
        if (now.Contains(next) && now.Count > path.Count && (nowOpen - target).Length > (open - target).Length + 1 && taps[next] < 3)
        {
            taps[next]++;
            Do($"tap clonePlaneBack_{next}; frames {frames}");
            Read();
        }
        return false;
    }

    // after a tap: true when a chest opened (the leader walks on, the path flips), false when the path
    // starts anew, else null; watch: commands to run while the leader walks on
    bool? Settle(string watch = null)
    {
        int count = Regex.Matches(Do("show Canvas 1"), @"fly_bq_text\(Clone\)").Count;
        if (count > opened)
        {
            opened = count;
            for (int wait = 0; wait < 8 && !FindStart(); wait++) Do("frames 30; show Canvas 1" + (watch == null ? "" : "; " + watch));
            Read();
            return true;
        }
        return FindStart() ? false : null;
    }

    // the side of a cell that a cube opens to, as the step to the cell beyond (+-1 in z, +-25 in x)
    int Side(int cell, GridPoint cube) => Beyond(cell, cube) is var n && n != -1 ? n - cell : 0;
    int[] Sides(int cell) => cells[cell].cubes.Select(c => { var d = c - cells[cell].pos; return Math.Abs(d.z) > Math.Abs(d.x) ? Math.Sign(d.z) : 25 * Math.Sign(d.x); }).ToArray();
    int Step(int cell, int side) => cell + side is var n && n >= 0 && n < 625 && (Math.Abs(side) == 25 || n / 25 == cell / 25) && cells[n].on ? n : -1;

    // one move toward an object's cell: the shortest route that the pieces allow (a straight piece leads
    // on, a corner turns either way), around the chests, is planned from the open end; the cell beyond
    // the end is turned until it leads along the route
    public void Approach(string name)
    {
        var shown = Do(string.Join("; ", GridTests.Chests.Append(name).Select(c => "show " + c + " 0")));
        int Cell(GridPoint at) => cells.OrderBy(c => (c.Value.pos - at).Flat).First().Key;
        var goal = GridTests.Pos(shown, name);
        if (goal.y < 0) { Do("frames 10"); return; }
        int target = Cell(goal);
        var (path, open) = Path();
        int end = path.Count > 0 ? path[^1] : start;
        var avoid = GridTests.Chests.Select(c => GridTests.Pos(shown, c)).Where(c => c.y > 0).Select(Cell).Concat(path).Append(start).Append(target).ToHashSet();
        avoid.UnionWith(taps.Where(t => t.Value >= 4).Select(t => t.Key));
        var from = new Dictionary<(int cell, int side), (int cell, int side)>();
        var queue = new Queue<(int cell, int side)>();
        foreach (var side in path.Count > 0 ? new[] { Side(end, open) } : Sides(start))
            if (Step(end, side) is var n && n != -1 && !avoid.Contains(n)) { queue.Enqueue((n, side)); from[(n, side)] = (-1, 0); }
        // a corner that ends the path may be turned the other way (-2)
        int[] Turns(int side) => new[] { Math.Abs(side) == 1 ? 25 : 1, Math.Abs(side) == 1 ? -25 : -1 };
        int into = end - (path.Count > 1 ? path[^2] : start);
        if (path.Count > 0 && Sides(end) is var ends && ends[0] != -ends[1])
            foreach (var side in Turns(into))
                if (Step(end, side) is var n && n != -1 && !avoid.Contains(n) && from.TryAdd((n, side), (-2, 0))) queue.Enqueue((n, side));
        while (queue.Count > 0)
        {
            var (cell, side) = queue.Dequeue();
            if (Step(cell, target - cell) == target && Math.Abs(cell - target) is 1 or 25)
            {
                var route = new List<(int cell, int side)>();
                for (var at = (cell, side); at.cell >= 0; at = from[at]) route.Insert(0, at);
                int next = route[0].cell, back = -route[0].side, on = route.Count > 1 ? route[1].side : back;
                for (int tap = 0; tap < 3 && from[route[0]].cell == -2 && !(Sides(end).Contains(-into) && Sides(end).Contains(-back)); tap++)
                {
                    Do($"tap clonePlaneBack_{end}; frames 10");
                    Read();
                }
                // the game joins a cell when it turns: even one that already leads on turns a full round
                bool Leads() => Sides(next).Contains(back) && Sides(next).Contains(on);
                for (int tap = 0; tap < 4 && (tap == 0 || !Leads()); tap++)
                {
                    Do($"tap clonePlaneBack_{next}; frames 10");
                    Read();
                }
                if (!Leads()) taps[next] = 4;
                if (first == -1 && Joint(start, next).y > -100) first = next;
                Settle();
                return;
            }
            var piece = Sides(cell);
            foreach (var turn in piece[0] == -piece[1] ? new[] { side } : Turns(side))
                if (Step(cell, turn) is var n && n != -1 && !avoid.Contains(n) && from.TryAdd((n, turn), (cell, side))) queue.Enqueue((n, turn));
        }
        Walk(new[] { name });
    }
}

public readonly struct GridPoint
{
    public readonly float x, y, z;
    public GridPoint(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static GridPoint operator -(GridPoint a, GridPoint b) => new GridPoint(a.x - b.x, a.y - b.y, a.z - b.z);
    public float Flat => MathF.Sqrt(x * x + z * z);
    public float Length => MathF.Sqrt(x * x + y * y + z * z);
}
