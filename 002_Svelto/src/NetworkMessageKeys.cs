/// <summary>
/// Message-field key names, each decoded once by StringDecoder.GetString from its integer id when
/// the class is first used. The fields are public and not readonly.
/// </summary>
static class NetworkMessageKeys
{
	public static string RoomTypeKey  = StringDecoder.GetString(-62467427);
	public static string PlayerIdKey  = StringDecoder.GetString(-62467404);
	public static string MachineDataKey = StringDecoder.GetString(-62467762);
	public static string SaveSlotKey  = StringDecoder.GetString(-62467739);
	public static string VersionKey   = StringDecoder.GetString(-62467787);
	public static string RobotDataKey = StringDecoder.GetString(-62467621);
	public static string TierKey      = StringDecoder.GetString(-62467641);
	public static string CubeCountKey = StringDecoder.GetString(-62467606);
}
