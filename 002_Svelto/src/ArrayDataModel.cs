/*
 * One page of the friends leaderboard: the tier it is for and the player names on it.
 */
using System.Collections.Generic;

internal sealed class ArrayDataModel
{
    public uint tier;
    public List<string> names;

    public ArrayDataModel(uint tier, List<string> names)
    {
        this.tier = tier;
        this.names = names;
    }

    public ArrayDataModel(ArrayDataModel other)
    {
        tier = other.tier;
        names = new List<string>(other.names);
    }
}
