/// <summary>
/// Wires the client's networking into the IoC container. The constructor builds the dispatchers,
/// the command factory and a local connection client. It then binds a message sender and registers
/// a command for each network and local event. Start must follow construction: it injects the Unity
/// network components held by NetworkViewHolder and then connects.
/// </summary>
internal sealed class NetworkBootstrapper : INetworkInitialisation {
    private Svelto.IoC.IContainer container;
    private INetworkConnectionClient connectionClient;
    private EventDispatcher localEventDispatcher;
    private NetworkEventBroker eventBroker;
    private NetworkEventDispatcher networkEventDispatcher;
    private DataSenderClientUnity dataSender;
    private CommandFactory commandFactory;
    public NetworkBootstrapper(Svelto.IoC.IContainer iocContainer) {
        container = iocContainer;
        // BuildServices must run first, because BindServices reads the dispatchers and command
        // factory it creates.
        BuildServices();
        BindServices();
    }
    public void Start() {
        InjectNetworkComponents();
        // Injection comes before Connect so the components are wired before the connection starts.
        connectionClient.Connect(string.Empty, 0);
    }
    private void InjectNetworkComponents() {
        container.Inject(NetworkViewHolder.GetInstance().GetOrAddComponent<UnityNetworkOperationRouterClient>());
        container.Inject(NetworkViewHolder.GetInstance().GetOrAddComponent<NetworkMachineSyncUnityClient>());
        NetworkDisconnectionOnDestroyClient disconnectionClient = NetworkViewHolder.GetInstance().GetOrAddComponent<NetworkDisconnectionOnDestroyClient>();
        // The disconnection component gets the same connection client that Start connects.
        disconnectionClient.networkConnection = connectionClient;
    }
    private void BuildServices() {
        localEventDispatcher = new EventRegistry();
        commandFactory = container.Build<CommandFactory>();
        networkEventDispatcher = new NetworkEventDispatcher2();
        // The dispatcher is injected before being handed to the broker and the connection client.
        container.Inject(networkEventDispatcher);
        eventBroker = container.Build<EventDispatcher2>() as NetworkEventBroker;
        eventBroker.EventDispatcher = networkEventDispatcher;
        connectionClient = new LocalNetworkConnection(localEventDispatcher, networkEventDispatcher);
    }
    private void BindServices() {
        // IMessageSender resolves to a single shared SpawnPointHandler.
        container.Bind<IMessageSender>().AsSingle<SpawnPointHandler>();
        RegisterLocalEvents(localEventDispatcher);
        RegisterNetworkEvents(eventBroker);
    }
    private void RegisterNetworkEvents(EventDispatcher2 dispatcher) {
        // Nine network events are handled through the broker, each by a command from the factory.
        // Only ConstructEntityCommand gets the local dispatcher as an argument.
        // FireWeaponEffectCommand sends the FireWeaponEffect event handled below.
        ConstructEntityCommand argument = commandFactory.CreateWithArgs<ConstructEntityCommand>(localEventDispatcher);
        dispatcher.HandleOf<SingleByteMessage>(NetworkEvents.NetworkEvent.OnConnectedToRoom, argument);
        dispatcher.HandleOf<ExistingMachineInfo>(NetworkEvents.NetworkEvent.RegisterExistingMachine, commandFactory.Create<CreatePayloadCommand>());
        dispatcher.HandleOf<OrientationStore>(NetworkEvents.NetworkEvent.OnServerReceivedInputChange, commandFactory.Create<JobCommand>());
        dispatcher.HandleOf<IntPayload>(NetworkEvents.NetworkEvent.ClientUnregistered, commandFactory.Create<RemoveCubeCommand>());
        dispatcher.HandleOf<PackedPlayerState>(NetworkEvents.NetworkEvent.GetClientPings, commandFactory.Create<SetClientPingCommand>());
        dispatcher.HandleOf<PackedPlayerState>(NetworkEvents.NetworkEvent.SetClientPing, commandFactory.Create<MachinePingUpdater>());
        dispatcher.HandleOf<ShotSnapshot>(NetworkEvents.NetworkEvent.FireMiss, commandFactory.Create<ShotEffectsCommand>());
        dispatcher.HandleOf<CubeStateData>(NetworkEvents.NetworkEvent.RailGunState, commandFactory.Create<SpawnCommand>());
        dispatcher.HandleOf<BasePositionPacket>(NetworkEvents.NetworkEvent.FireWeaponEffect, commandFactory.Create<WeaponFireCommand>());
        // FireWeapon is registered on the network dispatcher itself rather than on the broker.
        networkEventDispatcher.SendCommandOf<WeaponData>(NetworkEvents.NetworkEvent.FireWeapon, commandFactory.Create<WeaponFireCommand2>());
    }
    private void RegisterLocalEvents(EventDispatcher dispatcher) {
        // Two commands are routed to the same OnMachineSpawned local event.
        dispatcher.Route<NetworkEvents.NetworkLocalEvent>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, commandFactory.Create<WeaponSpawnCommand2>());
        dispatcher.Route<NetworkEvents.NetworkLocalEvent>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, commandFactory.Create<CubeDataCommand>());
    }
}
