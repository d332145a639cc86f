/*
 * Converts one shot's data to bytes and back. Fields go out in a fixed order: shot type byte,
 * three coordinate bytes, the three miss-offset components compressed with the FireMissRange
 * setting, the distance as a float, then one flag byte. Deserialize reads the same order, taking
 * each offset back as an Int16, so any change to one method must be mirrored in the other.
 */
using UnityEngine;
using System.IO;

sealed class ShotSnapshot : ByteSerializable
{
	public int ShotType;
	public Byte3 Coordinates;
	public Vector3 MissOffset;
	public bool isHit;
	public bool isCritical;
	public float distance;
	
	public ShotSnapshot(int shotType, Byte3 coordinates, Vector3 missOffset, bool isHit, bool isCritical, float distance)
	{
		this.ShotType = shotType;
		this.Coordinates = coordinates;
		this.MissOffset = missOffset;
		this.isHit = isHit;
		this.isCritical = isCritical;
		this.distance = distance;
	}

	public ShotSnapshot(byte[] data) : base(data) { }
	public override byte[] Serialize()
	{
		using (MemoryStream stream = new MemoryStream())
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			// The byte cast keeps only the low eight bits, so types above 255 wrap: 300 is written
			// as 44.
			writer.Write((byte)this.ShotType);
			writer.Write(Coordinates.x);
			writer.Write(Coordinates.y);
			writer.Write(Coordinates.z);
			writer.Write(DataCompressor.CompressFloat(MissOffset.x, DataCompressor.CompressionType.FireMissRange));
			writer.Write(DataCompressor.CompressFloat(MissOffset.y, DataCompressor.CompressionType.FireMissRange));
			writer.Write(DataCompressor.CompressFloat(MissOffset.z, DataCompressor.CompressionType.FireMissRange));
			writer.Write(this.distance);
			// Bit 0 holds isHit and bit 1 isCritical, so a critical hit is written as 3.
			byte booleans = 0;
			booleans |= (byte)(isHit ? 1 : 0);
			booleans |= (byte)((isCritical ? 1 : 0) << 1);
			stream.WriteByte(booleans);
			return stream.ToArray();
		}
	}
	
	public override void Deserialize(byte[] data)
	{
		using (MemoryStream stream = new MemoryStream(data))
		using (BinaryReader reader = new BinaryReader(stream))
		{
			this.ShotType = reader.ReadByte();
			Coordinates.x = reader.ReadByte();
			Coordinates.y = reader.ReadByte();
			Coordinates.z = reader.ReadByte();
			MissOffset.x = DataCompressor.DecompressFloat(reader.ReadInt16(), DataCompressor.CompressionType.FireMissRange);
			MissOffset.y = DataCompressor.DecompressFloat(reader.ReadInt16(), DataCompressor.CompressionType.FireMissRange);
			MissOffset.z = DataCompressor.DecompressFloat(reader.ReadInt16(), DataCompressor.CompressionType.FireMissRange);
			this.distance = reader.ReadSingle();
			byte booleans = reader.ReadByte();		
			// Any set bit counts as true, whatever the other bits hold.
			this.isHit = ((booleans & 1) == 0) ? false : true;
			this.isCritical = (((booleans >> 1) & 1) == 0) ? false : true;
		}
	}
}
