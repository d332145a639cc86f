/// <summary>
/// Leaderboard view states: a loading display and a locked or unlocked flag.
/// </summary>
public interface ILeaderboardView
{
    void SetLeaderboardAsLoading();
    void SetLeaderboardLocked(bool locked);
}
