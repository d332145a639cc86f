/*
 * Packs a level, a flag set and a float amount into a 6-byte record (byte, byte, 4-byte float) and
 * unpacks it again. BinaryWriter and BinaryReader use the same field order.
 */
using System.IO;

internal sealed class PackedPlayerState : ByteSerializable
{
	public float Amount;

	public int Level;

	public int Flags;

	public PackedPlayerState(byte[] data)
		: base(data)
	{
	}

	public PackedPlayerState(float amount, int level)
	{
		Amount = amount;
		Level = level;
	}

	public override byte[] Serialize()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				// Level and Flags are cast to byte, so only values 0 to 255 round-trip. For
				// example, Level 300 is written as 44.
				binaryWriter.Write((byte)Level);
				binaryWriter.Write((byte)Flags);
				binaryWriter.Write(Amount);
			}
			// MemoryStream.ToArray still returns the data after the disposed writer has closed the
			// stream.
			return memoryStream.ToArray();
		}
	}

	public override void Deserialize(byte[] data)
	{
		using (MemoryStream input = new MemoryStream(data))
		{
			using (BinaryReader binaryReader = new BinaryReader(input))
			{
				Level = binaryReader.ReadByte();
				Flags = binaryReader.ReadByte();
				Amount = binaryReader.ReadSingle();
			}
		}
	}
}
