/*
 * Tests the armoury, barracks, tool and shop lists by playing scripted runs of the game and
 * checking both the printed object lines and map_init.json afterwards. Each test starts from a
 * save folder that one short run has filled, may edit that JSON as plain text, then plays one
 * batch of commands. Regular expressions pull the shown texts, positions and shop rows out of the
 * printed output.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ListsTests
{
    /// <summary>
    /// Each test gets its own fresh save folder, so the edits and purchases in one test never reach
    /// another.
    /// </summary>
    static string Started()
    {
        var save = Play.NewSaveFolder();
        Play.Run(save, "frames 1");   // the first start copies the shipped data
        return save;
    }

    /// <summary>
    /// This is a plain text replace. If the from text, spacing included, is not in the file, the
    /// save stays as it was and the test runs on the copied values.
    /// </summary>
    static void EditSave(string save, string from, string to)
    {
        var init = Path.Combine(save, "map_init.json");
        File.WriteAllText(init, File.ReadAllText(init).Replace(from, to));
    }

    // how often OBJECT was shown with that text, wherever it stands
    static int Shown(string output, string name, string text) =>
        Regex.Matches(output, "(^|\\s)" + name + " pos=\\([^)]*\\) text=\"" + Regex.Escape(text) + "\"").Count;

    /// <summary>
    /// Pairs each goods_num line with the goods_price line directly after it and gives the count
    /// and the count times the unit price for each row; num 3 at price 40 gives (3, 120). A row
    /// whose price line does not follow at once is skipped.
    /// </summary>
    static (int num, int cost)[] Shop(string shown) =>
        Regex.Matches(shown, "goods_num [^\\n]*text=\"(\\d+)\"\\n\\s*goods_price [^\\n]*text=\"(\\d+)\"")
             .Select(m => (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value))).ToArray();

    [Fact]
    public void TheListsOpenAndPause_TheSliderEquips_BuyAllPaysThroughTheFlyingCoins()
    {
        var save = Started();
        // One run opens the armoury, equips and sets the slider to 3, then visits the barracks,
        // tools and shop. It ends with buy-all and 90 frames for the coins to land before the
        // goods list is shown again.
        var output = Play.Run(save, "frames 40; call bt_refreshgoods bingqiClick; show MaskPause 0; show bingqiText; " +
            "call List_item_bq_0/bt_zp zp_click; call adjustValue/Slider GetValue 3; show List_item_bq_0/bq_num; show num_p_wz; " +
            "call bt_close_bq close_list; show MaskPause 0; call bt_refreshgoods yinxiongClick; call bt_refreshgoods bingyingClick; show HeroList 0; " +
            "show List_item_by_0/bq_num; call bt_refreshgoods gongjuClick; show tool_list_item_1/tool_name; " +
            "call bt_refreshgoods shopClick; show ToolList 0; show goods_list 2; call bt_qm_top qbgm_click; frames 90; show goods_list 2");
        // The first x comes from the show while the armoury is open. The second comes after
        // close_list, where -2000 puts the mask off screen.
        var mask = Regex.Matches(output, "MaskPause pos=\\((-?[\\d.]+)").Select(m => m.Groups[1].Value).ToArray();
        Assert.True(mask[0] != "-2000" && mask[1] == "-2000", "the pause mask shows while a list is open");
        Assert.Contains("bingqiText [inactive]", output);   // the badge of new weapons goes when the armoury opens
        Assert.Equal(1, Shown(output, "bq_num", "2"));        // 5 swords, 3 equipped
        Assert.Equal(1, Shown(output, "num_p_wz", "17"));     // 20 civilians, 3 armed
        Assert.Equal(1, Shown(output, "bq_num", "13"));       // 10 foot soldiers + 3
        Assert.Equal(1, Shown(output, "tool_name", "冰封炮"));
        Assert.Contains("HeroList pos=(-2000, 42, 0)", output);   // the barracks put the hero list away
        Assert.Contains("ToolList pos=(-2000, 42, 0)", output);   // the shop puts the tool list away

        // buy-all takes each row it can still pay for, in order; the coins go when the flying coins arrive
        var parts = output.Split("> call bt_qm_top qbgm_click");
        // before is cut from the last goods list shown ahead of buy-all, and after from the list
        // shown once the coins have flown, so row i is the same good in both.
        var before = Shop(parts[0].Substring(parts[0].LastIndexOf("> show goods_list"))); var after = Shop(parts[1]);
        int coins = int.Parse(Regex.Match(File.ReadAllText(Path.Combine(save, "map_init.json")), "\"numCoins\": (\\d+)").Groups[1].Value);
        // A row with num 0 afterwards was bought whole. If the rows before are (2, 300) and (1,
        // 800) and only the first empties, the saved coins must be 1000 - 300 = 700.
        Assert.Equal(1000 - before.Where((r, i) => after[i].num == 0).Sum(r => r.cost), coins);
        // In that example the second row, still unbought, must cost more than the 700 left.
        Assert.All(after.Where(r => r.num > 0), r => Assert.True(r.cost > coins, "a row it could pay for was refused"));
    }

    [Fact]
    public void TheHorseRowShowsItsOwnText_SellingPaysAt80Percent_ABuyPastTheCoinsGivesTheTipOrNothing()
    {
        var save = Started();
        // Starting with no coins means only the sale can raise coin_num, and any shop buy exceeds
        // the purse.
        EditSave(save, "\"numCoins\": 1000,", "\"numCoins\": 0,");
        // Row 3 is tapped twice, then sold through cs_click with the slider at 2. In the shop, the
        // slider is set to 100 before qm_click.
        var output = Play.Run(save, "frames 40; call bt_refreshgoods bingqiClick; call List_item_bq_3/bt_zp zp_click; show infor_bq; " +
            "call List_item_bq_3/bt_zp zp_click; call List_item_bq_3/bt_cs cs_click; show infor_bq; call adjustValue/Slider GetValue 2; show coin_num; " +
            "call bt_close_bq close_list; call bt_refreshgoods shopClick; call goods_list_item_0/bt_gm gm_click; call adjustValue/Slider GetValue 100; " +
            "show coin_num; call goods_list_item_0/bt_qm qm_click; show Canvas 1");
        Assert.DoesNotContain("射程远", output);                              // not the catapult's text
        // The two matches come from the two show infor_bq steps, one after the taps and one after
        // the sale.
        Assert.Equal(2, Shown(output, "infor_bq", "特点:移动迅速,适合进攻弓箭手."));
        Assert.Equal(2, Shown(output, "coin_num", "240"));    // 2 horses at 150 x 80%; no row costs under 500
        // The parentheses of the clone name are escaped by hand, because Shown puts the name into
        // its pattern unescaped.
        Assert.Equal(1, Shown(output, "fly_tip_text\\(Clone\\)", "金币不够了!"));
    }

    [Fact]
    public void SavedXpLevelsUpAndSaves_ACatapultUnlocksAtLevel10_AFullBagGivesItsTip()
    {
        var save = Started();
        // These edits set the save to level 9 with 105 xp and 470 civilians, and the asserts
        // expect five frames to reach level 10 and fill the bag to 500.
        EditSave(save, "\"lv\": 1,", "\"lv\": 9,");
        EditSave(save, "\"lvnum\": 0,", "\"lvnum\": 105,");
        EditSave(save, "\"numWzp\": 20,", "\"numWzp\": 470,");
        var output = Play.Run(save, "frames 5; show HP_back; show bag_Value; show Canvas 1; frames 300; show Canvas 1");
        // After the level up, the bar shows the 5 xp carried over against the 110 of the next
        // level.
        Assert.Equal(1, Shown(output, "Lv_num_dt", "5/110"));
        Assert.Contains("恭喜!等级提升到10级", output);
        Assert.Equal(1, Shown(output, "bag_Value", "500"));
        Assert.Contains("兵营满了.", output);
        Assert.Contains("恭喜,解锁第 1 台投石机!", output);
        // The file is read after the run to check that the level, the leftover xp and the soldier
        // counts, whose last entry is now 1, were written back.
        var saved = File.ReadAllText(Path.Combine(save, "map_init.json"));
        Assert.Contains("\"lv\": 10,", saved);
        Assert.Contains("\"lvnum\": 5,", saved);
        Assert.Contains("\"sdNumber\": \"10,10,10,5,5,1\"", saved);
    }
}
