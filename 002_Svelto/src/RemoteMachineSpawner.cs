/*
 * Sets up a machine controlled by another player. SpawnMachine fetches a prebuilt machine by name
 * and adds remote input wrappers, replacement wheel graphics and a weapon raycaster. It then
 * stores the machine's objects and metadata in the chunk repository, activates and places it, and
 * registers a lag-compensated updater. Finally it applies team colours and raises a lobby event.
 * Collaborators are injected through properties whose getters are hidden from outside code. The
 * order in SpawnMachine matters: preparation fills the inputs and raycaster that configuration
 * stores and the updater consumes.
 */
using System.Collections.Generic;
using UnityEngine;
using Svelto.Context;
using Svelto.IoC;

internal class RemoteMachineSpawner
{
    private ChunkRepository machines;
    private MachineLookup tickerRegistry;
    private MonoBehaviourFactory viewFactory;
    private SessionMachines machineSessions;
    private IServerTimeClient serverClock;
    private VehicleSpawner settings;
    private CommandFactory network;
    private ChunkDestructionController explosions;
    private ISpawnLocator commands;
    private EventBroadcaster lobby;
    private LobbyCountdown inputs;
    private MachineFactory machineFactory;
    private MachineInputBinder inputBinder;

    public RemoteMachineSpawner()
    {
    }

    [Inject]
    public ChunkRepository Machines
    {
        protected get
        {
            return this.machines;
        }
        set
        {
            this.machines = value;
        }
    }

    [Inject]
    public MachineLookup TickerRegistry
    {
        protected get
        {
            return this.tickerRegistry;
        }
        set
        {
            this.tickerRegistry = value;
        }
    }

    [Inject]
    public MonoBehaviourFactory ViewFactory
    {
        protected get
        {
            return this.viewFactory;
        }
        set
        {
            this.viewFactory = value;
        }
    }

    [Inject]
    public SessionMachines MachineSessions
    {
        protected get
        {
            return this.machineSessions;
        }
        set
        {
            this.machineSessions = value;
        }
    }

    [Inject]
    public IServerTimeClient ServerClock
    {
        protected get
        {
            return this.serverClock;
        }
        set
        {
            this.serverClock = value;
        }
    }

    [Inject]
    public VehicleSpawner Settings
    {
        protected get
        {
            return this.settings;
        }
        set
        {
            this.settings = value;
        }
    }

    [Inject]
    public CommandFactory Network
    {
        protected get
        {
            return this.network;
        }
        set
        {
            this.network = value;
        }
    }

    [Inject]
    public ChunkDestructionController Explosions
    {
        protected get
        {
            return this.explosions;
        }
        set
        {
            this.explosions = value;
        }
    }

    [Inject]
    public ISpawnLocator Commands
    {
        protected get
        {
            return this.commands;
        }
        set
        {
            this.commands = value;
        }
    }

    [Inject]
    public EventBroadcaster Lobby
    {
        protected get
        {
            return this.lobby;
        }
        set
        {
            this.lobby = value;
        }
    }

    [Inject]
    public LobbyCountdown Inputs
    {
        private get
        {
            return this.inputs;
        }
        set
        {
            this.inputs = value;
        }
    }

    [Inject]
    public MachineFactory MachineFactory
    {
        private get
        {
            return this.machineFactory;
        }
        set
        {
            this.machineFactory = value;
        }
    }

    [Inject]
    public MachineInputBinder InputBinder
    {
        private get
        {
            return this.inputBinder;
        }
        set
        {
            this.inputBinder = value;
        }
    }

    /// <summary>
    /// ownerId is stored as the machine's team and extra as its board number.
    /// </summary>
    protected virtual void SpawnMachine(int machineId, int ownerId, Dictionary<uint, int> cubeData, Vector3 position, Quaternion rotation, string machineName, int extra)
    {
        Print.Log(StringDecoder.GetString(-62456855) + (object)machineId);
        MachineContext context = this.MachineFactory.GetMachine(machineName);
        this.PrepareMachine(machineId, context, cubeData);
        this.ConfigureMachineView(machineId, ownerId, context, machineName, extra);
        // The root is activated before placement, so the pose is written to an active object.
        context.Root.SetActive(true);
        this.PlaceMachine(machineId, context, position, rotation);
        // Passes true to the colouring call for machines the repository does not report as allies.
        MachineFactory2.ApplyTeamColors(!this.Machines.IsAlly(machineId), context.Root);
        this.Lobby.RaiseCubeEvent(machineId, machineName, context);
        Print.Log(StringDecoder.GetString(-62471230));
    }

    /// <summary>
    /// Writes the pose to the first part's rigidbody and to its transform; the transform takes it
    /// as local values, which equal world values only when it has no parent. Starts the updater
    /// afterwards, so the first tick sees the new pose.
    /// </summary>
    private void PlaceMachine(int machineId, MachineContext context, Vector3 position, Quaternion rotation)
    {
        context.Slots[0].rigidbody.position = position;
        context.Slots[0].rigidbody.rotation = rotation;
        context.Slots[0].rigidbody.transform.localPosition = position;
        context.Slots[0].rigidbody.transform.localRotation = rotation;
        this.RegisterMachineUpdater(machineId, context);
    }

    /// <summary>
    /// Input wrappers are built first, so RemoteInputs is filled before ConfigureMachineView copies
    /// it into the repository.
    /// </summary>
    private void PrepareMachine(int machineId, MachineContext context, Dictionary<uint, int> cubeData)
    {
        context.RemoteInputs = this.BuildInputWrappers(machineId, context.Slots);
        this.ReplaceWheels(machineId, context);
        this.AttachRemoteComponents(machineId, context, cubeData);
    }

    /// <summary>
    /// Swaps each wheel on the first part, including inactive ones because of the true argument,
    /// for independent wheel graphics. The new component is initialised from the old wheel,
    /// graphics and collider before these are destroyed, and Unity defers that destruction to the
    /// end of the frame.
    /// </summary>
    private void ReplaceWheels(int machineId, MachineContext context)
    {
        CubeWheel[] componentsInChildren = context.Slots[0].rigidbody.GetComponentsInChildren<CubeWheel>(true);
        foreach (CubeWheel wheel in componentsInChildren)
        {
            WheelGraphics graphics = wheel.gameObject.GetComponent<WheelGraphics>();
            WheelCollider collider = wheel.gameObject.GetComponentInChildren<WheelCollider>();
            IndependentWheelGraphics independentWheelGraphics = wheel.gameObject.AddComponent<IndependentWheelGraphics>();
            independentWheelGraphics.InitialiseFromWheelGraphics(wheel, graphics, collider, context.Muzzle);
            UnityEngine.Object.Destroy((UnityEngine.Object)wheel);
            UnityEngine.Object.Destroy((UnityEngine.Object)graphics);
            UnityEngine.Object.Destroy((UnityEngine.Object)collider);
        }
    }

    private void AttachRemoteComponents(int machineId, MachineContext context, Dictionary<uint, int> cubeData)
    {
        // The weapons aim where the player aims, as the robot's snapshots tell it (LagCompensatedBody).
        context.Raycaster = this.ViewFactory.Build<WeaponRaycast>(() => context.Root.AddComponent<WeaponRaycast>());
    }

    /// <summary>
    /// Adds collision-triggered physics enabling to each part's rigidbody object.
    /// </summary>
    protected void EnablePhysicsOnParts(List<ChunkPart> parts)
    {
        foreach (ChunkPart part in parts)
            part.rigidbody.gameObject.AddComponent<EnablePhysicsOnCollision>();
    }

    /// <summary>
    /// Builds one wrapper per part through the view factory and registers it with the input binder
    /// under the machine id; the list follows the order of parts. The lambda captures the foreach
    /// variable, which is a fresh variable per iteration in C# 5 and later, so each wrapper goes on
    /// its own part.
    /// </summary>
    protected List<MachineInputWrapperRemoteClient> BuildInputWrappers(int machineId, List<ChunkPart> parts)
    {
        List<MachineInputWrapperRemoteClient> machineInputWrapperRemoteClientList = new List<MachineInputWrapperRemoteClient>();
        
        foreach (ChunkPart mc in parts)
        {
            MachineInputWrapperRemoteClient c = ViewFactory.Build<MachineInputWrapperRemoteClient>(() => mc.rigidbody.gameObject.AddComponent<MachineInputWrapperRemoteClient>());
            machineInputWrapperRemoteClientList.Add(c);
            this.InputBinder.RegisterRemoteClient(machineId, c);
        }
        return machineInputWrapperRemoteClientList;
    }

    /// <summary>
    /// The parts are registered for session tracking first, because the updater is constructed with
    /// the movement history fetched for this machine. The ticker on the first part's object drives
    /// the updater, and the same updater is also registered with the ticker registry.
    /// </summary>
    protected void RegisterMachineUpdater(int machineId, MachineContext context)
    {
        this.MachineSessions.RegisterMachine(machineId, context.Slots);
        RemoteMachineTicker remoteMachineTicker = context.Slots[0].rigidbody.gameObject.AddComponent<RemoteMachineTicker>();
        IMachineUpdater mu = (IMachineUpdater)new LagCompensatedBody(machineId, this.MachineSessions.GetMovementHistory(machineId), context.Slots, context.Raycaster, this.ServerClock, this.Network, context.Parts);
        remoteMachineTicker.updater = mu;
        this.TickerRegistry.RegisterMachine(machineId, mu);
    }

    /// <summary>
    /// Appends a separator and the id to the root's name, then stores each piece of the context in
    /// the repository under the machine id, ending with RegisterMachine.
    /// </summary>
    protected void ConfigureMachineView(int machineId, int ownerId, MachineContext context, string machineName, int extra)
    {
        context.Root.name = context.Root.name + StringDecoder.GetString(-62519900) + machineId.ToString();
        this.Machines.SetBoundsSpawner(machineId, context.Controller);
        this.Machines.SetMachineObject(machineId, context.Root);
        this.Machines.SetParts(machineId, context.Slots);
        this.Machines.SetMachineModel(machineId, context.Model);
        this.Machines.SetRemoteInputs(machineId, context.RemoteInputs);
        this.Machines.SetWeaponFilters(machineId, context.ChildrenById);
        this.Machines.SetWeaponRaycast(machineId, context.Raycaster);
        this.Machines.SetPlayerName(machineId, machineName);
        this.Machines.SetBoardNumber(machineId, extra);
        this.Machines.SetTeam(machineId, ownerId);
        this.Machines.SetChunkStorage(machineId, context.Setup);
        this.Machines.RegisterMachine(machineId);
    }
}
