/*
 * Stands in for Steamworks.NET's CSteamID: a Steam account id. Steam is not running, so the only
 * id handed out is 0.
 */
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id) { m_SteamID = id; }
    }
}
