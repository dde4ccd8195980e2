/*
 * Checks the prize wheel layout and the soldier reward from an ad on the grid, each starting from
 * a fresh save folder.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class WheelTests
{
    [Fact]
    public void TheWheelLaysOutItsTwelvePrizes()
    {
        // GamePlay is passed after the save folder. Each label is a textmesh ending in the per-day
        // mark, one per sector.
        var output = Play.Run(Play.NewSaveFolder(), "frames 3; show wheeloffortune 1", "GamePlay");
        var labels = Regex.Matches(output, @"  c_\d+ .*textmesh=""(.+/天)""").Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(12, labels.Count);
        // the twelve items each on one sector: coins, soldiers, horses and grid changes twice
        foreach (var twice in new[] { "金币", "士兵", "战马", "格子转化" }) Assert.Equal(2, labels.Count(l => l.StartsWith(twice)));
        Assert.DoesNotContain("Error", output);
    }

    [Fact]
    public void AnAdInTheGridGivesOneHundredSoldiers()
    {
        var save = Play.NewSaveFolder();
        // tech=1 plays outside the guide. The city is picked, the menu confirmed and the ad on
        // back_ter called, with frames between the steps for the reward to land.
        var output = Play.Run(save, "frames 5; call Map_item_gray_3 selCheckPoint; frames 3; call city_sel_menu_red clickselSave; "
            + "frames 90; call back_ter AD_2; frames 60; show yzp_num; show jiangli", "--pref", "tech=1");
        Assert.Contains("yzp_num pos=(0, 0, 0) text=\"140\"", output);
        Assert.Contains("100 名", output);
        var saved = Regex.Match(File.ReadAllText(Path.Combine(save, "map_init.json")), "\"sdNumber\": \"([^\"]*)\"").Groups[1].Value;
        // The entries of sdNumber must add up to the 140 shown, so the soldiers were saved and not
        // only displayed.
        Assert.Equal(140, saved.Split(',').Sum(int.Parse));
    }
}
