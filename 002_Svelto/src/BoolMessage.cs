/// <summary>
/// Carries one bool flag as a message. The bool constructor sets the flag directly, and the byte
/// constructor passes the bytes to ByteSerializable. Serialize writes the flag through a
/// BinaryWriter, which stores a bool as a single byte, and Deserialize reads that byte back with
/// ReadBoolean.
/// </summary>
sealed class BoolMessage : ByteSerializable
{
    public BoolMessage(bool deferred)
    {
        Deferred(deferred);
    }

    public BoolMessage(byte[] bytes) : base(bytes)
    {

    }

    public bool IsFlagSet()
    {
        return _deferred;
    }

    void Deferred(bool deferred)
    {
        _deferred = deferred;
    }

    public override byte[] Serialize()
    {
        using (var memoryStream = new System.IO.MemoryStream())
        {
            using (var writer = new System.IO.BinaryWriter(memoryStream))
            {
                writer.Write(IsFlagSet());
                return memoryStream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] bytes)
    {
        using (var memoryStream = new System.IO.MemoryStream(bytes))
        {
            using (var reader = new System.IO.BinaryReader(memoryStream))
            {
                Deferred(reader.ReadBoolean());
            }
        }
    }

    bool _deferred;
}
