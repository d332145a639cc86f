/*
 * Pairs an id array with a uint-to-uint lookup, storing both references as given.
 */
using System.Collections.Generic;

internal sealed class IdMapData {
    public uint[] Ids;
    public Dictionary<uint, uint> Lookup;
    public IdMapData(uint[] ids, Dictionary<uint, uint> lookup) {
        Ids = ids;
        Lookup = lookup;
    }
}
