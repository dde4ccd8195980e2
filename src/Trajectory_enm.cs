/*
 * An enemy archer's arrow (clones of "bullet_enm", Navsoldier_enm): flies as Trajectory and hits
 * the player's soldiers.
 */
public class Trajectory_enm : Trajectory
{
    protected override string sHitLayer => "player";
}
