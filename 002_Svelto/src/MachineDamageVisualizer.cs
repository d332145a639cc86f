/*
 * Darkens the game objects of non-chassis cubes according to their health whenever batches of cube
 * events arrive. A map from machine id to each spawned machine's ChunkStorage is filled and
 * emptied by player events. That map is used to find the objects of cubes attached to a machine.
 * Detached cubes are looked up in the injected ViewFactory instead. Listeners are added after
 * injection and removed in OnFrameworkDestroyed.
 */
using System;
using System.Collections.Generic;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class MachineDamageVisualizer : ControllerBase, IWaitForFrameworkDestruction
{
	[Inject]
	internal MachineEventDispatcher CubeEvents
	{
		private get
		{
			return this.cubeEvents;
		}
		set
		{
			this.cubeEvents = value;
		}
	}

	[Inject]
	internal EventBroadcaster PlayerEvents
	{
		private get
		{
			return this.playerEvents;
		}
		set
		{
			this.playerEvents = value;
		}
	}

	[Inject]
	internal ChunkStorage ViewFactory
	{
		private get
		{
			return this.viewFactory;
		}
		set
		{
			this.viewFactory = value;
		}
	}

	public void OnDependenciesInjected()
	{
		this.CubeEvents.AddEntitiesMovedWithBodiesListener(new Action<int, int, FasterList<Cube>>(this.MachineNetworkService_OnAttachedBlocksInstantiatedInClient));
		this.CubeEvents.AddBodiesAddedListener(new Action<int, FasterList<Cube>>(this.MachineNetworkService_OnDetachedBlockAddedToGameState));
		this.PlayerEvents.AddCubeListener(new Action<int, string, MachineContext>(this.MachineService_OnMachineSpawned));
		this.PlayerEvents.AddMessageListener(new Action<int, string>(this.MachineService_OnMachineWithPlayerIDRemoved));
	}

	private void MachineService_OnMachineWithPlayerIDRemoved(int machineId, string playerName)
	{
		// Remove on an id that is not present returns false and does not throw.
		this.machinesCreated.Remove(machineId);
	}

	private void MachineService_OnMachineSpawned(int machineId, string playerName, MachineContext context)
	{
		// Dictionary.Add throws if the same machine id is spawned again without a removal in
		// between.
		this.machinesCreated.Add(machineId, context.Setup);
	}

	private void MachineNetworkService_OnAttachedBlocksInstantiatedInClient(int playerId, int machineId, FasterList<Cube> cubes)
	{
		for (int i = 0; i < cubes.Count; i++)
		{
			if (cubes[i].GetData().category != CubeCategory.Chassis)
			{
				// The indexer throws unless the machine was recorded by
				// MachineService_OnMachineSpawned first.
				GameObject gameObject = this.machinesCreated[machineId].GetObjectAtIndex(cubes[i].Position);
				// Health fraction is floored at 0.2: 0 of 100 health shows as 0.2, and 50 of 100
				// shows as 0.5.
				float healthFraction = Math.Max((float)cubes[i].Health / (float)cubes[i].MaxHealth, 0.2f);
				gameObject.GetComponent<MachinePartDarkener>().SetHealth(healthFraction);
			}
		}
	}

	private void MachineNetworkService_OnDetachedBlockAddedToGameState(int playerId, FasterList<Cube> cubes)
	{
		for (int i = 0; i < cubes.Count; i++)
		{
			if (cubes[i].GetData().category != CubeCategory.Chassis)
			{
				// Detached cubes belong to no tracked machine, so their objects are looked up in
				// the shared ViewFactory storage.
				GameObject gameObject = this.ViewFactory.GetObjectAtIndex(cubes[i].Position);
				float healthFraction = Math.Max((float)cubes[i].Health / (float)cubes[i].MaxHealth, 0.2f);
				gameObject.GetComponent<MachinePartDarkener>().SetHealth(healthFraction);
			}
		}
	}

	public void OnFrameworkDestroyed()
	{
		// Delegates built from the same instance and method compare equal, so these new instances
		// remove the ones added earlier.
		this.CubeEvents.RemoveEntitiesMovedWithBodiesListener(new Action<int, int, FasterList<Cube>>(this.MachineNetworkService_OnAttachedBlocksInstantiatedInClient));
		this.CubeEvents.RemoveBodiesAddedListener(new Action<int, FasterList<Cube>>(this.MachineNetworkService_OnDetachedBlockAddedToGameState));
		this.PlayerEvents.RemoveCubeListener(new Action<int, string, MachineContext>(this.MachineService_OnMachineSpawned));
		this.PlayerEvents.RemoveMessageListener(new Action<int, string>(this.MachineService_OnMachineWithPlayerIDRemoved));
	}

	private Dictionary<int, ChunkStorage> machinesCreated = new Dictionary<int, ChunkStorage>();

	private MachineEventDispatcher cubeEvents;

	private EventBroadcaster playerEvents;

	private ChunkStorage viewFactory;
}
