/*
 * What a purchase (LobbyInvite) is: Galaxy Cash through PayVault's page, or a Steam
 * microtransaction (the Steam user's id is taken at construction).
 */
internal sealed partial class LobbyInvite
{
	public enum InviteKind
	{
		GC_PURCHASE = 0,
		Steam = 2
	}
}
