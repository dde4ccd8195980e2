using Xunit;

public class FightTests
{
    // a stage of city 3 entered from the world map, then the fight asked for (city_button_click.enterFight)
    const string ToFight = "frames 5; call Map_item_gray_3 selCheckPoint; frames 3; call city_sel_menu_red clickselSave; frames 90; "
                         + "call city_sel_menu_red enterFight";

    [Fact]
    public void TheLoadingSceneShowsItsProgressAndGoesOnToTheFight()
    {
        var output = Play.Run(Play.NewSaveFolder(), ToFight + "; frames 10; show progress_value; frames 60; show fightBack 0", "--pref", "tech=1");
        Assert.Contains("[scene loadfight loaded]", output);
        Assert.Matches("progress_value pos=\\([^)]*\\) text=\"[1-9][0-9]%\"", output);
        Assert.Contains("[scene fightscenes loaded]", output);
        Assert.Contains("fightBack pos=(0, 0, 0) <GroupIndexSel> <op_soldier>", output);
    }

    [Fact]
    public void TheLineUpPicksTeams_TheStartBuildsBothArmiesAndRunsTheCountdownAndTheTimer()
    {
        var output = Play.Run(Play.NewSaveFolder(), ToFight + "; frames 80; call start_fight InitFight; show fly_tip_text(Clone); "
            + "call zr_itemback_0 LeftSelClick; call zr_itemback_2 LeftSelClick; call zr_itemback_1 LeftSelClick; show zr_sel_cout; "
            + "call zr_right_item_2 RightSelClick; show zr_sel_cout; show zr_right_item_1 1; "
            + "call start_fight InitFight; frames 90; show help_ui 0; show CubeCenterGroup 1; show renshu_player; show renshu_enm; "
            + "call help_ui closeWin; frames 10; show Map_sa_tip; frames 120; show timer_ui", "--pref", "tech=1");
        Assert.Contains("text=\"至少选择一组首发队伍,请先点击左侧按钮!\"", output);     // no team yet
        Assert.Contains("zr_sel_cout pos=(540, 1080, 0) text=\"2\"", output);           // three picked
        Assert.Contains("zr_sel_cout pos=(540, 1080, 0) text=\"3\"", output);           // one removed
        Assert.Contains("name_text pos=(504.4, 1080, 0) text=\"弓箭\"", output);
        Assert.Contains("[scene fight_map_0 loaded additively]", output);
        Assert.Contains("bubingCenter_0", output);
        Assert.Contains("gongjianCenter_1", output);
        Assert.Contains("renshu_player pos=(540, 1080, 0) <scaleUiEffect> text=\"40\"", output);
        Assert.Contains("renshu_enm pos=(540, 1080, 0) <scaleUiEffect> text=\"110\"", output);
        Assert.Contains("help_ui pos=(540, 1080, 0) <help_ui>", output);              // the first fight
        Assert.Contains("text=\"战斗开始!\"", output);
        Assert.Matches("timer_ui pos=\\([^)]*\\) text=\"02:5[0-9]\"", output);
    }
}
