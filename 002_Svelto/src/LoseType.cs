/// <summary>
/// Ways to lose: TeamDefeat is 0, RobotDestroyed is 1 and TeleportOut is 2.
/// </summary>
public enum LoseType
{
    TeamDefeat,
    RobotDestroyed,
    TeleportOut
}
