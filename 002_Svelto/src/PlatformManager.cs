/*
 * Which platform the game runs on: on Steam when a Steam user is signed in (a non-zero Steam id).
 */
using Steamworks;

internal sealed class PlatformManager
{
    private static readonly PlatformManager instance = new PlatformManager();

    public static PlatformManager Instance
    {
        get { return instance; }
    }

    public bool RunningOnSteam()
    {
        return SteamUser.GetSteamID().m_SteamID != 0;
    }
}
