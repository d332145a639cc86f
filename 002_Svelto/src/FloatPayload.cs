/*
 * Wraps one float for transport as bytes. Serialize writes it through a BinaryWriter, which always
 * uses four little-endian bytes, and Deserialize reads it back with ReadSingle.
 */
using System.IO;

sealed class FloatPayload : ByteSerializable
{
    public float Value;

    public FloatPayload(byte[] data) : base(data)
    {
    }

    public FloatPayload(float value)
    {
        Value = value;
    }

    public override byte[] Serialize()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter binWriter = new BinaryWriter(stream);

        binWriter.Write(Value);

        // The array is taken before the writer and stream are closed, and it is always exactly
        // four bytes long.
        byte[] data = stream.ToArray();

        binWriter.Close();
        stream.Close();

        return data;
    }

    public override void Deserialize(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        BinaryReader binReader = new BinaryReader(stream);

        Value = binReader.ReadSingle();

        binReader.Close();
        stream.Close();
    }
}
