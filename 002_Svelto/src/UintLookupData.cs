/*
 * Holds a uint-to-uint count map and a single total count, with no logic of its own.
 */
using System.Collections.Generic;

internal sealed class UintLookupData
{
	public Dictionary<uint, uint> countsByKey;

	public uint totalCount;
}
