/*
 * Carries a position, a target point, an index and a grid cell, and turns them into a compact byte
 * array and back. Serialize writes the six vector components through DataCompressor using
 * MachinePosition, then the index, then the three cell values. Deserialize reads the same fields
 * in the same order and widths, so the two methods must always change together. The byte[]
 * constructor hands its data to ByteSerializable.
 */
using System.IO;
using UnityEngine;

internal sealed class BasePositionPacket : ByteSerializable
{
	public Vector3 Position;

	public Vector3 Target;

	public int Index;

	public Byte3 Cell;

	public BasePositionPacket(Vector3 position, Vector3 target, int index, Byte3 cell)
	{
		this.Position = position;
		this.Target = target;
		this.Index = index;
		this.Cell = cell;
	}

	public BasePositionPacket(byte[] data) : base(data)
	{
	}

	public override byte[] Serialize()
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Deserialize reads each of these six values back with ReadInt16, so each value
                // CompressFloat returns must stay two bytes wide or every later field shifts.
                binaryWriter.Write(DataCompressor.CompressFloat(this.Position.x, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(this.Position.y, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(this.Position.z, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(this.Target.x, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(this.Target.y, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(this.Target.z, DataCompressor.CompressionType.MachinePosition));
                // The cast keeps only the low 8 bits, so Index must lie in 0..255 to survive a
                // round trip; 300 would come back as 44.
                binaryWriter.Write((byte)this.Index);
                binaryWriter.Write(this.Cell.x);
                binaryWriter.Write(this.Cell.y);
                binaryWriter.Write(this.Cell.z);
                result = memoryStream.ToArray();
            }
		}
		return result;
	}

	public override void Deserialize(byte[] data)
	{
		// An array that is too short makes the reader throw EndOfStreamException part way through,
		// and the fields read before that point are already overwritten.
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
            {
                this.Position.x = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                this.Position.y = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                this.Position.z = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                this.Target.x = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                this.Target.y = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                this.Target.z = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                // ReadByte yields 0..255, so Index is never negative after reading.
                this.Index = binaryReader.ReadByte();
                this.Cell.x = binaryReader.ReadByte();
                this.Cell.y = binaryReader.ReadByte();
                this.Cell.z = binaryReader.ReadByte();
            }
		}
	}
}
