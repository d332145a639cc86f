/// <summary>
/// Base for byte-array serialization: the data constructor calls virtual Deserialize, and the base
/// Serialize returns one zero byte.
/// </summary>
internal class ByteSerializable
{
    public int revision;

    public ByteSerializable()
    {
    }

    public ByteSerializable(byte[] data)
    {
        Deserialize(data);
    }

    public virtual byte[] Serialize()
    {
        return new byte[1];
    }

    public virtual void Deserialize(byte[] data)
    {
    }
}
