/*
 * Wraps one integer as a single-byte payload, writing and reading exactly one byte.
 */
using System.IO;
using Mothership;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class SingleByteMessage : ByteSerializable
{
    public int Value;

    public SingleByteMessage(byte[] data) : base(data)
    {
    }

    public SingleByteMessage(int value)
    {
        Value = value;
    }

    public override byte[] Serialize()
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Only the low byte is kept, so 258 is written as 2 and -1 as 255; reading back
                // gives 0 to 255.
                binaryWriter.Write((byte)Value);
                result = memoryStream.ToArray();
            }
        }

        return result;
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
            {
                // Empty input makes ReadByte throw an end-of-stream exception, and any bytes after
                // the first are ignored.
                Value = binaryReader.ReadByte();
            }
        }
    }
}
