/*
 * A command that finds the machine identified by the chained PackedPlayerState's Level and sets
 * its ping to half the time elapsed since the state's Amount.
 */
using UnityEngine;

sealed class MachinePingUpdater : CommandBase, ICommand
{
    PackedPlayerState machineUpdate;
    
    [Svelto.IoC.Inject]
    public MachineLookup Machines { get; set; }

    public void Execute ()
    {
        if (Machines.HasMachine(machineUpdate.Level))
        {
            // For example, Time.time 10.4 and Amount 10.0 give a ping of 0.2.
            float ping = (Time.time - machineUpdate.Amount) * 0.5f;
            IMachineUpdater machineReceiveData = Machines.GetMachineData(machineUpdate.Level);
            machineReceiveData.SetPing(ping);
        }
    }

    public ICommand Chain<T> (T context)
    {
        this.machineUpdate = context as PackedPlayerState;
        return this;
    }
}
