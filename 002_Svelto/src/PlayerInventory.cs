/*
 * Times charged actions per holder key. ScheduleAction stores an expiry of now plus the holder's
 * remaining charge and starts the action once. Each Tick then finishes the action for every entry in its final
 * second and drops entries that have expired. RegisterDurationProvider must have run for a key
 * first, or the indexers throw.
 */
using System.Collections.Generic;

using UnityEngine;

using Svelto.DataStructures;
using Svelto.IoC;

using Framework.Tick;

sealed class PlayerInventory : ITickable
{
	[Inject]
	public ChunkRepository   SceneLookup      { private get; set; }
	[Inject]
	public IActionDispatcher ActionDispatcher { private get; set; }

	readonly Dictionary<int, ScheduleEntry> scheduledEntries  = new Dictionary<int, ScheduleEntry>();
	readonly Dictionary<int, WeaponCharger> durationProviders = new Dictionary<int, WeaponCharger>();
	/// <summary>
	/// Reused buffer of expired keys, because scheduledEntries cannot be modified while it is being
	/// enumerated.
	/// </summary>
	readonly FasterList<int>                toRemove          = new FasterList<int>();

	public void RegisterDurationProvider(WeaponCharger durationProvider, int holderKey)
	{
		durationProviders[holderKey] = durationProvider;
	}

	public void TriggerAction(int holderKey)
	{
		ActionDispatcher.StartAction(holderKey);
	}

	public void Tick(float deltaSec)
	{
		toRemove.Clear();

		foreach (var sim in scheduledEntries)
		{
			// With ExpireTime 10.0, every tick from 9.0 up to just under 10.0 finishes the action, and the
			// first tick at or after 10.0 removes the entry.
			if (sim.Value.ExpireTime <= Time.realtimeSinceStartup)
				toRemove.Add(sim.Key);
			else if (sim.Value.ExpireTime - 1f <= Time.realtimeSinceStartup)
			{
				IRailgun firstMachine = durationProviders[sim.Key].GetFirstMachine();

				ActionDispatcher.FinishAction(sim.Key, firstMachine);
			}
		}

		for (var i = 0; i < toRemove.Count; ++i)
			scheduledEntries.Remove(toRemove[i]);
	}

	public void ScheduleAction(int holderKey, IRailgun railgun)
	{
		// A key that is already scheduled is ignored, so a repeated call does not restart the
		// charge.
		if (scheduledEntries.ContainsKey(holderKey) == false)
		{
			float expireTime = Time.realtimeSinceStartup + durationProviders[holderKey].ComputeRemainingCharge();

			scheduledEntries[holderKey] = new ScheduleEntry(expireTime);
			ActionDispatcher.StartAction(holderKey);
		}
	}

	internal sealed class ScheduleEntry
	{
		public float ExpireTime;

		public ScheduleEntry(float expireTime)
		{
			ExpireTime = expireTime;
		}
	}
}
