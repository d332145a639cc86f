/*
 * Composition root for a play session. The constructor fills an IoC container, builds the screens,
 * engines, tickables and components for the base SystemRoot, and creates further objects for their
 * side effects. GameSettings.NetworkPlayableWorldLoaded() splits these bindings and builds into an
 * online set and an offline set. Every one of those checks has to agree, because Setup,
 * SetupPlayerSim and StartSession build types that are bound only in the matching branch. When the
 * framework reports that it is initialized, error handling is wired and online HUD prefabs are
 * built, and MachineFactory's readiness then triggers the session bootstrapper.
 */
using System;
using Framework;
using Framework.ES;
using Framework.Tick;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

public sealed class MainSimulation : SystemRoot, IEntitySystemContext, IUnityContext, ICompositionRoot
{
	/// <summary>
	/// Kept in a field because OnFrameworkInitialized and SetupOnlineRecipes use it directly.
	/// </summary>
	private GameObjectFactory _gameObjectFactory;

	private IContainer _container;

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

	/// <summary>
	/// There is no try/catch here, so a failing step throws out of the constructor. Both binding
	/// methods register everything before Setup and SetupPlayerSim build from the container.
	/// </summary>
	public MainSimulation() : base(new UnityTicker())
	{
		StringTableSetup.InitializeStringTable();
		MainThreadCaller.Init();
		this.SetupContainer();
		this.SetupNetworkBindings();
		this.Setup();
		this.SetupPlayerSim();
	}

	private void SetupContainer()
	{
		this.container = new ContextContainer();
		this.container.Bind<IUnityContext>().AsSingle<MainSimulation>(this);
		this.container.Bind<IEntitySystemContext>().AsSingle<MainSimulation>(this);
		this.container.Bind<MonoBehaviourFactory>().AsSingle<MonoBehaviourFactory>(new MonoBehaviourFactory(this));
		this._gameObjectFactory = new GameObjectFactory(this);
		this.container.Bind<GameObjectFactory>().AsSingle<GameObjectFactory>(this._gameObjectFactory);
		// The service request factory depends on the mode: RelationRegistry when a network
		// playable world is loaded, ServiceRelations otherwise.
		if (GameSettings.NetworkPlayableWorldLoaded())
		{
			this.container.Bind<IServiceRequestFactory>().AsSingle<RelationRegistry>();
		}
		else
		{
			this.container.Bind<IServiceRequestFactory>().AsSingle<ServiceRelations>();
		}
		this.container.Bind<ITicker>().AsSingle<ITicker>(this.tickEngine);
		this.container.Bind<ICubeCatalog>().AsSingle<CubeCatalog>();
		this.container.Bind<ChunkStorage>().AsSingle<DefaultChunkStorage>();
		this.container.Bind<ISimulationCubeFactory>().AsSingle<CubeBuilder>();
		this.container.Bind<ICursorMode>().AsSingle<CursorModeController>();
		this.container.Bind<CommandFactory>().AsSingle<CommandFactory2>();
		this.container.Bind<IDispatchWorldSwitching>().AsSingle<GameSettings>();
		this.container.Bind<IPlayerLevel>().AsSingle<PlayerLevelModel>();
		this.container.Bind<IPlayerLevelData>().AsSingle<LevelUpDataProvider>();
		this.container.Bind<IRobotRanking>().AsSingle<RobotRankings>();
		this.container.Bind<IRobotTier>().AsSingle<RobotTierTracker>();
		this.container.Bind<ITierData>().AsSingle<TierData>();
		this.container.Bind<ITeleportCooldownController>().AsSingle<TeleportCooldownController>();
		// Uses the same Fabric teleport audio implementation as MainLevel. ListenerBase resolves
		// to PauseCommand in this context.
		this.container.Bind<IMachineTeleportAudio>().AsSingle<MachineTeleportAudioFabric>();
		this.container.Bind<ListenerBase>().AsSingle<PauseCommand>();
		this.container.Bind<ITotalRPEarned>().AsSingle<TotalRPEarnedModel>();
		this.container.Bind<IPlayerLevelAdvancementController>().AsSingle<PlayerLevelProgressController>();
		this.container.Bind<ComponentNotifier>().AsSingle();
		this.container.Bind<CubeCatalog>().AsSingle();
		this.container.Bind<HintController>().AsSingle();
		this.container.Bind<CubeBoundsCalculator>().AsSingle();
		this.container.Bind<CubeSpawner>().AsSingle();
		this.container.Bind<ChunkDestructionController>().AsSingle();
		this.container.Bind<CubeDamageSelector>().AsSingle();
		this.container.Bind<MachineEventDispatcher>().AsSingle();
		this.container.Bind<ConnectivityService>().AsSingle();
		this.container.Bind<MachineCubeSpawner>().AsSingle();
		this.container.Bind<AIMindManager>().AsSingle();
		this.container.Bind<BatchedCubeUploader>().AsSingle();
		this.container.Bind<RoomReportingController>().AsSingle();
		this.container.Bind<BattleUpdateService>().AsSingle();
		this.container.Bind<PremiumPresenter>().AsSingle();
		this.container.Bind<InputIdleTracker>().AsSingle();
		this.container.Bind<VehicleSpawner>().AsSingle();
		this.container.Bind<GameSettings>().AsSingle();
		this.container.Bind<ToggleOptions>().AsSingle();
		this.container.Bind<GuiScreenManager>().AsSingle();
		this.container.Bind<WeaponTracker>().AsSingle();
		this.container.Bind<ScopeController>().AsSingle();
		this.container.Bind<AudioEventQueue>().AsSingle();
		this.container.Bind<ApplicationQuitter>().AsSingle();
		this.container.Bind<WorldSwitchHandler>().AsSingle();
		this.container.Bind<CaptureAudioHandler>().AsSingle();
		this.container.Bind<BoardRewardRelay>().AsSingle();
		this.container.Bind<ServerEventRelay>().AsSingle();
		this.container.Bind<SharedUpdateService>().AsSingle();
		this.container.Bind<SettingsSubmitter>().AsSingle();
		this.container.Bind<CubeTypeDatabase>().AsSingle();
		this.container.Bind<GameObjectPool>().AsSingle();
		this.container.Bind<VisibleOnScreenManager>().AsSingle();
		this.container.Bind<BlurEffectController>().AsSingle();
		this.container.Bind<VolumeSettings>().AsSingle();
		this.container.Bind<AudioSettings>().AsSingle();
		this.container.Bind<ISpawnLocator>().AsSingle<SpawnLocator>();
		this.container.Bind<SharedSettingsModel>().AsSingle();
		this.container.Bind<EventBroadcaster>().AsSingle();
		this.container.Bind<MinimapController>().AsSingle();
		this.container.Bind<RadarEventBus>().AsSingle();
		this.container.Bind<RailGunAudio>().AsSingle();
		this.container.Bind<SimulationUpdateService>().AsSingle();
		this.container.Bind<PlayerInventory>().AsSingle();
		this.container.Bind<IActionDispatcher>().AsSingle<ActionDispatcher>();
		this.container.Bind<BattleStateModel>().AsSingle();
		this.container.Bind<RadarJammerTracker>().AsSingle();
		this.container.Bind<RadarReceiverRegistry>().AsSingle();
		this.container.Bind<HealthStateModel>().AsSingle();
		this.container.Bind<RetryScheduler>().AsSingle();
		this.container.Bind<DamageStateModel>().AsSingle();
		this.container.Bind<AerofoilBalancer>().AsSingle();
		this.container.Bind<MachineFactory>().AsSingle();
		this.container.Bind<MachineDamageVisualizer>().AsSingle();
		this.container.Bind<HarChargeController>().AsSingle();
		this.container.Bind<MachineLightController>().AsSingle();
		this.container.Bind<ShieldChargeRegistry>().AsSingle();
		this.container.Bind<FloatEventBus>().AsSingle();
		this.container.Bind<EnemySpotter>().AsSingle();
		this.container.Bind<MachineStateModel>().AsSingle();
		this.container.Bind<RequestDispatcher>().AsSingle();
		// Online-only bindings. The config store is fixed to multiplayer mode, and
		// SharedHudScreen, BackStack and SharedUiModel exist only here. Setup therefore builds
		// SharedHudScreen only when this same check is true.
		if (GameSettings.NetworkPlayableWorldLoaded())
		{
			this.container.Bind<RadarDetectionController>().AsSingle();
			this.container.Bind<DamagedCubesTracker>().AsSingle();
			this.container.Bind<CubeUsageReporter>().AsSingle();
			this.container.Bind<BattleStatsReporter>().AsSingle();
			this.container.Bind<LabelUpdaterBase>().AsSingle<BattleLabelUpdater>();
			this.container.Bind<KeyedEventHub>().AsSingle();
			this.container.Bind<WeaponFeedbackController>().AsSingle();
			this.container.Bind<BattleTimerTicker>().AsSingle();
			// IMachineStore resolves to BattleTimerTicker, which is also bound by its concrete
			// type on the line above.
			this.container.Bind<IMachineStore>().AsSingle<BattleTimerTicker>();
			this.container.Bind<IPauseMenuController>().AsSingle<PauseMenuControllerOnline>();
			this.container.Bind<ConfigStore>().AsSingle<ConfigStore>(new ConfigStore(GameMode.Multiplayer));
			this.container.Bind<SharedHudScreen>().AsSingle();
			this.container.Bind<IHUDChatWidget>().AsSingle<SharedHudScreen>();
			this.container.Bind<BackStack>().AsSingle<BackStack>(new BackStack());
			this.container.Bind<SharedUiModel>().AsSingle();
		}
		else
		{
			// The offline branch binds the offline pause menu and LabelTextUpdater, plus
			// LevelCompletedListener, which SetupPlayerSim builds only offline.
			this.container.Bind<IPauseMenuController>().AsSingle<PauseMenuControllerOffline>();
			this.container.Bind<LabelUpdaterBase>().AsSingle<LabelTextUpdater>();
			this.container.Bind<LevelCompletedListener>().AsSingle();
		}
	}

	/// <summary>
	/// Binds the types shared by both modes first, then picks the event dispatcher and the server
	/// time source by mode. BattleSessionController and LobbyPlayerListPresenter are bound only
	/// online.
	/// </summary>
	private void SetupNetworkBindings()
	{
		this.container.Bind<SpawnPointRegistry>().AsSingle();
		this.container.Bind<ChunkRepository>().AsSingle();
		this.container.Bind<SessionMachines>().AsSingle();
		this.container.Bind<SnapshotReceiver>().AsSingle();
		this.container.Bind<MachineInputBinder>().AsSingle();
		this.container.Bind<INetworkCubeFactory>().AsSingle<NetworkCubeFactory>();
		this.container.Bind<AimTelemetry>().AsSingle();
		this.container.Bind<MachineLookup>().AsSingle();
		this.container.Bind<TimerPresenter>().AsSingle();
		this.container.Bind<LobbyCountdown>().AsSingle();
		this.container.Bind<TeamStatsPresenter>().AsSingle();
		this.container.Bind<IdPool>().AsSingle();
		this.container.Bind<OperationRouter>().AsSingle();
		// The check is negated here, so the first branch is the offline one, with
		// NetworkEventBroker and LocalServerTimeClient.
		if (!GameSettings.NetworkPlayableWorldLoaded())
		{
			this.container.Bind<EventDispatcher2>().AsSingle<NetworkEventBroker>();
			this.container.Bind<IServerTimeClient>().AsSingle<LocalServerTimeClient>();
		}
		else
		{
			this.container.Bind<EventDispatcher2>().AsSingle<OnlineEventDispatcher>();
			this.container.Bind<IServerTimeClient>().AsSingle<ServerTimeClock>();
			this.container.Bind<BattleSessionController>().AsSingle();
			this.container.Bind<LobbyPlayerListPresenter>().AsSingle();
		}
	}

	/// <summary>
	/// Builds the session's running objects and hands them to the base. Offline, only the pause
	/// menu is registered as a screen; online, the shared HUD is registered too, and its binding
	/// exists only online.
	/// </summary>
	private void Setup()
	{
		ICursorMode cursorMode = this.container.Build<ICursorMode>();
		GuiScreenManager guiScreenManager = this.container.Build<GuiScreenManager>();
		if (!GameSettings.NetworkPlayableWorldLoaded())
		{
			guiScreenManager.RegisterScreens(new ScreenBase[]
			{
				this.container.Build<IPauseMenuController>() as ScreenBase
			});
		}
		else
		{
			guiScreenManager.RegisterScreens(new ScreenBase[]
			{
				this.container.Build<IPauseMenuController>() as ScreenBase,
				this.container.Build<SharedHudScreen>()
			});
		}
		// The plugin order differs from MainLevel: InputRouter comes before MouseInputPlugin, and
		// there is no KeyInputPlugin.
		this.AddEngine(new InputEngine(this.container.Build<ToggleOptions>(), new IInputPlugin[]
		{
			new CharacterInputPlugin(cursorMode),
			new InputRouter(),
			new MouseInputPlugin(),
			new EditingInputPlugin()
		}));
		// WorldSwitchingEngine receives the IDispatchWorldSwitching binding, which resolves to
		// GameSettings.
		this.AddEngine(new WorldSwitchingEngine(this.container.Build<IDispatchWorldSwitching>()));
		this.AddTickable(new PauseInputTicker(this.container.Build<GuiScreenManager>()));
		this.AddTickable(this.container.Build<HintController>());
		this.AddTickable(this.container.Build<SharedUpdateService>());
		this.AddTickable(this.container.Build<BatchedCubeUploader>());
		this.AddTickable(this.container.Build<BattleUpdateService>());
		this.AddTickable(this.container.Build<PremiumPresenter>());
		this.AddTickable(this.container.Build<SimulationUpdateService>());
		this.AddTickable(this.container.Build<PlayerInventory>());
		this.AddTickable(this.container.Build<AerofoilBalancer>());
		this.AddTickable(this.container.Build<HarChargeController>());
		this.AddTickable(this.container.Build<MachineLightController>());
		// EnemySpotter is registered as both a tickable and a component, so the base receives the
		// same instance in two roles.
		EnemySpotter enemySpotter = this.container.Build<EnemySpotter>();
		this.AddTickable(enemySpotter);
		this.AddComponent(enemySpotter);
		// These depend on online-only bindings. LobbyCountdown is bound in both modes but is
		// ticked only online.
		if (GameSettings.NetworkPlayableWorldLoaded())
		{
			this.AddTickable(this.container.Build<CubeUsageReporter>());
			this.AddTickable(this.container.Build<DamagedCubesTracker>());
			this.AddTickable(this.container.Build<BattleTimerTicker>());
			this.AddTickable(this.container.Build<LobbyCountdown>());
			// CharacterInputSender and ConfigLoader are created directly and then injected, so
			// they need no binding.
			this.AddComponent(this.container.Inject<CharacterInputSender>(new CharacterInputSender()));
			this.AddComponent(this.container.Inject<ConfigLoader>(new ConfigLoader()));
		}
		this.AddComponent(this.container.Build<InputIdleTracker>());
		this.AddComponent(this.container.Build<ScopeController>());
		// TeleportInputComponent is assembled by hand from the command factory, the cursor mode
		// built at the top, and the teleport cooldown controller.
		this.AddComponent(new TeleportInputComponent(this.container.Build<CommandFactory>(), cursorMode, this.container.Build<ITeleportCooldownController>()));
	}

	/// <summary>
	/// Builds these objects only for their side effects. The mode split matches the bindings:
	/// BattleStatsReporter and WeaponFeedbackController come from the online branch of
	/// SetupContainer, BattleSessionController from the online branch of SetupNetworkBindings, and
	/// LevelCompletedListener is bound only offline.
	/// </summary>
	private void SetupPlayerSim()
	{
		this.container.Build<WorldSwitchHandler>();
		this.container.Build<CaptureAudioHandler>();
		this.container.Build<RetryScheduler>();
		this.container.Build<IPlayerLevelAdvancementController>();
		this.container.Build<MachineDamageVisualizer>();
		this.container.Build<ShieldChargeRegistry>();
		if (GameSettings.NetworkPlayableWorldLoaded())
		{
			this.container.Build<BattleStatsReporter>();
			this.container.Build<WeaponFeedbackController>();
			this.container.Build<BattleSessionController>();
		}
		else
		{
			this.container.Build<LevelCompletedListener>();
		}
	}

	/// <summary>
	/// Both branches build the same MachineFactory; only the callback passed to OnReady differs.
	/// The session bootstrapper is started from that readiness callback rather than called here.
	/// </summary>
	private void StartSession()
	{
		if (!GameSettings.NetworkPlayableWorldLoaded())
		{
			MachineFactory machineFactory = this.container.Build<MachineFactory>();
			machineFactory.OnReady(new Action(this.StartOfflineSession));
		}
		else
		{
			MachineFactory machineFactory = this.container.Build<MachineFactory>();
			machineFactory.OnReady(new Action(this.StartOnlineSession));
		}
	}

	/// <summary>
	/// Order after the framework starts: the base handler, then the container notification, then
	/// error handling tied to the container's screen manager, then online HUD prefabs, and finally
	/// the session request. Unlike MainLevel, error handling is set up here rather than in the
	/// constructor.
	/// </summary>
	public override void OnFrameworkInitialized()
	{
		GC.Collect();
		base.OnFrameworkInitialized();
		(this.container as ContextContainer).NotifyFrameworkInitialized();
		ConnectionErrorHandler.Instance().Initialize(this._gameObjectFactory, this.container.Build<GuiScreenManager>());
		ErrorWindow.Init(this._gameObjectFactory);
		if (GameSettings.NetworkPlayableWorldLoaded())
		{
			this.SetupOnlineRecipes();
		}
		this.StartSession();
		// The cursor is released and then locked, so it ends up locked after the session has been
		// requested.
		Screen.lockCursor = false;
		Screen.lockCursor = true;
	}

	/// <summary>
	/// As on initialization, the base handler runs before the container is notified.
	/// </summary>
	public override void OnFrameworkDestroyed()
	{
		base.OnFrameworkDestroyed();
		(this.container as ContextContainer).NotifyFrameworkDeinitialized();
	}

	/// <summary>
	/// Injects before registering, so an IComponent has its dependencies when it is added to the
	/// base.
	/// </summary>
	public void OnMonobehaviourAdded(MonoBehaviour component)
	{
		this.container.Inject<MonoBehaviour>(component);
		if (component is IComponent)
		{
			this.AddComponent(component as IComponent);
		}
	}

	public void OnMonobehaviourRemoved(MonoBehaviour component)
	{
		if (component is IComponent)
		{
			this.RemoveComponent(component as IComponent);
		}
	}

	/// <summary>
	/// Every component passed here is both injected and added.
	/// </summary>
	public void OnComponentAdded(IComponent component)
	{
		this.container.Inject<IComponent>(component);
		this.AddComponent(component);
	}

	public void OnComponentRemoved(IComponent component)
	{
		this.RemoveComponent(component);
	}

	/// <summary>
	/// Called only in online mode. Builds the team base HUD and chat HUD prefabs through the
	/// scene's object factory.
	/// </summary>
	private void SetupOnlineRecipes()
	{
		this._gameObjectFactory.Build(Prefabs.Teams.TeamBaseHud);
		this._gameObjectFactory.Build(Prefabs.Teams.ChatHUD);
	}

	/// <summary>
	/// Offline path: creates a NetworkBootstrapper over the whole container and starts it.
	/// </summary>
	private void StartOfflineSession()
	{
		new NetworkBootstrapper(this.container).Start();
	}

	/// <summary>
	/// Online path: the bootstrapper gets the container and a new MonoBehaviourFactory for this
	/// scene, separate from the one registered in SetupContainer.
	/// </summary>
	private void StartOnlineSession()
	{
		new OnlineSessionBootstrapper(this.container, new MonoBehaviourFactory(this)).Start();
	}
}
