/// <summary>
/// Pairs a tier number with its label in two public, mutable fields.
/// </summary>
internal sealed class TierInfo {
    public uint tier;
    public string label;
    public TierInfo(uint tier, string label) {
        this.tier = tier;
        this.label = label;
    }
}
