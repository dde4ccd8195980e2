/*
 * Checks that a first start copies the data files into the save folder and shows the stats from
 * them, and that a later start reads its stats from the save folder. Also checks the world map
 * markers shown for each city state.
 */
using System.IO;
using Xunit;

public class WorldMapTests
{
    [Fact]
    public void FirstStartCopiesTheDataAndShowsTheSavedStats_ASecondStartReadsTheSaves()
    {
        var save = Play.NewSaveFolder();
        // Three values are shown from a first start, before any save exists.
        var first = Play.Run(save, "frames 5; show coin_num; show Lv_num; show renshu");
        foreach (var f in new[] { "map_0.json", "map_init.json", "fight_map_base.json" })
            Assert.True(File.Exists(Path.Combine(save, f)), f);
        Assert.Contains("coin_num pos=(0, 0, 0) text=\"1000\"", first);
        Assert.Contains("Lv_num pos=(0, 0, 0) text=\"1\"", first);
        Assert.Contains("renshu pos=(0, 0, 0) text=\"60\"", first);

        var init = Path.Combine(save, "map_init.json");
        // The edited coin count only appears if the second start reads the save folder rather than
        // copying the data again.
        File.WriteAllText(init, File.ReadAllText(init).Replace("\"numCoins\": 1000", "\"numCoins\": 777"));
        var second = Play.Run(save, "frames 5; show coin_num");
        Assert.Contains("text=\"777\"", second);
    }

    [Fact]
    public void TheWorldMapShowsOneMarkerPerCityByState()
    {
        // Depth 2 prints each marker with the children that show its state.
        var output = Play.Run(Play.NewSaveFolder(), "frames 5; show Map_item_group 2");
        Assert.Contains("Map_item_red_1", output);                // owned: level and stars
        Assert.Contains("map_name pos=(350, 1380, 0) text=\"Stonebridge\"", output);
        Assert.Contains("Map_item_gray_3", output);               // to attack: its enemy count
        Assert.Contains("map_enm_num pos=(500, 980, 0) text=\"110人\"", output);
        Assert.Contains("Map_item_red_4", output);                // locked
        Assert.DoesNotContain("Map_item_red_5", output);          // in an area not yet open
    }
}
