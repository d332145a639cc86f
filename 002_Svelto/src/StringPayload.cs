/*
 * Wraps a string for transport as bytes: a four-byte length prefix from BitConverter, then the
 * text as ASCII. Deserialize reads the same layout back.
 */
using System;
using System.IO;
using System.Text;

sealed class StringPayload : ByteSerializable
{
    public string text;

    public StringPayload(byte[] data) : base(data)
    {
    }

    public StringPayload(string value)
    {
        text = value;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            stream.Write(BitConverter.GetBytes(text.Length), 0, 4);
            // Example: "abc" becomes 03 00 00 00 61 62 63 on a little-endian machine, and
            // non-ASCII characters are replaced by '?'.
            stream.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
            return stream.ToArray();
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        using (BinaryReader reader = new BinaryReader(stream))
        {
            int length = reader.ReadInt32();
            text = Encoding.ASCII.GetString(reader.ReadBytes(length));
        }
    }
}
