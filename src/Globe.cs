/// <summary>
/// The scene that the loading scene goes on to.
/// </summary>
public class Globe
{
    public static string nextSceneName = "fightscenes";
}
