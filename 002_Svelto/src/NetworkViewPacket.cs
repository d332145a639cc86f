/*
 * Base packet that pairs a Unity network view id with its serialized byte data.
 */
using UnityEngine;

internal abstract class NetworkViewPacket : ByteSerializable
{
    public NetworkViewID ViewId;

    public NetworkViewPacket()
    {
    }

    public NetworkViewPacket(byte[] data) : base(data)
    {
    }
}
