/*
 * The machines in play, by machine id: the build grid of each and the rigid parts it was built
 * into.
 */
using System.Collections.Generic;

internal sealed partial class ChunkRepository
{
    private readonly Dictionary<int, ChunkStorage> storages = new Dictionary<int, ChunkStorage>();
    private readonly Dictionary<int, List<ChunkPart>> parts = new Dictionary<int, List<ChunkPart>>();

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
        Cell cell = storages[machineId].GetBlockAtIndex(Byte3.KeyGrid(gridKey));
        if (cell != null)
        {
            cell.GetCube().Health = System.Math.Max(0, cell.GetCube().Health - damage);
        }
    }

    public bool DoesPlayerHaveAnyAmmunitionCubes(int machineId)
    {
        ChunkStorage storage;
        return storages.TryGetValue(machineId, out storage) && storage.GetBlockCount() > 0;
    }
}
