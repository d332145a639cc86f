/*
 * Applies a received charge state to the railgun of the weapon found at a given position and rank.
 * Chain stores the data and returns this, so Execute can be chained onto it. Execute looks up the
 * object, finds a RailGun among its children and switches on the state.
 */
using System;
using UnityEngine;

sealed class SpawnCommand : CommandBase, ICommand
{
    CubeStateData _data;

    [Svelto.IoC.Inject]
    public ISpawnLocator Spawner { private get; set; }

    [Svelto.IoC.Inject]
    public PlayerInventory Inventory { private get; set; }

    public ICommand Chain<T>(T data)
    {
        // Data of any other type becomes null here; Execute then catches and logs the resulting
        // exception.
        _data = (object)data as CubeStateData;

        return this;
    }

    public void Execute()
    {
        // Any failure, including a missing RailGun, is logged instead of propagated.
        try
        {
            GameObject machine = Spawner.FindWeaponObject(_data.Position, _data.Rank);

            if (!IsMissing(machine))
            {
                RailGun railGun = machine.GetComponentInChildren<RailGun>();

                ApplyState(railGun.GetWeaponView() as IRailgun, _data.Kind);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    void ApplyState(IRailgun railgun, ChargeState state)
    {
        switch (state)
        {
            case ChargeState.Idle:
                railgun.ResetCharge();
                break;
            case ChargeState.Charging:
                // The inventory action is scheduled before charging starts. States other than
                // these three are ignored.
                Inventory.ScheduleAction(_data.Rank, railgun);
                railgun.StartCharging();
                break;
            case ChargeState.Firing:
                railgun.Fire();
                break;
        }
    }

    bool IsMissing(GameObject machine)
    {
        return machine == null;
    }
}
