/// <summary>
/// Plain data record: a slot id, its name and cube ids.
/// </summary>
internal sealed class SlotRecord
{
    public uint   slotId;
    public uint[] cubeIds;
    public string slotName;
}
