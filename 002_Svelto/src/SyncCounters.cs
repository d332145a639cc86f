/// <summary>
/// Holds two unsigned counters as public fields, with no behaviour of its own.
/// </summary>
internal sealed class SyncCounters
{
    public uint firstCounter;
    public uint secondCounter;
}
