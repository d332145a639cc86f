/*
 * The Galaxy Cash price points read from BigDB: each entry id (as text) with its named fields. A
 * copy gets its own table of the same entries.
 */
using System.Collections.Generic;

internal sealed class GalaxyCashEntryPointTable
{
    public readonly Dictionary<string, Dictionary<string, string>> table;

    public GalaxyCashEntryPointTable()
    {
        table = new Dictionary<string, Dictionary<string, string>>();
    }

    public GalaxyCashEntryPointTable(GalaxyCashEntryPointTable other)
    {
        table = new Dictionary<string, Dictionary<string, string>>(other.table);
    }
}
