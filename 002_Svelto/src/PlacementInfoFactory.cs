/// <summary>
/// Builds a DamageEntry for one grid cell of a chunk: damage is the cube's Health plus GetTag minus
/// amount, e.g. 100 + 0 - 30 = 70, and isSplash is true only when amount is 0; an empty cell gives
/// 0 and false.
/// </summary>
internal static class PlacementInfoFactory
{
    internal static DamageEntry Create(int chunkId, Byte3 position, int amount, ChunkRepository repository)
    {
        ChunkStorage storage = repository.GetChunkStorage(chunkId);
        Cell cell = storage.GetBlockAtIndex(position);
        DamageEntry entry = new DamageEntry();
        entry.targetId = chunkId;
        entry.gridLocation = position;
        if (cell != null)
        {
            entry.damage = cell.GetCube().Health + cell.GetCube().GetTag() - amount;
            entry.isSplash = amount == 0;
        }
        else
        {
            entry.damage = 0;
            entry.isSplash = false;
        }
        return entry;
    }
}
