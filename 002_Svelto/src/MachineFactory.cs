/*
 * Builds the robot of every player in MachineCatalog before the session starts, one a frame:
 * the local player's robot through VehicleSpawner.SpawnVehicle, any other as a dummy. Each built
 * robot stays inactive at the origin until it is spawned; tick listeners hear of each one, ready
 * listeners once all are built. GetMachine hands out a built robot by its player's id, building
 * then the robot of a player the catalog was told of after the build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class MachineFactory
{
    readonly Dictionary<string, MachineContext> _machines = new Dictionary<string, MachineContext>();
    Action _onReady;
    Action _onTick = delegate { };
    bool _building;
    bool _ready;

    [Inject]
    public VehicleSpawner Spawner { private get; set; }

    public void OnReady(Action onReady)
    {
        if (_ready)
        {
            onReady();
            return;
        }
        _onReady += onReady;
        if (!_building)
        {
            _building = true;
            TaskRunner.Instance.Run(BuildMachines());
        }
    }

    public void OnTick(Action onTick)
    {
        _onTick += onTick;
    }

    public void RemoveTick(Action onTick)
    {
        _onTick -= onTick;
    }

    public MachineContext GetMachine(string playerId)
    {
        MachineContext context;
        if (!_machines.TryGetValue(playerId.ToUpper(), out context))
            context = Build(playerId.ToUpper(), ConnectionManager.GetInstance().GetUserId().ToUpper());
        return context;
    }

    IEnumerator BuildMachines()
    {
        string localPlayerId = ConnectionManager.GetInstance().GetUserId().ToUpper();
        foreach (MachineDefinition definition in MachineCatalog.GetAll().ToArray())
        {
            Build(definition.GetId().ToUpper(), localPlayerId);
            _onTick();
            yield return null;
        }
        _ready = true;
        Action onReady = _onReady;
        _onReady = null;
        if (onReady != null)
            onReady();
    }

    MachineContext Build(string playerId, string localPlayerId)
    {
        MachineContext context = new MachineContext();
        context.Model = MachineCatalog.CreateModel(playerId);
        NodeTraversal traversal;
        ChunkPart part;
        if (playerId == localPlayerId)
            Spawner.SpawnVehicle(ref context, Vector3.zero, Quaternion.identity, out traversal, out part);
        else
            Spawner.SpawnDummyVehicle(ref context, Vector3.zero, Quaternion.identity, out traversal, out part);
        context.Slots = new List<ChunkPart> { part };
        context.Root = TransformUtility.FindRootGameObject(part.skin);
        context.Controller = traversal.context;
        context.Root.SetActive(false);
        _machines[playerId] = context;
        return context;
    }
}
