/*
 * The updater of each remote robot, by machine id: registered when the robot is spawned,
 * unregistered when its player leaves.
 */
using System.Collections.Generic;

internal sealed class MachineLookup
{
    readonly Dictionary<int, IMachineUpdater> _updaters = new Dictionary<int, IMachineUpdater>();

    public void RegisterMachine(int machineId, IMachineUpdater updater)
    {
        _updaters[machineId] = updater;
    }

    public void UnregisterMachine(int machineId)
    {
        _updaters.Remove(machineId);
    }

    public bool HasMachine(int machineId)
    {
        return _updaters.ContainsKey(machineId);
    }

    public IMachineUpdater GetMachineData(int machineId)
    {
        return _updaters[machineId];
    }
}
