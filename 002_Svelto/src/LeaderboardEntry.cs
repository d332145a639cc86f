/// <summary>
/// Plain record of one player's name with score, bonus and streak values.
/// </summary>
internal sealed class LeaderboardEntry
{
	public string playerName;
	public uint score;
	public uint bonus;
	public uint streak;
}
