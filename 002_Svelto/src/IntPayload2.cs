/*
 * Carries one int as a network payload, written and read as four little-endian bytes through
 * BinaryWriter and BinaryReader.
 */
using System.IO;

internal sealed class IntPayload2 : ByteSerializable
{
    private int value;

    public IntPayload2(int value)
    {
        this.SetValue(value);
    }

    public IntPayload2(byte[] data) : base(data)
    {
    }

    public int GetValue()
    {
        return this.value;
    }

    private void SetValue(int value)
    {
        this.value = value;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // For example, the value 1 becomes the bytes 01 00 00 00.
                writer.Write(this.GetValue());
                return stream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Reads only the first four bytes, and shorter input makes ReadInt32 throw
                // EndOfStreamException.
                this.SetValue(reader.ReadInt32());
            }
        }
    }
}
