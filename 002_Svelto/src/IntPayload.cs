/*
 * Wraps one int and converts it to and from bytes with BinaryWriter and BinaryReader. BinaryWriter
 * writes the value as four little-endian bytes.
 */
using System.IO;

internal sealed class IntPayload : ByteSerializable
{
	public IntPayload(byte[] data) : base(data)
	{
	}

	public IntPayload(int value)
	{
		this.Value = value;
	}

	public override byte[] Serialize()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] result;
		using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
		{
			binaryWriter.Write(this.Value);
			result = memoryStream.ToArray();
		}
		return result;
	}

	public override void Deserialize(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		using (BinaryReader binaryReader = new BinaryReader(memoryStream))
		{
			// Reads only the first four bytes of the array, and throws EndOfStreamException if
			// fewer than four are present.
			this.Value = binaryReader.ReadInt32();
		}
	}

	public int Value;
}
