/*
 * A saved robot: its cube set, read from and written to bytes. The binary form is the cube
 * count (int) then, per cube, its type id (uint), grid x, y, z and facing (bytes); the
 * compressed form, as stored and sent, is that binary deflated.
 */
using System.IO;
using System.IO.Compression;

internal sealed class MachineModel
{
    private readonly CubeSet cubes = new CubeSet();

    public MachineModel()
    {
    }

    public MachineModel(MachineModel other)
    {
        foreach (CubeOrientationState state in other.cubes.GetCubes())
            cubes.Add(new CubeOrientationState(state));
    }

    /// <summary>
    /// Takes the compressed form; empty or null data gives a robot with no cubes.
    /// </summary>
    public MachineModel(byte[] compressedData)
    {
        if (compressedData == null || compressedData.Length == 0)
            return;
        using (MemoryStream source = new MemoryStream(compressedData))
        using (DeflateStream inflater = new DeflateStream(source, CompressionMode.Decompress))
        using (BinaryReader reader = new BinaryReader(inflater))
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                CubeOrientationState state = new CubeOrientationState();
                state.Id = reader.ReadUInt32();
                state.Position = new Byte3(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
                state.Facing = reader.ReadByte();
                cubes.Add(state);
            }
        }
    }

    public CubeSet GetCubeMap()
    {
        return cubes;
    }

    /// <summary>
    /// The binary form in a stream left open at its end, so a caller can append to it.
    /// </summary>
    public MemoryStream BuildBinaryStream()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(cubes.GetCubeCount());
        foreach (CubeOrientationState state in cubes.GetCubes())
        {
            writer.Write(state.Id);
            writer.Write(state.Position.x);
            writer.Write(state.Position.y);
            writer.Write(state.Position.z);
            writer.Write(state.Facing);
        }
        writer.Flush();
        return stream;
    }

    public byte[] GetCompresesdRobotData()
    {
        using (MemoryStream binary = BuildBinaryStream())
        using (MemoryStream target = new MemoryStream())
        {
            using (DeflateStream deflater = new DeflateStream(target, CompressionMode.Compress))
                binary.WriteTo(deflater);
            return target.ToArray();
        }
    }
}
