/// <summary>
/// Four unsigned values as a struct, so each assignment copies all four.
/// </summary>
internal struct UintQuad {
    public uint X;
    public uint Y;
    public uint Z;
    public uint W;
}
