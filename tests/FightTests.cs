using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class FightTests
{
    // a stage of city 3 entered from the world map, then the fight asked for (city_button_click.enterFight)
    const string ToFight = "frames 5; call Map_item_gray_3 selCheckPoint; frames 3; call city_sel_menu_red clickselSave; frames 90; "
                         + "call city_sel_menu_red enterFight";
    static readonly string[] Prefs = { "--pref", "tech=1", "--pref", "techfight=1" };

    // a save with 50 soldiers of each kind and two catapults; the fight started with the first `teams` groups of the line-up
    static string Battle(int teams, string commands)
    {
        var save = Play.NewSaveFolder();
        Play.Run(save, "frames 5");
        var init = Path.Combine(save, "map_init.json");
        File.WriteAllText(init, File.ReadAllText(init).Replace("10,10,10,5,5,0", "50,50,50,50,50,0").Replace("5,5,5,5,5,0", "5,5,5,5,5,2"));
        var lineUp = "";
        for (int i = 0; i < teams; i++) lineUp += $"call zr_itemback_{i} LeftSelClick; ";
        return Play.Run(save, ToFight + "; frames 110; " + lineUp + "call start_fight InitFight; frames 200; " + commands, Prefs);
    }

    [Fact]
    public void TheLoadingSceneShowsItsProgressAndGoesOnToTheFight()
    {
        var output = Play.Run(Play.NewSaveFolder(), ToFight + "; frames 40; show progress_value; frames 60; show fightBack 0", "--pref", "tech=1");
        Assert.Contains("[scene loadfight loaded]", output);
        Assert.Matches("progress_value pos=\\([^)]*\\) text=\"[1-9][0-9]%\"", output);
        Assert.Contains("[scene fightscenes loaded]", output);
        Assert.Contains("fightBack pos=(0, 0, 0) <GroupIndexSel> <op_soldier>", output);
        Assert.Contains("[scene fightscenes loaded]", Play.Run(Play.NewSaveFolder(), "frames 120", "loadfight"));   // a start there goes on to the fight
    }

    [Fact]
    public void TheLineUpPicksTeams_TheStartBuildsBothArmiesAndRunsTheCountdownAndTheTimer()
    {
        var output = Play.Run(Play.NewSaveFolder(), ToFight + "; frames 110; call start_fight InitFight; show fly_tip_text(Clone); "
            + "call zr_itemback_0 LeftSelClick; call zr_itemback_2 LeftSelClick; call zr_itemback_1 LeftSelClick; show zr_sel_cout; "
            + "call zr_right_item_2 RightSelClick; show zr_sel_cout; show zr_right_item_1 1; "
            + "call start_fight InitFight; frames 90; show progress_value; show help_ui 0; show CubeCenterGroup 1; show renshu_player; show renshu_enm; "
            + "call help_ui closeWin; frames 10; show Map_sa_tip; frames 120; show timer_ui; call help_ui showWin; show help_ui 0", "--pref", "tech=1");
        Assert.Contains("text=\"至少选择一组首发队伍,请先点击左侧按钮!\"", output);     // no team yet
        Assert.Contains("zr_sel_cout pos=(540, 1080, 0) text=\"2\"", output);           // three picked
        Assert.Contains("zr_sel_cout pos=(540, 1080, 0) text=\"3\"", output);           // one removed
        Assert.Contains("name_text pos=(504.4, 1080, 0) text=\"弓箭\"", output);
        Assert.Contains("[scene fight_map_0 loaded additively]", output);
        Assert.Contains("no object progress_value", output);                           // the loading screen went with its scene
        Assert.Contains("bubingCenter_0", output);
        Assert.Contains("gongjianCenter_1", output);
        Assert.Contains("renshu_player pos=(540, 1080, 0) <scaleUiEffect> text=\"40\"", output);
        Assert.Contains("renshu_enm pos=(540, 1080, 0) <scaleUiEffect> text=\"110\"", output);
        Assert.Equal(2, Regex.Matches(output, "help_ui pos=\\(540, 1080, 0\\) <help_ui>").Count);   // the first fight; the help button
        Assert.Contains("text=\"战斗开始!\"", output);
        Assert.Matches("timer_ui pos=\\([^)]*\\) text=\"02:5[0-9]\"", output);
    }

    [Fact]
    public void GroupsTakeCommands_ByButtonOrByTappingASoldier_TheHeroAndTheCatapultsToo()
    {
        var output = Battle(5, "tap Soldier60; frames 2; show rt_sd_name; "                       // a soldier tapped: its group
            + "call TeamSelIcon bubing; tap enmSoldier0; frames 2; show fly_tip_text(Clone) 0; "    // an enemy behind a wall
            + "call TeamSelIcon dunbing; tap wall_dis_0; frames 2; show wall_dis_0 1; "             // the button's group goes for the wall
            + "show Soldier160 0; call TeamSelIcon qibing; tap 792 1200; frames 60; show Soldier160 0; "
            + "tap Hero; tap 700 900; frames 60; show Hero 0; "
            + "call TeamSelIcon gongjian; tap enmSoldier55; frames 45; show; "
            + "call TeamSelIcon toushiji; tap wall_dis_1; frames 30; call TeamSelIcon toushiji; tap wall_dis_1; frames 200; show wall_dis_1; "
            + "call TeamSelIcon bubing; tap enmSoldier100; frames 2; show fly_tip_text(Clone) 0; show Camera");     // one behind the fallen wall
        Assert.Contains("rt_sd_name pos=(0, 0, 0) text=\"矛兵\"", output);
        Assert.Contains("  arrow pos=(5, 2, -15)", output);
        Assert.Equal(2, Regex.Matches(output, "Soldier160 pos=\\([^)]*\\)").Select(m => m.Value).Take(2).Distinct().Count());
        Assert.DoesNotContain("Hero pos=(-44, 3.6, -30)", output);
        Assert.Matches("bullet\\(Clone\\) pos=\\(-?[0-9.]+, [1-9]", output);                            // arrows in the air
        Assert.Contains("no object wall_dis_1", output);                                          // two stones felled it
        Assert.Single(Regex.Matches(output, "text=\"无法攻击,请先摧毁城墙!\""));                     // the first, not the second
        Assert.Contains("Camera pos=(-62, 60, 0) <ShakeCamera>", output);                         // back in place after the shakes
        Assert.DoesNotContain("Error", output.Substring(output.IndexOf("[scene fightscenes loaded]")));
        // a stone into the enemy's ranks: the blasted fall and die (up to three fly at the camera, and take longer);
        // the first wipes out the group of ten, and its last death shows the team kill
        var blast = Battle(5, "call TeamSelIcon toushiji; tap enmSoldier106; frames 650; show BlueSpell; "
            + "call TeamSelIcon toushiji; tap enmSoldier20; frames 450; show renshu_enm; show");
        Assert.Contains("BlueSpell pos=", blast);
        Assert.True(int.Parse(Regex.Match(blast, "renshu_enm pos=[^\n]*text=\"(\\d+)\"").Groups[1].Value) < 100);   // the ten and more
        Assert.True(Regex.Matches(blast, "\nenmSoldier\\d+ pos=\\([-\\d.]+, ([-\\d.]+)").Count(m => GridTests.F(m.Groups[1].Value) > 4) <= 3);
    }

    [Fact]
    public void TheBattleRunsByItself_TheFlagIsTaken_ReinforcementsComeIn()
    {
        var output = Battle(4, "call TeamSelIcon qibing; tap flag_in; call TeamSelIcon gongjian; tap flag_in; "
            + "call TeamSelIcon bubing; tap enmSoldier60; call TeamSelIcon maobing; tap enmSoldier66; frames 300; "   // through the gap between the walls
            + "show yb_0 1; call yb_0 sel_yj_bt; frames 300; show RobFlagOk 2; show renshu_player; show renshu_enm; show CubeCenterGroup 1; show");
        Assert.Contains("index_id pos=(1080, 1018.3, 0) text=\"4\"", output);                    // the reserve offered
        Assert.Contains("dunbingCenter_4 pos=", output);                                          // and flown in
        Assert.Matches("pecent pos=\\([^)]*\\) text=\"[1-9][0-9]/%\"", output);                 // the flag's bonus
        Assert.Contains("flag_in pos=(0, 2, 0) <robFlag> <flashEffect> material=flag_in", output);    // the zone flashes
        Assert.Matches("renshu_enm pos=\\([^)]*\\) <scaleUiEffect> text=\"[1-9][0-9]\"", output);  // under 100 of 110 left
        Assert.Matches("renshu_player pos=\\([^)]*\\) <scaleUiEffect> text=\"[1-9][0-9]*\"", output);
        Assert.Contains("<dieBody>", output);
        Assert.DoesNotContain("Error", output.Substring(output.IndexOf("[scene fightscenes loaded]")));
    }
}
