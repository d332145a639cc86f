internal static class PlacementInfoFactory
{
    internal static DamageEntry Create(int chunkId, Byte3 position, int amount, ChunkRepository repository)
    {
        ChunkStorage storage = repository.jgs(chunkId);
        Cell cell = storage.__n3d4effef9bfbb1368a477678(position);
        DamageEntry entry = new DamageEntry();
        entry.dok = chunkId;
        entry.dol = position;
        if (cell != null)
        {
            entry.dom = cell.nig().dpw + cell.nig().dqj() - amount;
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
