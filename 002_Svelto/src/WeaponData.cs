/*
 * A shot sent to the server: where it was fired from, where it ended (`direction`), the hit
 * point's offset from the cube it hit (`Position`), the shooter's id, the grid location of the
 * firing weapon, the cubes it damaged and the time it was fired. Bytes: the three vectors
 * (floats), the id, the location, the entry count and each entry (robot id, location, damage
 * dealt, destroyed), then the time.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal sealed class WeaponData : ByteSerializable
{
    public Vector3 origin;
    public Vector3 direction;
    public Vector3 Position;
    public int playerId;
    public Byte3 Orientation;
    public List<DamageEntry> items;
    private float serverTime;

    public WeaponData(byte[] data) : base(data)
    {
    }

    public WeaponData(Vector3 origin, Vector3 direction, Vector3 position, int playerId, Byte3 orientation, List<DamageEntry> items, float serverTime)
    {
        this.origin = origin;
        this.direction = direction;
        this.Position = position;
        this.playerId = playerId;
        this.Orientation = orientation;
        this.items = items;
        this.serverTime = serverTime;
    }

    public float GetServerTime()
    {
        return serverTime;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            Write(writer, origin);
            Write(writer, direction);
            Write(writer, Position);
            writer.Write(playerId);
            Write(writer, Orientation);
            writer.Write(items.Count);
            foreach (DamageEntry entry in items)
            {
                writer.Write(entry.targetId);
                Write(writer, entry.gridLocation);
                writer.Write(entry.damage);
                writer.Write(entry.isSplash);
            }
            writer.Write(serverTime);
            return stream.ToArray();
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        using (BinaryReader reader = new BinaryReader(stream))
        {
            origin = ReadVector3(reader);
            direction = ReadVector3(reader);
            Position = ReadVector3(reader);
            playerId = reader.ReadInt32();
            Orientation = ReadByte3(reader);
            int count = reader.ReadInt32();
            items = new List<DamageEntry>(count);
            for (int i = 0; i < count; i++)
            {
                DamageEntry entry = new DamageEntry();
                entry.targetId = reader.ReadInt32();
                entry.gridLocation = ReadByte3(reader);
                entry.damage = reader.ReadInt32();
                entry.isSplash = reader.ReadBoolean();
                items.Add(entry);
            }
            serverTime = reader.ReadSingle();
        }
    }

    static void Write(BinaryWriter writer, Vector3 value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
    }

    static void Write(BinaryWriter writer, Byte3 value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
    }

    static Vector3 ReadVector3(BinaryReader reader)
    {
        return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }

    static Byte3 ReadByte3(BinaryReader reader)
    {
        return new Byte3(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
    }
}
