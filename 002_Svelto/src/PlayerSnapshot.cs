/*
 * Converts one player's state to a fixed byte layout for sending and reads the same layout back.
 * Kind and Variant take one byte each. The label is an Int32 length followed by ASCII bytes, then
 * comes an Int32 Sequence. Position, rotation and target position follow as three 2-byte
 * DataCompressor values each. Deserialize must read in exactly the order Serialize writes, and a
 * label of n characters gives 28 + n bytes.
 */
using System.IO;
using System.Text;
using UnityEngine;

sealed class PlayerSnapshot : ByteSerializable
{
    public int Kind;
    public int Variant;
    public Vector3 Position;
    public Quaternion Rotation;
    public string Label;
    public int Sequence;
    public Vector3 TargetPosition;

    public PlayerSnapshot(byte[] bytes) : base(bytes) { }

    public PlayerSnapshot(
        int kind,
        int variant,
        Vector3 position,
        Quaternion rotation,
        string label,
        int sequence,
        Vector3 targetPosition)
    {
        this.Kind = kind;
        this.Variant = variant;

        this.Label = label;
        this.Sequence = sequence;

        this.Position = position;
        this.Rotation = rotation;

        this.TargetPosition = targetPosition;
    }

    public override byte[] Serialize()
    {
        using (var memoryStream = new MemoryStream())
        {
            // Only the low 8 bits survive, so a Kind of 260 reads back as 4.
            memoryStream.WriteByte((byte)Kind);
            memoryStream.WriteByte((byte)Variant);

            var enc = new ASCIIEncoding();
            // The character count doubles as the byte count because ASCII uses one byte per
            // character.
            memoryStream.Write(System.BitConverter.GetBytes(Label.Length), 0, 4);
            memoryStream.Write(enc.GetBytes(Label), 0, Label.Length);
            memoryStream.Write(System.BitConverter.GetBytes(Sequence), 0, 4);

            var compressedPosition = DataCompressor.CompressVector3(Position, DataCompressor.CompressionType.MachinePosition);
            var compressedRotation = DataCompressor.CompressQuaternion(Rotation, DataCompressor.CompressionType.MachineRotation);

            // Only the first two bytes of each component's conversion are written, which matches
            // the ReadInt16 calls in Deserialize.
            memoryStream.Write(System.BitConverter.GetBytes(compressedPosition.x), 0, 2);
            memoryStream.Write(System.BitConverter.GetBytes(compressedPosition.y), 0, 2);
            memoryStream.Write(System.BitConverter.GetBytes(compressedPosition.z), 0, 2);

            // The rotation is stored as three components, which DecompressQuaternion takes back.
            memoryStream.Write(System.BitConverter.GetBytes(compressedRotation.x), 0, 2);
            memoryStream.Write(System.BitConverter.GetBytes(compressedRotation.y), 0, 2);
            memoryStream.Write(System.BitConverter.GetBytes(compressedRotation.z), 0, 2);

            // compressedPosition is reused for the target position, with the same compression type
            // as Position.
            compressedPosition = DataCompressor.CompressVector3(TargetPosition, DataCompressor.CompressionType.MachinePosition);
            memoryStream.Write(System.BitConverter.GetBytes(compressedPosition.x), 0, 2);
            memoryStream.Write(System.BitConverter.GetBytes(compressedPosition.y), 0, 2);
            memoryStream.Write(System.BitConverter.GetBytes(compressedPosition.z), 0, 2);

            return memoryStream.ToArray();
        }
    }

    public override void Deserialize(byte[] bytes)
    {
        using (var memoryStream = new MemoryStream(bytes))
        {
            using (var reader = new BinaryReader(memoryStream))
            {
                Kind = reader.ReadByte();
                Variant = reader.ReadByte();

                var stringLenght = reader.ReadInt32();

                // Rejects a negative length, or one longer than the bytes left, before ReadBytes
                // allocates for it.
                if (stringLenght < 0 || stringLenght > memoryStream.Length - memoryStream.Position)
                {
                    throw new EndOfStreamException();
                }

                var enc = new ASCIIEncoding();
                Label = enc.GetString(reader.ReadBytes(stringLenght));

                Sequence = reader.ReadInt32();

                var compressedPosition = new DataCompressor.V3Compressed();
                var compressedRotation = new DataCompressor.Q3Compressed();

                compressedPosition.x = reader.ReadInt16();
                compressedPosition.y = reader.ReadInt16();
                compressedPosition.z = reader.ReadInt16();

                compressedRotation.x = reader.ReadInt16();
                compressedRotation.y = reader.ReadInt16();
                compressedRotation.z = reader.ReadInt16();

                Position = DataCompressor.DecompressVector3(compressedPosition, DataCompressor.CompressionType.MachinePosition);
                Rotation = DataCompressor.DecompressQuaternion(compressedRotation, DataCompressor.CompressionType.MachineRotation);

                // The last six bytes hold the target position.
                compressedPosition.x = reader.ReadInt16();
                compressedPosition.y = reader.ReadInt16();
                compressedPosition.z = reader.ReadInt16();
                TargetPosition = DataCompressor.DecompressVector3(compressedPosition, DataCompressor.CompressionType.MachinePosition);
            }
        }
    }
}
