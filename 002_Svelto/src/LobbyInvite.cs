/*
 * Holds the details of a lobby invite. For the Steam kind, the constructor also records the local
 * user's SteamID. The constructor does not set Subtitle or SessionId.
 */
using Steamworks;

internal sealed partial class LobbyInvite
{
	public string Title;

	public string Subtitle;

	public string SessionId;

	public string HostName;

	public string JoinCode;

	public CSteamID SteamId;

	public InviteKind Kind;

	public LobbyInvite(InviteKind kind, string title, string hostName, string joinCode)
	{
		Title = title;
		HostName = hostName;
		Kind = kind;
		JoinCode = joinCode;
		if (Kind == InviteKind.Steam)
		{
			SteamId = SteamUser.GetSteamID();
		}
	}
}
