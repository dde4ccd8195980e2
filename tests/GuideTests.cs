using Xunit;

public class GuideTests
{
    [Fact]
    public void TheIntroLessonTurnsTheTappedCellsAndEachLessonOpensTheNext()
    {
        var output = Play.Run(Play.NewSaveFolder(),
            "frames 10; call Canvas bt_0; frames 2; tap planeback_0; frames 10; tap planeback_1; frames 10; show tech_1_pic; frames 60; show pic_2; " +
            "call Canvas bt_2; frames 2; tap grid_group_1/GridMod_0/planeback_0; frames 10; tap grid_group_1/GridMod_1/planeback_1; frames 12; show CubeMan; frames 140; show pic_4; " +
            "call Canvas bt_4; frames 2; tap grid_group_2/GridMod_0/planeback_0; frames 10; tap grid_group_2/GridMod_1/planeback_1; frames 15; show CubeMan; frames 20; " +
            "tap grid_group_2/GridMod_2/planeback_2; frames 40; tap grid_group_2/GridMod_3/planeback_3; frames 80; tap grid_group_2/GridMod_4/planeback_4; frames 40; " +
            "tap grid_group_2/GridMod_5/planeback_5; frames 40; show tech_5; frames 180; show pic_7",
            "lesson");
        Assert.Contains("do_well pos=(578, 618.8, 0)", output);               // lesson 1: both cells turned
        Assert.Contains("pic_2 pos=(540, 1080, 0)", output);
        Assert.Contains("CubeMan pos=(3.02, 0, 0)\n  face pos=(4.02, 0, 0)", output);   // walks east, facing east
        Assert.Contains("pic_4 pos=(540, 1080, 0)", output);
        Assert.Contains("CubeMan pos=(538.24, 0, 0)\n  face pos=(539.24, 0, 0)", output);
        Assert.Contains("do_well pos=(578, 648, 0)", output);                 // lesson 5: the path of six is laid
        Assert.Contains("pic_7 pos=(540, 1080, 0)", output);
    }
}
