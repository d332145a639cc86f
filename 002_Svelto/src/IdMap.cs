/*
 * Holds a uint-to-uint dictionary, keeping the very instance passed to the constructor.
 */
using System.Collections.Generic;

internal sealed class IdMap
{
	public Dictionary<uint, uint> Map;

	public IdMap(Dictionary<uint, uint> map)
	{
		Map = map;
	}
}
