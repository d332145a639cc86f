/*
 * Serialises a position and rotation into a compact binary payload. Each is compressed with
 * DataCompressor and written as three components. Deserialize reads the same six values back and
 * decompresses them with the matching compression types. Both methods must keep the same field
 * order, component types and compression settings.
 */
using System.IO;
using UnityEngine;

internal sealed class PositionRotationMessage : ByteSerializable
{
    public Vector3 position;
    public Quaternion rotation;

    public PositionRotationMessage(byte[] data) : base(data)
    {
    }

    public PositionRotationMessage(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        this.rotation = rotation;
    }

    /// <summary>
    /// Layout: position x, y, z, then rotation x, y, z, written by BinaryWriter in little-endian
    /// order.
    /// </summary>
    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            DataCompressor.V3Compressed compressedPosition = DataCompressor.CompressVector3(position, DataCompressor.CompressionType.MachinePosition);
            DataCompressor.Q3Compressed compressedRotation = DataCompressor.CompressQuaternion(rotation, DataCompressor.CompressionType.MachineRotation);

            writer.Write(compressedPosition.x);
            writer.Write(compressedPosition.y);
            writer.Write(compressedPosition.z);
            writer.Write(compressedRotation.x);
            writer.Write(compressedRotation.y);
            writer.Write(compressedRotation.z);

            return stream.ToArray();
        }
    }

    /// <summary>
    /// Expects six Int16 values, 12 bytes; shorter data makes BinaryReader throw
    /// EndOfStreamException. DecompressQuaternion rebuilds the rotation from the three stored
    /// components.
    /// </summary>
    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        using (BinaryReader reader = new BinaryReader(stream))
        {
            DataCompressor.V3Compressed compressedPosition = default(DataCompressor.V3Compressed);
            DataCompressor.Q3Compressed compressedRotation = default(DataCompressor.Q3Compressed);

            // The read order must match Serialize; swapping any pair would silently swap axes
            // without raising an error.
            compressedPosition.x = reader.ReadInt16();
            compressedPosition.y = reader.ReadInt16();
            compressedPosition.z = reader.ReadInt16();
            compressedRotation.x = reader.ReadInt16();
            compressedRotation.y = reader.ReadInt16();
            compressedRotation.z = reader.ReadInt16();

            position = DataCompressor.DecompressVector3(compressedPosition, DataCompressor.CompressionType.MachinePosition);
            rotation = DataCompressor.DecompressQuaternion(compressedRotation, DataCompressor.CompressionType.MachineRotation);
        }
    }
}
