/*
 * Implements a hash set with open addressing and double hashing over a power-of-two slot array.
 * Each Slot packs a 31-bit hash code, where zero means empty, with a top marker bit set whenever
 * an insert probe passes the slot, so lookups know the chain continues beyond it. count tracks
 * live items, and used tracks slots that are live or emptied but still marked. add grows the table
 * through preAlloc when used would pass the fill limit, and remove may shrink it. version changes
 * on mutations so enumerators detect changes, and deserialization rebuilds the table in
 * OnDeserialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Wintellect.PowerCollections;

[Serializable]
internal sealed class FasterHashSet<T> : IEnumerable<T>, IEnumerable, IDeserializationCallback, ISerializable
{
	private struct Slot
	{
		private uint hashCode;
		public T item;

		public int getHashCode()
		{
			// Masks off the marker bit, so emptiness and hash comparisons ignore it.
			return (int)this.hashCode & 2147483647;
		}

		public void setHashCode(int h)
		{
			// The marker bit is kept while the code changes, so clear() empties a slot without
			// breaking chains that pass through it.
			this.hashCode = ((uint)h | (this.hashCode & 2147483648u));
		}

		public bool isEmpty()
		{
			return this.getHashCode() == 0;
		}

		public void clear()
		{
			this.setHashCode(0);
			this.item = default(T);
		}

		public bool isTombstone()
		{
			return (this.hashCode & 2147483648u) != 0u;
		}

		public void setTombstone(bool b)
		{
			if (b)
			{
				this.hashCode |= 2147483648u;
			}
			else
			{
				this.hashCode &= 2147483647u;
			}
		}
	}

	private IEqualityComparer<T> eqComparer;

	private int count;

	/// <summary>
	/// Unlike count, used stays up when a marked slot is emptied, because probes still walk through
	/// it; resize resets it to count.
	/// </summary>
	private int used;

	private int capacity;

	private float fillFactor;

	/// <summary>
	/// usedThreshold is capacity times fillFactor. threshold is a third of that, forced to 1 when
	/// 16 or below, and is the count below which the table shrinks.
	/// </summary>
	private int usedThreshold;

	private int threshold;

	private int sizeMask;

	private int rehashShift;

	private FasterHashSet<T>.Slot[] slots;

	private int version;

	private SerializationInfo deserializationInfo;

	public FasterHashSet(IEqualityComparer<T> eqComparer)
	{
		this.eqComparer = eqComparer;
		this.fillFactor = 0.7f;
	}

	protected FasterHashSet(SerializationInfo info, StreamingContext context)
	{
		this.deserializationInfo = info;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		if (info == null)
		{
			throw new ArgumentNullException(StringDecoder.GetString(-62478381));
		}
		info.AddValue(StringDecoder.GetString(-62473390), this.eqComparer, typeof(IEqualityComparer<T>));
		info.AddValue(StringDecoder.GetString(-62478394), this.fillFactor, typeof(float));
		// The array is sized by count and filled from occupied slots only.
		T[] array = new T[this.count];
		int itemIndex = 0;
		FasterHashSet<T>.Slot[] slotArray = this.slots;
		if (slotArray != null)
		{
			for (int i = 0; i < slotArray.Length; i++)
			{
				FasterHashSet<T>.Slot slot = slotArray[i];
				if (!slot.isEmpty())
				{
					array[itemIndex++] = slot.item;
				}
			}
		}
		info.AddValue(StringDecoder.GetString(-62478345), array, typeof(T[]));
	}

	void IDeserializationCallback.OnDeserialization(object sender)
	{
		if (this.deserializationInfo == null)
		{
			return;
		}
		this.fillFactor = this.deserializationInfo.GetSingle(StringDecoder.GetString(-62478394));
		this.eqComparer = (IEqualityComparer<T>)this.deserializationInfo.GetValue(StringDecoder.GetString(-62473390), typeof(IEqualityComparer<T>));
		T[] array = (T[])this.deserializationInfo.GetValue(StringDecoder.GetString(-62478345), typeof(T[]));
		// Sizes the table once for all items, then inserts them with replace on, so of two equal
		// items the later one is kept.
		this.preAlloc(array.Length);
		for (int i = 0; i < array.Length; i++)
		{
			T item = array[i];
			T oldItem;
			this.add(item, true, out oldItem);
		}
		this.deserializationInfo = null;
	}

	internal int getVersion()
	{
		return this.version;
	}

	internal void OnMutation()
	{
		this.version++;
	}

	internal void checkVersion(int version0)
	{
		if (version0 != this.version)
		{
			throw new InvalidOperationException(LookupKeys.LookupKey14);
		}
	}

	private int getHashCode(T item)
	{
		uint hash = (uint)Util.SafeHashCode<T>(item, this.eqComparer);
		// Mixes the bits so similar hash codes spread over the table, then clears the top bit and
		// maps a result of 0 to int.MaxValue, since 0 marks an empty slot.
		hash += ~(hash << 15);
		hash ^= hash >> 10;
		hash += hash << 3;
		hash ^= hash >> 6;
		hash += ~(hash << 11);
		hash ^= hash >> 16;
		hash &= 2147483647u;
		if (hash == 0u)
		{
			hash = 2147483647u;
		}
		return (int)hash;
	}

	private void getBuckets(int h, out int ssi, out int step)
	{
		// The start slot comes from the low bits and the step from the high bits, made odd; an odd
		// step over a power-of-two size visits every slot before repeating. For capacity 16,
		// rehashShift is 27, so the step is the top four of the 31 hash bits with the lowest bit
		// set.
		ssi = (h & this.sizeMask);
		step = (h >> this.rehashShift & this.sizeMask | 1);
	}

	private int getSlot(T item, out int ssi, out int step)
	{
		int hash = this.getHashCode(item);
		this.getBuckets(hash, out ssi, out step);
		return hash;
	}

	private void preAlloc(int newItemsCount)
	{
		// Bumps version on every call, so add changes version even when the item was already
		// present.
		this.OnMutation();
		if (this.used + newItemsCount > this.usedThreshold)
		{
			// Doubles from at least 16 until the fill limit covers the needed slots; with
			// fillFactor 0.7, the first add picks 16, whose limit is 11. A doubling that overflows
			// to zero or below throws.
			int newCapacity = Math.Max(this.capacity, 16);
			while ((int)(newCapacity * this.fillFactor) < this.used + newItemsCount)
			{
				newCapacity *= 2;
				if (newCapacity <= 0)
				{
					throw new InvalidOperationException(LookupKeys.LookupKey18);
				}
			}
			this.resize(newCapacity);
		}
	}

	private void shrink()
	{
		if (this.count < this.threshold)
		{
			int newCapacity;
			if (this.count > 0)
			{
				// Picks the smallest doubling of 16 whose fill limit holds count; an empty set
				// goes to capacity 0 and drops its array.
				newCapacity = 16;
				while ((int)(newCapacity * this.fillFactor) < this.count)
				{
					newCapacity <<= 1;
				}
			}
			else
			{
				newCapacity = 0;
			}
			this.resize(newCapacity);
		}
	}

	private int log2(int val)
	{
		// Counts left shifts of val - 2 until bit 30 is set; for val 16 that is 14, binary 1110,
		// which needs 27 shifts.
		int shifted = val - 2;
		int shifts = 0;
		while ((shifted & 1073741824) == 0)
		{
			shifted <<= 1;
			shifts++;
		}
		return shifts;
	}

	private void resize(int newSize)
	{
		FasterHashSet<T>.Slot[] oldSlots = this.slots;
		this.capacity = newSize;
		this.usedThreshold = (int)(this.capacity * this.fillFactor);
		this.threshold = this.usedThreshold / 3;
		if (this.threshold <= 16)
		{
			this.threshold = 1;
		}
		this.sizeMask = newSize - 1;
		this.rehashShift = this.log2(newSize);
		// Re-probes every old slot into the fresh array, marking each occupied slot it passes as
		// add does; markers from the old array are not carried over.
		if (this.capacity > 0)
		{
			this.slots = new FasterHashSet<T>.Slot[this.capacity];
		}
		else
		{
			this.slots = null;
		}
		if (oldSlots != null && this.slots != null)
		{
			for (int i = 0; i < oldSlots.Length; i++)
			{
				FasterHashSet<T>.Slot slot = oldSlots[i];
				int index;
				int step;
				this.getBuckets(slot.getHashCode(), out index, out step);
				while (!this.slots[index].isEmpty())
				{
					this.slots[index].setTombstone(true);
					index = (index + step & this.sizeMask);
				}
				this.slots[index].setHashCode(slot.getHashCode());
				this.slots[index].item = slot.item;
			}
		}
		this.used = this.count;
	}

	public int size()
	{
		return this.count;
	}

	internal int getMaxproberow()
	{
		return this.capacity;
	}

	public float getFillFactor()
	{
		return this.fillFactor;
	}

	public void setFillFactor(float fillFactor)
	{
		// Accepts values from 0.25 to 0.95. A lower factor may grow the table through preAlloc(0),
		// and a higher one may shrink it.
		if (fillFactor < 0.25 || fillFactor > 0.95)
		{
			throw new ArgumentOutOfRangeException(StringDecoder.GetString(-62478357), fillFactor, LookupKeys.LookupKey19);
		}
		this.OnMutation();
		bool lowered = fillFactor < this.fillFactor;
		this.fillFactor = fillFactor;
		this.usedThreshold = (int)(this.capacity * this.fillFactor);
		this.threshold = this.usedThreshold / 3;
		if (this.threshold <= 16)
		{
			this.threshold = 1;
		}
		if (lowered)
		{
			this.preAlloc(0);
		}
		else
		{
			this.shrink();
		}
	}

	public bool add(T item, bool replace, out T oldItem)
	{
		int freeIndex = -1;
		bool noneMarked = true;
		this.preAlloc(1);
		int index;
		int step;
		int h = this.getSlot(item, out index, out step);
		while (true)
		{
			// An empty slot is remembered as the insertion point. Probing continues past it only
			// while it carries the marker and no slot has been newly marked, since the item may
			// still sit further along the chain.
			if (this.slots[index].isEmpty())
			{
				if (freeIndex == -1)
				{
					freeIndex = index;
				}
				if (!noneMarked || !this.slots[index].isTombstone())
				{
					break;
				}
			}
			else
			{
				// A matching item leaves the set unchanged apart from the optional replacement,
				// and add returns false with the stored item in oldItem.
				if (this.slots[index].getHashCode() == h && this.eqComparer.Equals(this.slots[index].item, item))
				{
					oldItem = this.slots[index].item;
					if (replace)
					{
						this.slots[index].item = item;
					}
					return false;
				}
				// Each unmarked occupied slot passed before a free slot is known gets the marker,
				// so later lookups continue past it; once a free slot is known, reaching an
				// unmarked slot ends the search.
				if (!this.slots[index].isTombstone())
				{
					if (freeIndex >= 0)
					{
						break;
					}
					this.slots[index].setTombstone(true);
					noneMarked = false;
				}
			}
			index = (index + step & this.sizeMask);
		}
		this.slots[freeIndex].setHashCode(h);
		this.slots[freeIndex].item = item;
		this.count++;
		// Reusing an emptied but marked slot does not raise used, since that slot was already
		// counted.
		if (!this.slots[freeIndex].isTombstone())
		{
			this.used++;
		}
		oldItem = default(T);
		return true;
	}

	public bool remove(T item, out T oldItem)
	{
		this.OnMutation();
		if (this.count == 0)
		{
			oldItem = default(T);
			return false;
		}
		int h = this.getHashCode(item);
		int index;
		int step;
		this.getBuckets(h, out index, out step);
		// An unmarked slot that does not match ends the search, because an insert always marks the
		// slots it probes past; an empty unmarked slot has code 0, which never equals a real hash.
		while (this.slots[index].getHashCode() != h || !this.eqComparer.Equals(this.slots[index].item, item))
		{
			if (!this.slots[index].isTombstone())
			{
				oldItem = default(T);
				return false;
			}
			index = (index + step & this.sizeMask);
		}
		oldItem = this.slots[index].item;
		this.slots[index].clear();
		this.count--;
		// clear() keeps the marker bit, and a marked slot stays counted in used.
		if (!this.slots[index].isTombstone())
		{
			this.used--;
		}
		this.shrink();
		return true;
	}

	public bool find(T item, bool replace, out T oldItem)
	{
		if (this.count == 0)
		{
			oldItem = default(T);
			return false;
		}
		int h = this.getHashCode(item);
		int index;
		int step;
		this.getBuckets(h, out index, out step);
		// Same probe as remove, but it neither bumps version nor shrinks, even when it replaces
		// the item.
		while (this.slots[index].getHashCode() != h || !this.eqComparer.Equals(this.slots[index].item, item))
		{
			if (!this.slots[index].isTombstone())
			{
				oldItem = default(T);
				return false;
			}
			index = (index + step & this.sizeMask);
		}
		oldItem = this.slots[index].item;
		if (replace)
		{
			this.slots[index].item = item;
		}
		return true;
	}

	public IEnumerator<T> GetEnumerator()
	{
		if (this.count > 0)
		{
			int version0 = this.version;
			FasterHashSet<T>.Slot[] array = this.slots;
			for (int i = 0; i < array.Length; i++)
			{
				FasterHashSet<T>.Slot s = array[i];
				if (!s.isEmpty())
				{
					yield return s.item;
					// The version check runs when the caller resumes, so a mutation made during
					// enumeration throws on the next MoveNext.
					this.checkVersion(version0);
				}
			}
		}
	}

	public FasterHashSet<T> clone(Converter<T, T> converter)
	{
		FasterHashSet<T> copy = new FasterHashSet<T>(this.eqComparer);
		copy.count = this.count;
		copy.used = this.used;
		copy.capacity = this.capacity;
		copy.fillFactor = this.fillFactor;
		copy.usedThreshold = this.usedThreshold;
		copy.threshold = this.threshold;
		copy.sizeMask = this.sizeMask;
		copy.rehashShift = this.rehashShift;
		if (this.slots != null)
		{
			// Array.Clone copies the Slot structs, so the copy keeps the same layout and marker
			// bits; version is not copied.
			copy.slots = (FasterHashSet<T>.Slot[])this.slots.Clone();
			if (converter != null)
			{
				for (int i = 0; i < copy.slots.Length; i++)
				{
					if (!copy.slots[i].isEmpty())
					{
						copy.slots[i].item = converter(copy.slots[i].item);
					}
				}
			}
		}
		return copy;
	}
}
