/*
 * Holds one int and serializes it as a single byte, so only 0 to 255 round-trip: 300 is written as
 * 44 and -1 as 255, and Deserialize always yields a value from 0 to 255.
 */
using System.IO;

internal sealed class SingleValueState : ByteSerializable
{
    private int value;

    public SingleValueState(int value) => this.SetValue(value);

    public SingleValueState(byte[] data)
      : base(data)
    {
    }

    public int GetValue() => this.value;

    private void SetValue(int value) => this.value = value;

    public override byte[] Serialize()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter((Stream)memoryStream))
            {
                binaryWriter.Write((byte)this.GetValue());
                return memoryStream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            using (BinaryReader binaryReader = new BinaryReader((Stream)memoryStream))
                this.SetValue((int)binaryReader.ReadByte());
        }
    }
}
