/*
 * Carries one cube's rank, grid position and charge state, and converts them to and from a
 * five-byte array in the order rank, x, y, z, kind.
 */
using UnityEngine;

internal sealed class CubeStateData : ByteSerializable
{
    public int Rank;

    public Byte3 Position;

    public ChargeState Kind;

    public CubeStateData(int rank, Byte3 position, ChargeState kind)
    {
        Rank = rank;
        Position = position;
        Kind = kind;
    }

    public CubeStateData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        byte[] result;
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
        {
            using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream))
            {
                // Rank is truncated to one byte, so values above 255 wrap; for example, 300 is
                // written as 44.
                binaryWriter.Write((byte)Rank);
                binaryWriter.Write(Position.x);
                binaryWriter.Write(Position.y);
                binaryWriter.Write(Position.z);
                binaryWriter.Write((byte)Kind);
                result = memoryStream.ToArray();
            }
        }

        return result;
    }

    public override void Deserialize(byte[] data)
    {
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data))
        {
            using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream))
            {
                // Input shorter than five bytes makes ReadByte throw an end-of-stream exception.
                Rank = binaryReader.ReadByte();
                Position.x = binaryReader.ReadByte();
                Position.y = binaryReader.ReadByte();
                Position.z = binaryReader.ReadByte();
                Kind = (ChargeState)binaryReader.ReadByte();
            }
        }
    }
}
