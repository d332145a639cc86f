/*
 * A warning the server sends a player before dropping them: the reason, as a service code whose
 * title and body the error texts hold. Bytes: the code (int).
 */
using System.IO;

internal sealed class GenericErrorRequest : ByteSerializable
{
    public ServiceCodes Reason;

    public GenericErrorRequest(byte[] data) : base(data)
    {
    }

    public GenericErrorRequest(ServiceCodes reason)
    {
        Reason = reason;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write((int)Reason);
            return stream.ToArray();
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        using (BinaryReader reader = new BinaryReader(stream))
            Reason = (ServiceCodes)reader.ReadInt32();
    }
}
