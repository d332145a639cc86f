/*
 * Wraps one nested dictionary of uint-to-uint counts keyed by string, keeping it as given.
 */
using System.Collections.Generic;

internal sealed class NestedCountTable
{
    public Dictionary<string, Dictionary<uint, uint>> NestedCounts;

    public NestedCountTable(Dictionary<string, Dictionary<uint, uint>> nestedCounts) => this.NestedCounts = nestedCounts;
}
