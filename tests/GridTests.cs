// Grid play (jobs 6-10 and 12), run from the start program as a player would. A stage's layout is
// random, so the longer runs play it interactively: they read the cells back and tap where the path
// ends, as a player looks at the board before each tap.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class GridTests
{
    const string Enter = "frames 5; call Map_item_gray_3 selCheckPoint; frames 3; call city_sel_menu_red clickselSave; frames 90";

    // a save folder holding the shipped data, with the stage (Ironhold, MapId 3) and the player's stats changed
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
            foreach (var kv in changes.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split('=')))
                at(root)[kv[0].Trim()] = JsonNode.Parse(kv[1]);
            File.WriteAllText(path, root.ToJsonString());
        }
        Edit("map_0.json", r => r["sMapItem"].AsArray().First(m => (int)m["MapId"] == 3), city);
        Edit("map_init.json", r => r["sGlbData"][0], player);
        return save;
    }

    static Vector Pos(string output, string name)
    {
        var m = Regex.Match(output, Regex.Escape(name) + @"(?: \[inactive\])? pos=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
        Assert.True(m.Success, name + " not shown");
        return new Vector(F(m.Groups[1].Value), F(m.Groups[2].Value), F(m.Groups[3].Value));
    }
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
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
}

readonly struct Vector
{
    public readonly float x, y, z;
    public Vector(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector operator -(Vector a, Vector b) => new Vector(a.x - b.x, a.y - b.y, a.z - b.z);
    public float Flat => MathF.Sqrt(x * x + z * z);
}
