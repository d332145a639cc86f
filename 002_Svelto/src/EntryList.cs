/*
 * Holds a list of entry records, each a plain struct that bundles a typed name, a payload, a
 * weight, a label, a description and several display flags for one item.
 */
using System.Collections.Generic;

internal sealed class EntryList
{
    internal List<EntryRecord> entries = new List<EntryRecord>();

    internal struct EntryRecord
    {
        internal JoinInfo itemType;
        internal string name;
        internal EntryPayload payload;
        internal float weight;
        internal string label;
        internal bool isLocked;
        internal bool isVisible;
        internal bool isNew;
        internal bool isFavorite;
        internal string description;
        internal bool isHidden;
    }
}
