/*
 * The server's battle-room settings: the template of room names and the host of each tier.
 */
using System.Collections.Generic;

internal sealed class RoomSettingsAnswer
{
    public string hostTemplate;
    public Dictionary<uint, uint> hostByTier = new Dictionary<uint, uint>();
}
