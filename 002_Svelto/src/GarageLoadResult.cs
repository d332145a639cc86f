/*
 * Pairs a garage slot index with the dependencies loaded for that slot.
 */
using System.Collections.Generic;

internal sealed class GarageLoadResult
{
	public List<GarageSlotDependency> dependencies;
	public uint slotIndex;
}
