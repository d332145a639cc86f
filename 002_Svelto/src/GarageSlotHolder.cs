/*
 * A plain holder for a list of ItemInfo records.
 */
using System.Collections.Generic;

sealed class GarageSlotHolder
{
    public List<ItemInfo> Items;
}
