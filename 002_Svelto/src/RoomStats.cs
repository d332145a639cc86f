/// <summary>
/// Plain value holder of three tier fields and four count fields; the copy constructor copies every
/// field from another instance, and Clear resets all seven fields to zero.
/// </summary>
internal struct RoomStats
{
    public uint tierA;
    public uint tierB;
    public uint tierC;
    public uint countA;
    public uint countB;
    public uint countC;
    public uint countD;

    public RoomStats(RoomStats other)
    {
        tierA = other.tierA;
        tierB = other.tierB;
        tierC = other.tierC;
        countA = other.countA;
        countB = other.countB;
        countC = other.countC;
        countD = other.countD;
    }

    public void Clear()
    {
        tierA = 0u;
        tierB = 0u;
        tierC = 0u;
        countA = 0u;
        countB = 0u;
        countC = 0u;
        countD = 0u;
    }
}
