/// <summary>
/// Carries the player id and ServiceCodes reason that a kick command needs for one disconnect.
/// </summary>
public sealed class DisconnectClientWithWarningDependnecy
{
    public int playerId;
    internal ServiceCodes Reason;

    internal DisconnectClientWithWarningDependnecy(int playerId, ServiceCodes halt)
	{
		this.playerId = playerId;
		this.Reason = halt;
	}
}
