using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class WheelTests
{
    [Fact]
    public void TheWheelLaysOutItsTwelvePrizes()
    {
        var output = Play.Run(Play.NewSaveFolder(), "frames 3; show wheeloffortune 1", "GamePlay");
        var labels = Regex.Matches(output, @"  c_\d+ .*textmesh=""(.+/天)""").Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(12, labels.Count);
        // the twelve items each on one sector: coins, soldiers, horses and grid changes twice
        foreach (var twice in new[] { "金币", "士兵", "战马", "格子转化" }) Assert.Equal(2, labels.Count(l => l.StartsWith(twice)));
        Assert.DoesNotContain("Error", output);
    }
}
