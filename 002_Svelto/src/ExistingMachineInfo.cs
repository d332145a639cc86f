/*
 * A robot already in the match, as the server tells a player who joins later: the id of each of
 * its weapon cells (by grid key), its player's id, score, position and rotation, the machine
 * string it was built from and its board number. Bytes: the id count and each key and id, the
 * player id, the score, position and rotation (floats), the string's length and ASCII bytes, then
 * the board number. The joining player's CreatePayloadCommand spawns the robot from it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

sealed class ExistingMachineInfo : ByteSerializable
{
    public Dictionary<uint, int> PredictionIds;
    public int PlayerId;
    public int Score;
    public Vector3 Position;
    public Quaternion Rotation;
    public string MachineString;
    public int BoardNumber;

    public ExistingMachineInfo(byte[] bytes) : base(bytes) { }

    public ExistingMachineInfo(Dictionary<uint, int> predictionIds, int playerId, int score, Vector3 position,
        Quaternion rotation, string machineString, int boardNumber)
    {
        PredictionIds = predictionIds;
        PlayerId = playerId;
        Score = score;
        Position = position;
        Rotation = rotation;
        MachineString = machineString;
        BoardNumber = boardNumber;
    }

    public override byte[] Serialize()
    {
        using (var memoryStream = new MemoryStream())
        {
            using (var writer = new BinaryWriter(memoryStream))
            {
                writer.Write(PredictionIds.Count);
                foreach (KeyValuePair<uint, int> pair in PredictionIds)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
                writer.Write(PlayerId);
                writer.Write(Score);
                writer.Write(Position.x);
                writer.Write(Position.y);
                writer.Write(Position.z);
                writer.Write(Rotation.x);
                writer.Write(Rotation.y);
                writer.Write(Rotation.z);
                writer.Write(Rotation.w);
                byte[] machineString = new ASCIIEncoding().GetBytes(MachineString);
                writer.Write(machineString.Length);
                writer.Write(machineString);
                writer.Write(BoardNumber);
                return memoryStream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] bytes)
    {
        using (var memoryStream = new MemoryStream(bytes))
        {
            using (var reader = new BinaryReader(memoryStream))
            {
                int count = reader.ReadInt32();
                PredictionIds = new Dictionary<uint, int>();
                for (int i = 0; i < count; i++)
                    PredictionIds[reader.ReadUInt32()] = reader.ReadInt32();
                PlayerId = reader.ReadInt32();
                Score = reader.ReadInt32();
                Position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                Rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                MachineString = new ASCIIEncoding().GetString(reader.ReadBytes(reader.ReadInt32()));
                BoardNumber = reader.ReadInt32();
            }
        }
    }
}
