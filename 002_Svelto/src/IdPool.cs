/*
 * Hands out integer ids 0 to 1023 to arbitrary objects and maps in both directions. Assign takes
 * the first entry of freeIds; Release puts the id back at the front, so the most recently released
 * id is the next one given out: assign A→0, B→1, release A, then assign C→0. usedIds lists the
 * assigned ids in assignment order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class IdPool
{
    private Dictionary<object, int> assignedIds = new Dictionary<object, int>();
    private List<int> freeIds = new List<int>();
    private List<int> usedIds = new List<int>();
    private readonly int capacity = 1024;

    public IdPool() => this.FillFreeIds();

    private void FillFreeIds()
    {
        for (int index = 0; index < this.capacity; ++index)
            this.freeIds.Add(index);
    }

    public int GetAssignedCount() => this.assignedIds.Count;

    public void Assign<T>(T item)
    {
        if (this.assignedIds.ContainsKey((object)item))
            return;
        // Once all 1024 ids are taken, freeIds is empty and freeIds[0] throws
        // ArgumentOutOfRangeException; assigning an already known item changes nothing.
        this.assignedIds.Add((object)item, this.freeIds[0]);
        this.usedIds.Add(this.freeIds[0]);
        this.freeIds.RemoveAt(0);
    }

    public void Release<T>(T item)
    {
        if (!this.assignedIds.ContainsKey((object)item))
            return;
        int id = this.assignedIds[(object)item];
        this.assignedIds.Remove((object)item);
        this.usedIds.Remove(id);
        this.freeIds.Insert(0, id);
    }

    public int GetId<T>(T item) => !this.assignedIds.ContainsKey((object)item) ? -1 : this.assignedIds[(object)item];

    public ReadOnlyCollection<int> GetUsedIds() => this.usedIds.AsReadOnly();

    /// <summary>
    /// A linear scan; it returns default when no item holds id, and the cast throws if the item is
    /// not a T.
    /// </summary>
    public T GetObject<T>(int id)
    {
        foreach (KeyValuePair<object, int> keyValuePair in this.assignedIds)
        {
            if (keyValuePair.Value == id)
                return (T)keyValuePair.Key;
        }
        return default;
    }

    public void Reset()
    {
        this.freeIds.Clear();
        this.usedIds.Clear();
        this.assignedIds.Clear();
        this.FillFreeIds();
    }
}
