/*
 * The battle server's composition root, as MainSimulation is the battle's: binds the server's
 * classes, routes the events the clients send to the server's commands, ticks the start
 * countdown, the match timer, the base capture and the match-end check, and starts the server
 * once the framework is initialized, on the local port of the server's config (ServerConfig); at
 * its end it drops every client and stops the server. The team bases of the scene are registered
 * with the capture controller.
 */
using Framework.ES;
using Framework.Tick;
using Svelto.Context;
using Svelto.IoC;
using UnityEngine;

public sealed class MainServer : SystemRoot, IUnityContext, ICompositionRoot
{
	private const int MaxConnections = 16;

	private IContainer _container;

	private NetworkServer _server;

	public IContainer container
	{
		get
		{
			return this._container;
		}
		set
		{
			this._container = value;
		}
	}

	public MainServer() : base(new UnityTicker())
	{
		this.SetupContainer();
		this.SetupNetworkEvents();
		this.Setup();
	}

	private void SetupContainer()
	{
		this.container = new ContextContainer();
		this.container.Bind<IUnityContext>().AsSingle<MainServer>(this);
		this.container.Bind<ITicker>().AsSingle<ITicker>(this.tickEngine);
		this.container.Bind<CommandFactory>().AsSingle<CommandFactory2>();
		this.container.Bind<NetworkEventDispatcher>().AsSingle<UnityNetworkEventDispatcherServer>();
		this.container.Bind<CombatBalance>().AsSingle<CombatBalance>(CreateCombatBalance());
		this.container.Bind<IdPool>().AsSingle();
		this.container.Bind<ChunkRepository>().AsSingle();
		this.container.Bind<MachineLookup>().AsSingle();
		this.container.Bind<SaveDataProvider>().AsSingle();
		this.container.Bind<ClientInputDispatcher>().AsSingle();
		this.container.Bind<BoundsChecker>().AsSingle();
		this.container.Bind<GameStartCountdown>().AsSingle();
		this.container.Bind<ThreatStateTracker>().AsSingle();
		this.container.Bind<TeamBaseController>().AsSingle();
		this.container.Bind<MatchTimer>().AsSingle();
		this.container.Bind<AutoCollectTrigger>().AsSingle();
		this.container.Bind<WeaponFireValidator>().AsSingle();
		this.container.Bind<ICubeCatalog>().AsSingle<CubeCatalog>();
		this.container.Bind<ISpawnLocator>().AsSingle<SpawnLocator>();
		this.container.Bind<KeyedEventHub>().AsSingle();
		this.container.Bind<SpawnPointRegistry>().AsSingle();
		this.container.Bind<OperationRouter>().AsSingle();
	}

	// The tree holds no source of the server's tuning: a 30 s start countdown, a 60 s idle limit
	// (counted from the spawn, while a client sends its first input once the countdown has ended),
	// base detection every second, capture at 1% a second and decay at half that.
	private static CombatBalance CreateCombatBalance()
	{
		CombatBalance balance = new CombatBalance();
		balance.MaxTargets = 30;
		balance.ReloadTime = 60f;
		balance.MissChance = 1f;
		balance.BurstRatio = 1f;
		balance.MagazineRatio = 0.5f;
		return balance;
	}

	private void SetupNetworkEvents()
	{
		CommandFactory commandFactory = this.container.Build<CommandFactory>();
		NetworkEventDispatcher networkEvents = this.container.Build<NetworkEventDispatcher>();
		networkEvents.SendCommandOf<InstantiatePlayerInputCommand>(NetworkEvents.NetworkEvent.InstantiatePlayerInput, commandFactory.Create<ServerHostCommand>());
		DispatchCommand dispatchCommand = commandFactory.Create<DispatchCommand>();
		dispatchCommand.SetDispatcher(this.container.Build<ClientInputDispatcher>());
		networkEvents.SendCommandOf<InputStatePacket>(NetworkEvents.NetworkEvent.OnPlayerInputChanged, dispatchCommand);
		networkEvents.SendCommandOf<SingleByteMessage>(NetworkEvents.NetworkEvent.EnemySpotted, commandFactory.Create<EnemySpottedCommand>());
		networkEvents.SendCommandOf<PlayerSnapshot>(NetworkEvents.NetworkEvent.RegisterNewMachine, commandFactory.Create<MachineSpawnCommand>());
		networkEvents.SendCommandOf<WeaponData>(NetworkEvents.NetworkEvent.FireWeapon, commandFactory.Create<FireWeaponServerCommand>());
		networkEvents.SendCommandOf<CubeStateData>(NetworkEvents.NetworkEvent.RailGunState, commandFactory.Create<RailGunStateCommand2>());
		networkEvents.SendCommandOf<BasePositionPacket>(NetworkEvents.NetworkEvent.FireWeaponEffect, commandFactory.Create<FireWeaponEffectCommand>());
		networkEvents.SendCommandOf<PackedPlayerState>(NetworkEvents.NetworkEvent.GetClientPings, commandFactory.Create<ClientPingsCommand>());
		networkEvents.SendCommandOf<PackedPlayerState>(NetworkEvents.NetworkEvent.SetClientPing, commandFactory.Create<ClientPingSender>());
		EventDispatcher localEvents = new EventRegistry();
		localEvents.Route<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnPlayerDisconnectedFromServer, commandFactory.Create<PlayerCleanupCommand>());
		this._server = new NetworkServer(localEvents, networkEvents);
		ConnectionStatusServerUnity connectionStatus = NetworkViewHolder.GetInstance().GetOrAddComponent<ConnectionStatusServerUnity>();
		connectionStatus.SetConnections(this.container.Build<IdPool>());
		connectionStatus.SetHandler(this._server);
		this.container.Inject(NetworkViewHolder.GetInstance().GetOrAddComponent<UnityNetworkOperationRouterServer>());
	}

	private void Setup()
	{
		this.AddTickable(this.container.Build<GameStartCountdown>());
		this.AddTickable(this.container.Build<MatchTimer>());
		this.AddTickable(this.container.Build<TeamBaseController>());
		this.AddTickable(this.container.Build<AutoCollectTrigger>());
	}

	public override void OnFrameworkInitialized()
	{
		base.OnFrameworkInitialized();
		(this.container as ContextContainer).NotifyFrameworkInitialized();
		this._server.StartServer(MaxConnections, new ServerConfig().LocalPort, false);
	}

	public override void OnFrameworkDestroyed()
	{
		base.OnFrameworkDestroyed();
		(this.container as ContextContainer).NotifyFrameworkDeinitialized();
		this.container.Build<CommandFactory>().Create<DisconnectAllClientsServerCommand>().Execute();
		this._server.StopServer();
	}

	public void OnMonobehaviourAdded(MonoBehaviour component)
	{
		this.container.Inject<MonoBehaviour>(component);
		if (component is TeamBaseBehaviourServer)
		{
			this.container.Build<TeamBaseController>().RegisterBase(component as TeamBaseBehaviourServer);
		}
	}

	public void OnMonobehaviourRemoved(MonoBehaviour component)
	{
	}
}
