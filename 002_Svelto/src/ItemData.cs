/// <summary>
/// Three-field record that serializes to exactly three bytes. Index is written as one byte, and the
/// cast truncates, so 300 becomes 44. Pitch and Roll are each packed into one byte by
/// DataCompressor with MachineRotation compression. Deserialize reads the same three bytes in the
/// same order, so Pitch and Roll return only approximately.
/// </summary>
sealed class ItemData : ByteSerializable
{
	public int   Index;
	public float Pitch;
	public float Roll;

	public ItemData(byte[] data) : base(data)
	{
	}

	public ItemData(int index, float pitch, float roll)
	{
		Index = index;
		Pitch = pitch;
		Roll  = roll;
	}

	public override byte[] Serialize()
	{
		using (var strm = new System.IO.MemoryStream())
		{
			using (var bw = new System.IO.BinaryWriter(strm))
			{
				bw.Write((byte) Index);
				bw.Write(DataCompressor.CompressFloatAsByte(Pitch, DataCompressor.CompressionType.MachineRotation));
				bw.Write(DataCompressor.CompressFloatAsByte(Roll, DataCompressor.CompressionType.MachineRotation));

				return strm.ToArray();
			}
		}
	}

	public override void Deserialize(byte[] value)
	{
		using (var strm = new System.IO.MemoryStream(value))
		{
			using (var br = new System.IO.BinaryReader(strm))
			{
				Index = br.ReadByte();
				Pitch = DataCompressor.DecompressFloatAsByte(br.ReadByte(), DataCompressor.CompressionType.MachineRotation);
				Roll  = DataCompressor.DecompressFloatAsByte(br.ReadByte(), DataCompressor.CompressionType.MachineRotation);
			}
		}
	}
}
