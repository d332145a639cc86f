/*
 * The tier table as loaded from the server: for each tier, in order, the ranking and the final
 * rank that bound it from above.
 */
using System.Collections.Generic;

internal sealed class TierDataLists
{
    public List<float> rankings;
    public List<uint> finalRanks;

    public TierDataLists(List<float> rankings, List<uint> finalRanks)
    {
        this.rankings = rankings;
        this.finalRanks = finalRanks;
    }
}
