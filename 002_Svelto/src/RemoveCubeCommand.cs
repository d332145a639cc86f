using Svelto.IoC;
using UnityEngine;

internal sealed class RemoveCubeCommand : CommandBase, ICommand
{
    private IntPayload payload;

    private ChunkRepository cubeStore;

    private MachineLookup cubeNetwork;

    private MachineCubeSpawner cubeEvents;

    private SessionMachines inventory;

    private EventBroadcaster jammerView;

    [Inject]
    public ChunkRepository CubeStore
    {
        private get
        {
            return cubeStore;
        }
        set
        {
            cubeStore = value;
        }
    }

    [Inject]
    public MachineLookup CubeNetwork
    {
        private get
        {
            return cubeNetwork;
        }
        set
        {
            cubeNetwork = value;
        }
    }

    [Inject]
    public MachineCubeSpawner CubeEvents
    {
        private get
        {
            return cubeEvents;
        }
        set
        {
            cubeEvents = value;
        }
    }

    [Inject]
    public SessionMachines Inventory
    {
        private get
        {
            return inventory;
        }
        set
        {
            inventory = value;
        }
    }

    [Inject]
    public EventBroadcaster JammerView
    {
        private get
        {
            return jammerView;
        }
        set
        {
            jammerView = value;
        }
    }

    public ICommand Chain<T>(T parameter)
    {
        payload = parameter as IntPayload;
        return this;
    }

    public void Execute()
    {
        RemovePlayer(payload.Value);
    }

    private void RemovePlayer(int playerId)
    {
        string playerName = CubeStore.GetPlayerName(playerId);
        JammerView.RaiseMessageEvent(playerId, playerName);
        CubeStore.jgo(playerId);
        CubeStore.jhj(playerId);
        CubeStore.RemoveMachineObject(playerId);
        CubeStore.RemoveParts(playerId);
        CubeStore.jgz(playerId);
        CubeStore.RemoveWeaponFilters(playerId);
        CubeStore.RemoveWeaponRaycast(playerId);
        CubeStore.RemovePlayerName(playerId);
        CubeStore.jhm(playerId);
        CubeStore.jhq(playerId);
        CubeStore.RemoveChunkStorage(playerId);
        Inventory.RemoveMachine(playerId);
        CubeNetwork.UnregisterMachine(playerId);
        GameObject gameObject = GameObject.Find("[ActiveRadar]" + playerId);
        if (gameObject != null)
            UnityEngine.Object.Destroy(gameObject);
        Print.Log("[RadarScan] " + playerId);
    }
}
