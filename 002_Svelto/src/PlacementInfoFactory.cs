internal static class PlacementInfoFactory
{
    internal static DamageEntry Create(int chunkId, Byte3 position, int amount, ChunkRepository repository)
    {
        ChunkStorage storage = repository.GetChunkStorage(chunkId);
        Cell cell = storage.GetBlockAtIndex(position);
        DamageEntry entry = new DamageEntry();
        entry.dok = chunkId;
        entry.dol = position;
        if (cell != null)
        {
            entry.dom = cell.GetCube().Health + cell.GetCube().GetTag() - amount;
            entry.don = amount == 0;
        }
        else
        {
            entry.dom = 0;
            entry.don = false;
        }
        return entry;
    }
}
