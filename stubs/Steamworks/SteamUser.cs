/*
 * Stands in for Steamworks.NET's SteamUser: Steam is not running, so no user is signed in and
 * GetSteamID answers the empty id 0.
 */
namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID() { return new CSteamID(0); }
    }
}
