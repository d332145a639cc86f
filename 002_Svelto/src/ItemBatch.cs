/// <summary>
/// Holds a list of leaderboard entries together with one float score.
/// </summary>
internal sealed class ItemBatch
{
	public System.Collections.Generic.List<LeaderboardEntry> Items;

	public float Score;

	public ItemBatch()
	{
	}

}
