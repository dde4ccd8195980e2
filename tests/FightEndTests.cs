/*
 * Each test builds a command script of frames, call and show steps, runs it with Play.Run on its
 * own save folder with the tech pref set to 1, and checks two things: the returned text, whose
 * object lines give a position, any text and the component names, and the JSON files the game
 * writes into that folder. The Fight helper makes the shared opening: pick a city, watch ads in
 * the grid, start the fight with the first teams, and close the help window.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class FightEndTests
{
    // a city's stage from the world map, N ads watched in the grid (+100 soldiers each), its fight started
    // with the first teams of the line-up
    static string Fight(string city, string menu, int ads, int teams = 2) =>
        $"frames 5; call {city} selCheckPoint; frames 3; call {menu} clickselSave; frames 90; "
        + string.Concat(Enumerable.Repeat("call back_ter AD_2; frames 90; ", ads)) + $"call {menu} enterFight; frames 110; "
        + string.Concat(Enumerable.Range(0, teams).Select(i => $"call zr_itemback_{i} LeftSelClick; "))
        + "call start_fight InitFight; frames 90; call help_ui closeWin; frames 200";

    /// <summary>
    /// Reads a file from the save folder as one string, so the tests can check what the game saved,
    /// not just what it shows.
    /// </summary>
    static string Saved(string save, string file) => File.ReadAllText(Path.Combine(save, file));
    /// <summary>
    /// Singleline lets the lazy .*? run across lines from the city's name to the first later field
    /// of that name; for example, a name followed by "State": 1 gives 1. With no match, the group
    /// is empty and int.Parse throws, so a missing city fails the test.
    /// </summary>
    static int City(string map0, string name, string field) =>
        int.Parse(Regex.Match(map0, $"\"CityName\": \"{name}\".*?\"{field}\": (\\d+)", RegexOptions.Singleline).Groups[1].Value);

    /// <summary>
    /// With 12 ads the script repeats the back_ter AD_2 step twelve times before enterFight, then
    /// calls LeftSelClick on zr_itemback_0 and zr_itemback_1.
    /// </summary>
    [Fact]
    public void AWonFightConquersTheCity_CountsXPAndCoins_AndGoesOnToTheWheel_ThenNamesTheCity()
    {
        var save = Play.NewSaveFolder();
        // 1240 soldiers against Ironhold's 110: more than ten to one is a victory
        var output = Play.Run(save, Fight("Map_item_gray_3", "city_sel_menu_red", 12)
            + "; show result_first 0; call fight_result iknow; frames 30; show win_infor_ext 2; frames 170; show fight_result 1; show win_infor_ext 2; "
            + "call fenpei_proud_0 back_fenpei; frames 60; call wheeloffortune startSpin; frames 330; call wheelShowRz next; frames 60; show wheelShowRz 0; "
            + "call wheeloffortune nextStep; frames 60; "
            + "call InputField_cityName set_text Harrow Gate; call NameForCity SaveCityName; frames 2; show fly_tip_text(Clone)", "--pref", "tech=1");
        Assert.Contains("result_first pos=(575, 1080, 0)", output);                 // the first screen
        Assert.Contains("fight_result pos=(540, 1080, 0) <fightfinish>", output);   // after iknow
        Assert.Contains("fenpei_proud_0 pos=(571, 675, 0)", output);                // on to the wheel
        Assert.Contains("hp_value pos=(575, 1123, 0) text=\"48\"", output);         // counted up to the end
        Assert.Contains("gd_value pos=(575, 1123, 0) text=\"1800\"", output);
        // The hp_value line with a nonzero number must come first, then gd_icon indented two
        // spaces, with gd_value below it, so the XP count sits above the coin count.
        Assert.Matches("hp_value pos=\\([^)]*\\) text=\"[1-9]\\d*\"\n  gd_icon pos=\\([^)]*\\)\n    gd_value pos=\\([^)]*\\)\n", output);   // the XP first, then the coins
        Assert.Contains("wheelShowRz pos=(20540, 1081, 0)", output);                // the prize's pop-up flies off
        Assert.Contains("[scene GamePlay loaded]", output);
        var map0 = Saved(save, "map_0.json");
        // The city is looked up by its new name, since SaveCityName wrote the rename into
        // map_0.json.
        Assert.Equal(1, City(map0, "Harrow Gate", "State"));                       // Ironhold, conquered and named
        Assert.Equal(2, City(map0, "Harrow Gate", "StarNum"));
        Assert.Equal(2, City(map0, "Eastwatch", "State"));
        // 2800 is the starting 1000 plus the 1800 counted up on gd_value.
        Assert.Contains("\"numCoins\": 2800", Saved(save, "map_init.json"));
        Assert.Contains("\"lvnum\": 48", Saved(save, "map_init.json"));
        Assert.Contains("fly_tip_text(Clone) pos=(567, 1089.83, 0) text=\"修改成功!\" <TextMovedByDOTween>", output);
        Assert.DoesNotContain("Error", output);
    }

    [Fact]
    public void AWonFightOverAnOwnedCity_TripleCoinsForAnAd_BackToTheMapWithTwoStars()
    {
        var save = Play.NewSaveFolder();
        var output = Play.Run(save, Fight("Map_item_red_2", "city_sel_menu_blue", 6)
            + "; call fight_result iknow; frames 200; show Back_MainMap_0 0; call fight_result ad_1; frames 150; "
            + "show AdsBack 1; show coin_num_jl; call Back_MainMap back_mainMenu; frames 200; show Map_item_red_2 1", "--pref", "tech=1");
        Assert.Contains("Back_MainMap_0 pos=(571, 675, 0)", output);                // no wheel for a city already owned
        // The win paid 1700, and ad_1 tripled it, so the prize reads 3 x 1700 = 5100.
        Assert.Contains("jiangli pos=(540, 1080, 0) text=\"恭喜获得金币: 5100\"", output);
        Assert.Contains("Back_MainMap pos=(1136, 710, 0)", output);
        Assert.Contains("coin_num_jl pos=(5, 1485, 0) text=\"6100\"", output);    // 1000 + 1700 + 2 x 1700
        Assert.Contains("[scene gridmove loaded]", output);
        Assert.Matches("star_1 pos=\\([^)]*\\)\n", output);                         // the second star shows
        Assert.Contains("\"numCoins\": 6100", Saved(save, "map_init.json"));
    }

    [Fact]
    public void AFightLostOnTime_ShowsTheDefeat_AndAnAdGivesThreeMoreMinutes()
    {
        var save = Play.NewSaveFolder();
        // One short run writes the save files first, so the timeout can be edited before the fight
        // is played.
        Play.Run(save, "frames 1");
        var map0 = Path.Combine(save, "map_0.json");
        // This cuts the fight limit from 180 to 5 seconds; if the text is not found, Replace
        // leaves the file as it was, and the fight would not end on time.
        File.WriteAllText(map0, Saved(save, "map_0.json").Replace("\"Fight_TimeOut\": 180", "\"Fight_TimeOut\": 5"));
        var output = Play.Run(save, Fight("Map_item_gray_3", "city_sel_menu_red", 0)
            + "; frames 100; show fight_result 1; show gd_value; call fight_result ad_2; frames 2; show fly_tip_text(Clone); frames 58; show fight_result 0; show timer_ui", "--pref", "tech=1");
        Assert.Contains("fight_result pos=(540, 1080, 0) <fightfinish>", output);
        Assert.Contains("ads_re_fight_time pos=(575, 807, 0)", output);             // the ad for more time
        Assert.Contains("Back_MainMap_0 pos=(573, 671, 0)", output);
        // Without Singleline, .* stays on one line, so this reads the number on the first gd_value
        // line.
        var coins = Regex.Match(output, "gd_value .* text=\"(\\d+)\"").Groups[1].Value;   // a near loss still pays
        Assert.Contains($"\"numCoins\": {1000 + int.Parse(coins)}", Saved(save, "map_init.json"));
        Assert.Contains("text=\"时间增加 3 分钟,继续攻城!\"", output);
        Assert.Contains("fight_result pos=(10540, 1080, 0)", output);               // the fight goes on
        // Three more minutes is 03:00; then 2 + 58 frames at 1/30 s each pass 2 seconds, which
        // leaves 02:58.
        Assert.Contains("timer_ui pos=(0, 0, 0) text=\"02:58\"", output);
        // Ironhold keeps its state, because the lost fight does not conquer it.
        Assert.Equal(2, City(Saved(save, "map_0.json"), "Ironhold", "State"));
    }

    [Fact]
    public void AFightLostBySoldiers_AnAdGivesAHundredReinforcements_AndTheFightGoesOn()
    {
        // ten soldiers in five teams against Ironhold's 110: more than ten to one is a defeat
        var save = Play.NewSaveFolder();
        Play.Run(save, "frames 5");
        // Five teams of 2 give the ten soldiers; the save is made by the run just before.
        File.WriteAllText(Path.Combine(save, "map_init.json"), Saved(save, "map_init.json").Replace("10,10,10,5,5,0", "2,2,2,2,2,0"));
        var output = Play.Run(save, Fight("Map_item_gray_3", "city_sel_menu_red", 0, 5)
            + "; frames 60; show fight_result 1; show renshu_player; call fight_result ad_0; frames 100; show AdsBack 1; show renshu_player; "
            + "call ads_re_fight reenterFight; frames 900; show fight_result 0; show", "--pref", "tech=1");
        Assert.Contains("ads_re_fight_0 pos=(575, 807, 0)", output);                // the ad for reinforcements
        Assert.Contains(" 100 名\"", output);
        Assert.Contains("ads_re_fight pos=(540, 1080, 0) <fightbackmainmap>", output);
        // The first renshu_player number is read before the ad and the second after it.
        var left = Regex.Matches(output, "renshu_player .* text=\"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToList();
        // At most ten soldiers started, so fewer than 11 can be left.
        Assert.True(left[0] < 11, "" + left[0]);
        Assert.Equal(left[0] + 100, left[1]);
        // Only the output after the echoed reenterFight step is checked, so the first defeat
        // screen is not counted.
        Assert.Contains("fight_result pos=(10540, 1080, 0)", output.Substring(output.IndexOf("reenterFight")));
        // Each Soldier line counted here is an object line from the final full show.
        Assert.True(Regex.Matches(output.Substring(output.IndexOf("reenterFight")), "\nSoldier\\d+ ").Count > 40);   // they come in
    }

    [Fact]
    public void ThePauseMenuStopsTheClock_ResumesIt_RestartsTheFightAndQuitsToTheMap()
    {
        var output = Play.Run(Play.NewSaveFolder(), Fight("Map_item_gray_3", "city_sel_menu_red", 0)
            + "; call Close_fight close_fight_button; show city_sel_menu_red 0; show; frames 90; show; "
            + "call Close_fight close_plane; frames 90; show timer_ui; call Close_fight close_fight_button; call Close_fight ReFight; "
            + "frames 200; show zhenrong_back 0; call zr_itemback_0 LeftSelClick; call start_fight InitFight; frames 200; "
            + "call Close_fight close_fight_button; call Close_fight back_Main_Map; frames 200", "--pref", "tech=1");
        // The first two full shows come 90 frames apart while paused, and the third comes after
        // close_plane and 90 more frames.
        var timers = Regex.Matches(output, "timer_ui pos=\\([^)]*\\) text=\"(.*)\"").Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(timers[0], timers[1]);                                          // paused
        var arrows = Regex.Matches(output, "bullet(_enm)?\\(Clone\\) pos=\\([^)]*\\)").Select(m => m.Value).ToList();
        // At least one arrow has a y other than -5.
        Assert.Contains(arrows, a => !a.Contains(", -5, "));                          // arrows in the air
        // The first half of the arrow lines is from the first full show, and the second half from
        // the second, so equal halves mean no arrow moved while paused; this needs the same number
        // of arrows both times.
        Assert.Equal(arrows.Take(arrows.Count / 2), arrows.Skip(arrows.Count / 2));  // stop there too
        Assert.NotEqual(timers[1], timers[2]);                                       // resumed
        Assert.Contains("city_sel_menu_red pos=(540, 1080, 0)", output);
        // [^>]* allows no echoed command between these, so ReFight loads loadfight and then
        // fightscenes before show zhenrong_back runs.
        Assert.Matches("scene loadfight loaded\\][^>]*\\[scene fightscenes loaded\\][^>]*> show zhenrong_back", output);
        Assert.Contains("[scene fight_map_0 loaded additively]", output);
        // After back_Main_Map, the loading scene and then gridmove load within the following 200
        // frames.
        Assert.Matches("back_Main_Map\\s+> frames 200\\s+\\[scene loading loaded\\]\\s+\\[scene gridmove loaded\\]", output);
    }
}
