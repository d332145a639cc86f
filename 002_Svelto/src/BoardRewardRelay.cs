/*
 * Turns machine and cube events into totals for its own listeners. On injection it subscribes four
 * handlers to EventBroadcaster and MachineEventDispatcher, and OnFrameworkDestroyed removes the
 * same four. Moved-cube events are summed by powerValue and reported for the target, together with
 * whether the source machine is the local player. Cube additions and disabled machines are
 * reported only for machines that are not the local player.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.DataStructures;

sealed class BoardRewardRelay : ControllerBase, Svelto.Context.IWaitForFrameworkDestruction
{
    /// <summary>
    /// The empty delegates let the handlers invoke these without a null check when nobody has
    /// subscribed.
    /// </summary>
    Action<int, int, int> _rewardListeners = delegate { };
    Action<int> _removedListeners = delegate { };
    Action<int, int, bool> _totalsListeners = delegate { };

    /// <summary>
    /// Synchronized locks on the instance, so concurrent add and remove calls are serialized and no
    /// combined delegate is lost.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddRewardListener(Action<int, int, int> listener)
    {
        _rewardListeners += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveRewardListener(Action<int, int, int> listener)
    {
        _rewardListeners -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddRemovedListener(Action<int> listener)
    {
        _removedListeners += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveRemovedListener(Action<int> listener)
    {
        _removedListeners -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddTotalsListener(Action<int, int, bool> listener)
    {
        _totalsListeners += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveTotalsListener(Action<int, int, bool> listener)
    {
        _totalsListeners -= listener;
    }

    [Svelto.IoC.Inject]
    public MachineEventDispatcher BoardStore { private get; set; }

    [Svelto.IoC.Inject]
    public ChunkRepository Cubes { private get; set; }

    [Svelto.IoC.Inject]
    public EventBroadcaster Rewards { private get; set; }

    [Svelto.IoC.Inject]
    public CubeTypeDatabase Power { private get; set; }

    public void OnDependenciesInjected()
    {
        Rewards.AddCubeListener(OnCubeAdded);
        BoardStore.AddMachineDisabledListener(OnMachineDisabled);
        BoardStore.AddEntitiesMovedListener(OnEntitiesMoved);
        BoardStore.AddEntitiesMovedWithBodiesListener(OnEntitiesMovedWithBodies);
    }

    public void OnFrameworkDestroyed()
    {
        Rewards.RemoveCubeListener(OnCubeAdded);
        BoardStore.RemoveMachineDisabledListener(OnMachineDisabled);
        BoardStore.RemoveEntitiesMovedListener(OnEntitiesMoved);
        BoardStore.RemoveEntitiesMovedWithBodiesListener(OnEntitiesMovedWithBodies);
    }

    /// <summary>
    /// Sums powerValue over the moved cubes; powers 3, 5 and 2 report a total of 10 for targetId.
    /// </summary>
    void OnEntitiesMovedWithBodies(int machineId, int targetId, FasterList<Cube> cubes)
    {
        int total = 0;

        for (int i = 0; i < cubes.Count; i++)
        {
            total += cubes[i].powerValue;
        }

        _totalsListeners(targetId, total, Cubes.IsLocalPlayer(machineId));
    }

    /// <summary>
    /// Reports the same total as the body variant; the moved flag does not change what listeners
    /// receive.
    /// </summary>
    void OnEntitiesMoved(int machineId, int targetId, FasterList<Cube> cubes, bool moved)
    {
        int total = 0;

        for (int i = 0; i < cubes.Count; i++)
        {
            total += cubes[i].powerValue;
        }

        _totalsListeners(targetId, total, Cubes.IsLocalPlayer(machineId));
    }

    /// <summary>
    /// Adds to the caller's values rather than overwriting them, so callers must start both at
    /// zero, as OnCubeAdded does.
    /// </summary>
    void CollectTotals(int machineId, ref int rewardPoints, ref int bonusPoints)
    {
        ChunkStorage storage = Cubes.GetChunkStorage(machineId);
        HashSet<Cube> cubes = storage.GetCubeSet();

        foreach (var cube in cubes)
        {
            rewardPoints += cube.rewardPoints;
            bonusPoints += cube.bonusPoints;
        }
    }

    void OnCubeAdded(int machineId, string name, MachineContext context)
    {
        // The local player's own machine is skipped. For other machines, the totals are recomputed
        // from the whole stored cube set on every addition.
        if (!Cubes.IsLocalPlayer(machineId))
        {
            int rewardPoints = 0;
            int bonusPoints = 0;

            CollectTotals(machineId, ref rewardPoints, ref bonusPoints);
            _rewardListeners(machineId, rewardPoints, bonusPoints);
        }
    }

    void OnMachineDisabled(int machineId)
    {
        // Only machines that are not the local player are reported as removed.
        if (!Cubes.IsLocalPlayer(machineId))
        {
            _removedListeners(machineId);
        }
    }
}
