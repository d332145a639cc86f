/*
 * Plain data holder for an enabled flag, a uint-to-uint index map and a slot array.
 */
using System.Collections.Generic;

internal sealed class SaveState
{
    public bool isEnabled;
    public Dictionary<uint, uint> indexMap;
    public uint[] slots;
}
