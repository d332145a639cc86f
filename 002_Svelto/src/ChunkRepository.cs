/*
 * The machines in play, by machine id: the build grid of each and the rigid parts it was built
 * into. Damage to a machine with no build grid (the server builds none) is kept by cube grid key
 * and loaded into the machine's cubes once it has one.
 */
using System.Collections.Generic;

internal sealed partial class ChunkRepository
{
    private readonly Dictionary<int, ChunkStorage> storages = new Dictionary<int, ChunkStorage>();
    private readonly Dictionary<int, List<ChunkPart>> parts = new Dictionary<int, List<ChunkPart>>();
    private readonly Dictionary<int, Dictionary<uint, int>> damagedCubes = new Dictionary<int, Dictionary<uint, int>>();

    public ChunkStorage GetChunkStorage(int machineId)
    {
        return storages[machineId];
    }

    public void SetChunkStorage(int machineId, ChunkStorage storage)
    {
        storages[machineId] = storage;
    }

    public List<ChunkPart> GetParts(int machineId)
    {
        List<ChunkPart> machineParts;
        return parts.TryGetValue(machineId, out machineParts) ? machineParts : null;
    }

    public void SetParts(int machineId, List<ChunkPart> machineParts)
    {
        parts[machineId] = machineParts;
    }

    public void ApplyDamage(int machineId, uint gridKey, int damage)
    {
        if (!storages.ContainsKey(machineId))
        {
            if (!damagedCubes.ContainsKey(machineId))
                damagedCubes[machineId] = new Dictionary<uint, int>();
            int taken;
            damagedCubes[machineId].TryGetValue(gridKey, out taken);
            damagedCubes[machineId][gridKey] = taken + damage;
            return;
        }
        Cell cell = storages[machineId].GetBlockAtIndex(Byte3.KeyGrid(gridKey));
        if (cell != null)
        {
            cell.GetCube().Health = System.Math.Max(0, cell.GetCube().Health - damage);
        }
    }

    public void LoadDamagedCubes(int machineId)
    {
        Dictionary<uint, int> damaged;
        if (!damagedCubes.TryGetValue(machineId, out damaged) || !storages.ContainsKey(machineId))
            return;
        damagedCubes.Remove(machineId);
        foreach (KeyValuePair<uint, int> cube in damaged)
            ApplyDamage(machineId, cube.Key, cube.Value);
    }

    public bool DoesPlayerHaveAnyAmmunitionCubes(int machineId)
    {
        ChunkStorage storage;
        return storages.TryGetValue(machineId, out storage) && storage.GetBlockCount() > 0;
    }
}
