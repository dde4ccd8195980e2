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
            + "show rangerNPC_0 0; show rangerNPC_2 0; show bottom_bq_pro 0", "--pref", "tech=1");
        Assert.Contains("[scene grid_map_0 loaded additively]", output);
        Assert.Contains("... 625 children", output);
        var leader = Pos(output, "MainActor");
        Assert.True((Pos(output, "CubeMan_0") - leader).Flat < 2, "the crowd stands at the leader's cell");
        foreach (var thing in new[] { "Planejin", "Planetong2", "rangerNPC_0", "rangerNPC_2" })
            Assert.True(Pos(output, thing).y > 0, thing + " stands on a cell of the board");
        Assert.Equal(207, Pos(output, "bottom_bq_pro").y);     // the grid's weapon bar is up: state "gridinit"
        Assert.DoesNotContain("Error", output);
    }

    [Fact]
    public void TappingAtThePathsEndGrowsItToAChest_ItsRewardsAndTheCrowdOnItReachTheCounters_ATruckTakesALargeCrowd()
    {
        // no bombs; a city of 3000 gives large crowds of civilians
        using var board = new GridBoard(Save("Boom_num=0|sdNumber=\"1000,1000,1000,0,0,0\""));
        var before = board.Do("show CubeMan_0 0");
        int moves = 0;
        while (!board.Walk() && ++moves < 60) { }
        var after = board.Do("show truck 1; frames 60; show coin_num 0; show numwzp_top 0; show Canvas 1; show CubeMan_0 0");
        Assert.True(moves < 60, "no chest reached");
        Assert.True(int.Parse(Text(after, "coin_num")) > 1000);           // the chest's coins (and the path's)
        Assert.True(int.Parse(Text(after, "numwzp_top")) > 20);           // the civilians on the path
        Assert.Contains("fly_bq_text(Clone) pos=(10000,", after);          // the rewards flew to their counters
        Assert.Matches(@"truck pos=[^\n]*\n  Quad[^\n]*\n  CubeMan_\d+", after);   // the crowd rides off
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
        using (var board = new GridBoard(Save("Boom_num=0|sdNumber=\"400,0,0,0,0,0\"|Level_Max_exc=0", "numWzp=350")))
        {
            int moves = 0;
            while (board.Do("frames 30; show full_level 0").Contains("[inactive]") && ++moves < 60) board.Walk();
            Assert.True(moves < 60, "the level never filled");
            Assert.Equal(1f, float.Parse(Regex.Match(board.Do("show self_pro_center_wzp 0"), @"fill=([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture) * 1000 / 400, 2);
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
        foreach (var (button, bullet) in new[] { ("zd_huo_Click", "shootcubeFire"), ("zd_bing_Click", "shootcubeIce"), ("zd_gouzi_Click", "shootcubezhuagou") })
        {
            board.Do("call bt_refreshgoods " + button);
            for (int moves = 0; !board.Log.ToString().Contains(bullet + "(Clone) pos=") && moves < 20; moves++)
                board.Walk(20, $"show {bullet}(Clone) 0");
            Assert.Contains(bullet + "(Clone) pos=", board.Log.ToString());
        }
        Assert.DoesNotContain("Error", board.Log.ToString());
    }
}

// A stage played interactively: commands go in a batch at a time, each answer is read up to a marker.
// Walk() plays as a player does: it reads the cells, finds where the path from the start cell ends and
// taps the cell at its open end (or turns the end at the board's edge), steering at corners toward
// the nearest chest; after a chest the path flips and starts again from where it ended.
sealed class GridBoard : IDisposable
{
    readonly Process p;
    int marks, start, opened;
    Dictionary<int, (GridPoint pos, GridPoint[] cubes, bool on)> cells;
    readonly Dictionary<int, int> taps = new Dictionary<int, int>();
    public readonly StringWriter Log = new StringWriter();

    public GridBoard(string save, string enter = null)
    {
        var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (var a in new[] { typeof(Program).Assembly.Location, "--save", save, "--pref", "tech=1" }) psi.ArgumentList.Add(a);
        p = Process.Start(psi);
        Do(enter ?? GridTests.Enter);
        Read();
        start = Cell(GridTests.Pos(Do("show MainActor 0"), "MainActor"));
    }

    public string Do(string commands)
    {
        var mark = "end_of_answer_" + ++marks;
        p.StandardInput.Write(commands.Replace("; ", "\n") + "\nshow " + mark + "\n");
        p.StandardInput.Flush();
        var sb = new StringBuilder();
        for (string line; (line = p.StandardOutput.ReadLine()) != null && line != "no object " + mark;)
            if (line != "> show " + mark) sb.AppendLine(line);
        Log.Write(sb);
        return sb.ToString();
    }

    void Read()
    {
        cells = new Dictionary<int, (GridPoint, GridPoint[], bool)>();
        foreach (var block in Do("show GridGroup 2").Split("  GridSub_").Skip(1))
        {
            var name = block.Substring(0, block.IndexOf(' '));
            var cubes = Regex.Matches(block, @"    Cube pos=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)")
                .Select(m => new GridPoint(GridTests.F(m.Groups[1].Value), GridTests.F(m.Groups[2].Value), GridTests.F(m.Groups[3].Value))).ToArray();
            cells[int.Parse(name)] = (GridTests.Pos("GridSub_" + block, "GridSub_" + name), cubes, !block.StartsWith(name + " [inactive]"));
        }
    }

    int Cell(GridPoint at) => cells.OrderBy(c => (c.Value.pos - at).Flat).First().Key;

    // the cell beyond the opening at cube (-1 off the board)
    int Beyond(int cell, GridPoint cube)
    {
        var d = cube - cells[cell].pos;
        int n = Math.Abs(d.z) > Math.Abs(d.x) ? cell + Math.Sign(d.z) : cell + 25 * Math.Sign(d.x);
        bool onBoard = n >= 0 && n < 625 && (Math.Abs(n - cell) == 25 || n / 25 == cell / 25);
        return onBoard && cells[n].on ? n : -1;
    }

    // the joined cells from the start through one of its openings, and the open cube at their end
    (List<int> cells, GridPoint open) Path(GridPoint from)
    {
        var path = new List<int>();
        for (int end = start, n; (n = Beyond(end, from)) != -1 && n != start && !path.Contains(n); end = n)
        {
            var joint = cells[n].cubes.Where(c => (c - from).Length < 1).ToArray();
            if (joint.Length == 0) break;
            from = cells[n].cubes.First(c => !c.Equals(joint[0]));
            path.Add(n);
        }
        return (path, from);
    }
    (List<int> cells, GridPoint open) Path() => cells[start].cubes.Select(Path).OrderByDescending(x => x.cells.Count).First();

    // one move of the player; true when it opened a chest; watch: commands to run every 2 frames after the tap
    public bool Walk(int frames = 10, string watch = null)
    {
        var chests = Do(string.Join("; ", GridTests.Chests.Select(c => "show " + c + " 0")));
        var (path, open) = Path();
        int end = path.Count > 0 ? path[^1] : start;
        var from = path.Count > 0 ? open : cells[start].pos;
        var target = GridTests.Chests.Select(c => GridTests.Pos(chests, c)).Where(c => c.y > 0).OrderBy(c => (c - from).Length).First();
        if (path.Count == 0) open = cells[start].cubes.OrderBy(c => (c - target).Length).First();
        int next = Beyond(end, open);
        if (next == -1 || taps.GetValueOrDefault(next) >= 4) next = end;
        taps[next] = taps.GetValueOrDefault(next) + 1;
        Do($"tap clonePlaneBack_{next}" + (watch == null ? $"; frames {frames}" : string.Concat(Enumerable.Repeat("; frames 2; " + watch, frames / 2))));
        Read();
        var (now, nowOpen) = Path();
        int count = Regex.Matches(Do("show Canvas 1"), @"fly_bq_text\(Clone\)").Count;
        if (count > opened)
        {
            opened = count;
            Do("frames 40; show Canvas 1; frames 40; show Canvas 1; frames 40; show Canvas 1");
            start = now.Count > 0 ? now[^1] : start;
            taps.Clear();
            Read();
            return true;
        }
        // a joined corner that turns away from the chest is turned once more
        if (now.Contains(next) && now.Count > path.Count && (nowOpen - target).Length > (open - target).Length + 1 && taps[next] < 3)
        {
            taps[next]++;
            Do($"tap clonePlaneBack_{next}; frames {frames}");
            Read();
        }
        return false;
    }

    public void Dispose()
    {
        p.StandardInput.WriteLine("quit");
        p.WaitForExit();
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
