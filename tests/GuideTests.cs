/*
 * Drives the game through Play and GridBoard with semicolon-separated scripts (frames to wait,
 * call a handler on an object, tap an object, show an object's state) and asserts on the printed
 * positions and [inactive] flags. The save folder carries state between sessions, so a later run
 * sees what an earlier one wrote to PlayerPrefs.json. The three tests cover the intro lessons, the
 * guided first start and a later start, and the first bomb chase.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class GuideTests
{
    [Fact]
    public void TheIntroLessonTurnsTheTappedCellsAndEachLessonOpensTheNext()
    {
        // Each lesson page is opened by its Canvas button, and the frame waits give turns and
        // walks time to finish before the next tap or show.
        var output = Play.Run(Play.NewSaveFolder(),
            "frames 10; call Canvas bt_0; frames 2; tap planeback_0; frames 10; tap planeback_1; frames 10; show tech_1_pic; frames 60; show pic_2; " +
            "call Canvas bt_2; frames 2; tap grid_group_1/GridMod_0/planeback_0; frames 10; tap grid_group_1/GridMod_1/planeback_1; frames 12; show CubeMan; frames 140; show pic_4; " +
            "call Canvas bt_4; frames 2; tap grid_group_2/GridMod_0/planeback_0; frames 10; tap grid_group_2/GridMod_1/planeback_1; frames 15; show CubeMan; frames 20; " +
            "tap grid_group_2/GridMod_2/planeback_2; frames 40; tap grid_group_2/GridMod_3/planeback_3; frames 80; tap grid_group_2/GridMod_4/planeback_4; frames 40; " +
            "tap grid_group_2/GridMod_5/planeback_5; frames 40; show tech_5; frames 180; show pic_7",
            "lesson");
        Assert.Contains("do_well pos=(578, 618.8, 0)", output);               // lesson 1: both cells turned
        // A picture shown at (540, 1080, 0) marks the close of one lesson before the next button
        // is called.
        Assert.Contains("pic_2 pos=(540, 1080, 0)", output);
        Assert.Contains("CubeMan pos=(3.02, 0, 0)\n  face pos=(4.02, 0, 0)", output);   // walks east, facing east
        Assert.Contains("pic_4 pos=(540, 1080, 0)", output);
        Assert.Contains("CubeMan pos=(538.24, 0, 0)\n  face pos=(539.24, 0, 0)", output);
        Assert.Contains("do_well pos=(578, 648, 0)", output);                 // lesson 5: the path of six is laid
        Assert.Contains("pic_7 pos=(540, 1080, 0)", output);
    }

    [Fact]
    public void AFirstStartIsGuidedFromTheBarracksThroughTheGridLessonToItsEnd_ThenTheGamePlaysAsUsual()
    {
        var save = Play.NewSaveFolder();
        using (var game = new Play.Session(save))
        {
            // Opens and closes the barracks and armoury lists in turn, then waits 200 frames for
            // the guide_11 tip.
            var map = game.Do("frames 40; call bt_refreshgoods bingyingClick; frames 62; call List_item_by_0/bt_xx xxbq_click; frames 62; " +
                "call bt_close_by close_list; call bt_refreshgoods bingqiClick; frames 62; call bt_close_bq close_list; frames 200; show guide_11 0");
            Assert.Contains("guide_11 pos", map);                                   // the barracks, the armoury, then: the city
            // Choosing the map item and saving the city choice enters the lesson grid.
            game.Do("call Map_item_gray_3 selCheckPoint; frames 3; call city_sel_menu_red clickselSave; frames 90");
            Assert.Contains("MainActor pos=(-5.16, 1.69, 20.64)", game.Do("show MainActor 0"));   // the lesson grid's first cell
            // the player taps where the hand points until the lesson's last tip
            var taught = "";
            // One action per round, stopping once guide_18 is active or after 100 rounds.
            for (int i = 0; i < 100 && game.Do("show guide_18 0").Contains("[inactive]"); i++)
            {
                // Group 1 catches the inactive flag; groups 2 and 3 catch the hand's x and y.
                var hand = Regex.Match(game.Do("show hand_pt_guide 0"), @"hand_pt_guide( \[inactive\])? pos=\(([-\d.]+), ([-\d.]+)");
                // Maps a position to a grid index in steps of 16 * 2.58 = 41.28 from -50, offset
                // by 12: x = -50 gives 12 and x = -8.72 gives 13. The cell name is w * 25 + h, so
                // 237 is w = 9, h = 12.
                int w = (int)Math.Round((float.Parse(hand.Groups[2].Value, CultureInfo.InvariantCulture) + 50) / 16 / 2.58) + 12;
                int h = (int)Math.Round((float.Parse(hand.Groups[3].Value, CultureInfo.InvariantCulture) + 50) / 16 / 2.58) + 12;
                var tips = game.Do("show guide 1");
                var tool = Regex.Match(tips, "guide_(15|28) pos");
                // The tool number is recorded before pressing the change button, so the order of
                // tips shows in the taught string.
                if (tool.Success) { taught += tool.Groups[1].Value + " "; game.Do("call bt_refreshgoods ChangeClick; frames 2"); }   // the tool, as the tip says
                else if (Regex.IsMatch(tips, "guide_(27|29) pos"))                                                                   // then any cell
                    taught += Regex.Match(game.Do("tap clonePlaneBack_237; frames 10; show GridSub_237 0"), @"\(.*\)").Value + " ";
                else game.Do(hand.Groups[1].Success ? "frames 10" : $"tap clonePlaneBack_{w * 25 + h}; frames 10");
            }
            Assert.Equal("15 (-7.74, 1, 0) 28 (-7.74, 1.69, 0) ", taught);          // the tool after the 2nd and 3rd chest: 237 converted and back
            Assert.DoesNotContain("[inactive]", game.Do("show guide_18 0"));          // the four chests reached: the last tips
            // Closes the last two tip buttons before looking at the first fight.
            var end = game.Do("call back_ter guide_18_bt; frames 5; call back_ter guide_30_bt; frames 5; show guide_20 0; show direct_fight 0; show zhuanhuan_bullet 0");
            Assert.Contains("guide_20 pos", end);                                   // on to the first fight's tips
            Assert.DoesNotContain("[inactive]", end);                               // the hidden buttons are back
        }
        // Read after the session is disposed, when its prefs are on disk.
        Assert.Contains("\"tech\":1", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
        // A second run on the same save, which now holds the finished lesson.
        var second = Play.Run(save, "frames 5; show guide 1; show direct_fight 0");
        Assert.DoesNotMatch(@"guide_\d+ pos", second);                           // no tip on a later start
        Assert.Contains("direct_fight pos", second);
    }

    [Fact]
    public void TheFirstBombChasePausesTheGameOnItsTip_ThenGoesOn_AndIsNotTaughtAgain()
    {
        var save = Play.NewSaveFolder();
        // This one-frame run writes map_0.json, which is edited before the board opens.
        Play.Run(save, "frames 1");
        var map = Path.Combine(save, "map_0.json");                              // a slow poison circle, more bombs
        // Replace needs the exact spacing shown; any other text leaves the map unchanged.
        File.WriteAllText(map, File.ReadAllText(map).Replace("\"du_speed\": 1.0", "\"du_speed\": 0.1").Replace("\"Boom_num\": 3", "\"Boom_num\": 6"));
        using (var board = new GridBoard(save))
        {
            var bombs = new[] { "rangerNPC_0", "rangerNPC_1", "rangerNPC_2", "rangerNPC_3", "rangerNPC_4", "rangerNPC_5" };
            // Walks the bomb NPCs up to 150 times until the chase tip appears.
            for (int i = 0; i < 150 && !board.Do("show guide_19 0").Contains("guide_19 pos"); i++) board.Walk(bombs);
            Assert.Contains("guide_19 pos", board.Do("show guide_19 0"));          // the first chase: its tip
            const string show = "show rangerNPC_0 0; show rangerNPC_1 0; show rangerNPC_2 0; show MainActor 0";
            var before = board.Do(show);
            // 30 frames on the tip, then 60 more until it hides, then 30 in which the actors move
            // again.
            board.Do("frames 30");
            Assert.Equal(before, board.Do(show));                                    // paused on the tip: nothing moves
            board.Do("frames 60");
            Assert.Contains("guide_19 [inactive]", board.Do("show guide_19 0"));
            board.Do("frames 30");
            Assert.NotEqual(before, board.Do(show));                                 // and on it goes
        }
        // The boom key lets a later start skip the chase tip.
        Assert.Contains("\"boom\":1", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
    }
}
