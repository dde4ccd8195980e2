using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Xunit;

// jobs 3-5 of the world map: production, the city menu and scouting, panning, renaming, the minimap
public class WorldMapJobsTests
{
    static readonly string[] OutsideGuide = { "--pref", "tech=1" };

    // a save folder after a first start, with one edit of a saved file
    static string SavedGame(string file = null, string from = null, string to = null)
    {
        var save = Play.NewSaveFolder();
        Play.Run(save, "frames 2");
        if (file != null) File.WriteAllText(Path.Combine(save, file), File.ReadAllText(Path.Combine(save, file)).Replace(from, to));
        return save;
    }

    static JsonElement City(string save, int index) =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(save, "map_0.json"))).RootElement.GetProperty("sMapItem")[index];

    static JsonElement Stats(string save) =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(save, "map_init.json"))).RootElement.GetProperty("sGlbData")[0];

    [Fact]
    public void OwnedCitiesGrowProducts_APickAndCollectAllAddEachOnceRestartItAndSave()
    {
        // Riverford makes 20 soldiers in 12 hours; 190 minutes have passed: 5 are ready
        var since = DateTime.Now.AddMinutes(-190).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        var save = SavedGame("map_0.json", "\"12/01/2026 08:00:00,2,20\"", $"\"{since},2,20\"");
        var output = Play.Run(save, "frames 5; show gbsubPro_1/Icon_prod/num 0; show gbsubPro_2/Icon_prod/num 0; call gbsubPro_1 pickProduct; frames 40; "
            + "call back_ter PickAllProDuc; frames 330; show coin_num; show numwzp_top; show productGroup", OutsideGuide);
        Assert.Matches("gbsubPro_1/Icon_prod/num 0\\nnum [^\\n]*text=\"10\"", output);   // full: 10 coins
        Assert.Matches("gbsubPro_2/Icon_prod/num 0\\nnum [^\\n]*text=\"5\"", output);
        // the picked bubble is still there when all are collected: its coins count once
        Assert.Contains("coin_num pos=(0, 0, 0) text=\"1010\"", output);
        Assert.Contains("numwzp_top pos=(540, 1080, 0) text=\"25\"", output);
        Assert.DoesNotContain("gbsubPro_", output.Substring(output.LastIndexOf("> show productGroup")));   // not regrown
        Assert.Equal(1010, Stats(save).GetProperty("numCoins").GetInt32());
        Assert.Equal(25, Stats(save).GetProperty("numWzp").GetInt32());
        Assert.DoesNotContain(since, City(save, 1).GetProperty("Produce").GetString());
        Assert.DoesNotContain("12/01/2026", City(save, 0).GetProperty("Produce").GetString());
    }

    [Fact]
    public void ACityMenuShowsTheEnemy_AScoutReportCostsCoinsAndIsSaved_ALockedCityGivesATip()
    {
        var save = SavedGame();
        var output = Play.Run(save, "frames 5; call Map_item_gray_3 selCheckPoint; frames 1; call city_sel_menu_red click_ctjq; frames 60; "
            + "show city_sel_menu_red 2; show coin_num; call Map_item_red_4 selCheckPoint; frames 1; show Canvas 1", OutsideGuide);
        Assert.Contains("text=\"Ironhold (被侵占)\"", output);
        Assert.Contains("total_num pos=(50, 50, 0) text=\"110\"", output);
        Assert.Contains("infor_1 pos=(38, -225, 0) text=\"矛兵:30\"", output);    // the report's lines
        Assert.Contains("coin_num pos=(0, 0, 0) text=\"950\"", output);           // its price, 50, flown to the counter
        Assert.Equal(950, Stats(save).GetProperty("numCoins").GetInt32());
        Assert.Equal("1", City(save, 2).GetProperty("citan").GetString());
        Assert.Contains("text=\"关卡尚未解锁!\"", output);
        Assert.DoesNotContain("Error", output);
    }

    [Fact]
    public void AnotherCityTappedWhileAMenuIsOpenOpensItsMenu_AScoutReportBeyondTheCoinsGivesATip()
    {
        var save = SavedGame("map_init.json", "\"numCoins\": 1000", "\"numCoins\": 30");
        var output = Play.Run(save, "frames 5; call Map_item_gray_3 selCheckPoint; frames 1; call city_sel_menu_red click_ctjq; frames 1; show Canvas 1; "
            + "frames 60; show coin_num; call Map_item_red_1 selCheckPoint; frames 1; show city_sel_menu_red 0; show city_sel_menu_blue 2", OutsideGuide);
        Assert.Contains("text=\"金币不够了!\"", output);
        Assert.Contains("coin_num pos=(0, 0, 0) text=\"30\"", output);
        Assert.Equal("0", City(save, 2).GetProperty("citan").GetString());
        Assert.Contains("city_sel_menu_red pos=(10000, 0, 0)", output);
        Assert.Contains("city_sel_menu_blue pos=(50, 50, 0)", output);
        Assert.Contains("part_sd pos=(50, 50, 0) text=\"金币 10 枚/天\"", output);   // its production
    }

    [Fact]
    public void OneFingerPansTheMapOutsideTheGuide_AnOwnedCityIsRenamed_TheMinimapToggles()
    {
        var save = SavedGame();
        var output = Play.Run(save, "frames 5; drag 500 1000 400 1050; frames 30; show Map_0 0; call Map_item_red_1 selCheckPoint; "
            + "call back_ter show_edit_namecity; call InputField_cityName set_text New Harbor; call NameForCity SaveCityName; "
            + "call NameForCity hide_edit_namecity; frames 1; show Map_item_red_1 1; show mask_black_name 0; "
            + "call MapMask MapScale; show MapMask; call MapMask MapScale; show MapMask", OutsideGuide);
        Assert.Contains("Map_0 pos=(256.67, 1226.67, 0)", output);
        Assert.Contains("map_name pos=(56.67, 1526.67, 0) text=\"New Harbor\"", output);
        Assert.Equal("New Harbor", City(save, 0).GetProperty("CityName").GetString());
        Assert.Contains("mask_black_name pos=(10540, 1080, 0)", output);
        Assert.Contains("MapMask pos=(941, 530, 0)", output);
        Assert.Contains("MapMask pos=(735, 738, 0)", output);

        var inGuide = Play.Run(Play.NewSaveFolder(), "frames 5; drag 500 1000 400 1050; frames 30; show Map_0 0");
        Assert.Contains("Map_0 pos=(550, 1080, 0)", inGuide);
    }
}
