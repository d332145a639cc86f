/*
 * Tracks, per cube type, how many cubes the player owns and how many are in use. The owned totals
 * are fetched by a service request after injection. cubeCounts holds owned totals and usedCounts
 * holds used amounts, and the count reported as available is owned minus used. Code that needs the
 * totals before the first answer arrives registers through WhenReady. Each change fires
 * countChanged with the type's current available count. RemoveCubes lowers the used counts for the
 * given cells and then refetches the owned totals.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class CubeCountTracker : IGarageSlotStore, ControllerBase
{
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddCountChangedListener(Action<CubeTypeID, uint> listener)
	{
		this.countChanged += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveCountChangedListener(Action<CubeTypeID, uint> listener)
	{
		this.countChanged -= listener;
	}

	[Inject]
	public IServiceRequestFactory RequestFactory
	{
		private get
		{
			return this.requestFactory;
		}
		set
		{
			this.requestFactory = value;
		}
	}

	public void WhenReady(Action callback)
	{
		// A non-null cubeCounts means the first answer has arrived, so the callback runs at once;
		// otherwise it waits in onReady.
		if (this.cubeCounts != null)
		{
			callback();
		}
		else
		{
			this.onReady += callback;
		}
	}

	public void OnDependenciesInjected()
	{
		IServiceRequest serviceRequest = this.RequestFactory.Create<CubeCountsRequest>().SetAnswer(new ServiceAnswer<Dictionary<uint, uint>>(delegate(Dictionary<uint, uint> counts)
		{
			this.cubeCounts = counts;
			// The copy only supplies the same keys; the loop below resets each value to zero so
			// nothing starts as used.
			this.usedCounts = new Dictionary<uint, uint>(counts);
			foreach (KeyValuePair<uint, uint> keyValuePair in this.cubeCounts)
			{
				this.usedCounts[keyValuePair.Key] = 0u;
			}
			foreach (KeyValuePair<uint, uint> keyValuePair2 in this.cubeCounts)
			{
				// On first load, used is zero, so the owned total sent here equals the available
				// count.
				this.countChanged(new CubeTypeID(keyValuePair2.Key), keyValuePair2.Value);
			}
			this.onReady();
			// Replaced after firing, so each queued callback runs once; later WhenReady calls take
			// the immediate branch.
			this.onReady = delegate()
			{
			};
		}, new Action<ServiceBehaviour>(this.OnRequestError)));
		serviceRequest.Execute();
	}

	public void RemoveCubes(IEnumerable<Cell> cells)
	{
		foreach (Cell cell in cells)
		{
			// Each cell lowers its cube type's used count by one before the owned totals are
			// refreshed.
			this.RemoveCount(cell.GetCube().GetData().cubeType);
		}
		IServiceRequest serviceRequest = this.RequestFactory.Create<CubeCountsRequest>().SetAnswer(new ServiceAnswer<Dictionary<uint, uint>>(delegate(Dictionary<uint, uint> counts)
		{
			this.cubeCounts = counts;
			foreach (KeyValuePair<uint, uint> keyValuePair in this.cubeCounts)
			{
				// Types new in the answer get a used entry of zero, so GetCubeCount can index both
				// dictionaries.
				if (!this.usedCounts.ContainsKey(keyValuePair.Key))
				{
					this.usedCounts[keyValuePair.Key] = 0u;
				}
				this.countChanged(new CubeTypeID(keyValuePair.Key), this.GetCubeCount(new CubeTypeID(keyValuePair.Key)));
			}
		}, new Action<ServiceBehaviour>(this.OnRequestError)));
		serviceRequest.Execute();
	}

	private void OnRequestError(ServiceBehaviour behaviour)
	{
		ErrorWindow.ShowStandardErrorWindow(behaviour);
	}

	private void OnCountsLoaded(Dictionary<uint, uint> counts)
	{
		this.cubeCounts = counts;
		foreach (KeyValuePair<uint, uint> keyValuePair in this.cubeCounts)
		{
			this.countChanged(new CubeTypeID(keyValuePair.Key), keyValuePair.Value);
		}
	}

	public uint GetCubeCount(CubeTypeID cubeTypeID)
	{
		uint result = 0u;
		if (this.HasCube(cubeTypeID))
		{
			// Available is owned minus used: 5 owned with 2 used gives 3. An unknown type gives 0.
			result = this.cubeCounts[cubeTypeID.cubeID] - this.usedCounts[cubeTypeID.cubeID];
		}
		return result;
	}

	public uint GetInitialCount(CubeTypeID cubeTypeID)
	{
		uint result;
		if (this.HasCube(cubeTypeID))
		{
			// Returns the used amount stored for the type, or 0 when the type has no owned entry.
			result = this.usedCounts[cubeTypeID.cubeID];
		}
		else
		{
			result = 0u;
		}
		return result;
	}

	public void AddCount(CubeTypeID cubeTypeID, uint num)
	{
		// The count is cast to int and passed as a positive delta, which raises the used count.
		this.ModifyCount(cubeTypeID, (int)num);
	}

	public void AddCount(CubeTypeID cubeTypeID)
	{
		this.AddCount(cubeTypeID, 1u);
	}

	public void RemoveCount(CubeTypeID cubeTypeID)
	{
		this.ModifyCount(cubeTypeID, -1);
	}

	public void AddCube(CubeTypeID cubeTypeID, uint num)
	{
		if (this.cubeCounts.ContainsKey(cubeTypeID.cubeID))
		{
			this.cubeCounts[cubeTypeID.cubeID] += num;
		}
		else
		{
			// A first-seen type also gets a used entry of zero, keeping the keys of both
			// dictionaries aligned.
			this.cubeCounts.Add(cubeTypeID.cubeID, num);
			this.usedCounts.Add(cubeTypeID.cubeID, 0u);
		}
		this.countChanged(cubeTypeID, this.GetCubeCount(cubeTypeID));
	}

	public void SetCubeCount(CubeTypeID cubeTypeID, uint num)
	{
		// The indexer adds or overwrites the owned total for the type.
		this.cubeCounts[cubeTypeID.cubeID] = num;
		if (!this.usedCounts.ContainsKey(cubeTypeID.cubeID))
		{
			this.usedCounts[cubeTypeID.cubeID] = 0u;
		}
		this.countChanged(cubeTypeID, this.GetCubeCount(cubeTypeID));
	}

	private void ModifyCount(CubeTypeID cubeTypeID, int delta)
	{
		// Throws KeyNotFoundException when the type has no used entry, so the type must already be
		// known.
		int usedCount = (int)this.usedCounts[cubeTypeID.cubeID];
		usedCount += delta;
		// With usedCount as the upper bound, the clamp only floors at zero: used 0 with delta -1
		// gives -1, stored as 0.
		this.usedCounts[cubeTypeID.cubeID] = (uint)Mathf.Clamp(usedCount, 0, usedCount);
		this.countChanged(cubeTypeID, this.GetCubeCount(cubeTypeID));
	}

	public bool HasCube(CubeTypeID cubeTypeID)
	{
		return this.cubeCounts.ContainsKey(cubeTypeID.cubeID);
	}

	private Action onReady = delegate
	{
	};

	/// <summary>
	/// Null until the first service answer arrives; WhenReady tests this.
	/// </summary>
	private Dictionary<uint, uint> cubeCounts;

	private Dictionary<uint, uint> usedCounts;

	private Action<CubeTypeID, uint> countChanged = delegate
	{
	};

	private IServiceRequestFactory requestFactory;
}
