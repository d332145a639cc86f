/*
 * Composition root for a single-player scene. The constructor connects to the player's own room,
 * starts the main-thread dispatcher and the string table, then fills an IoC container with
 * bindings and builds the screens, engines, tickables and components that it hands to the base
 * SystemRoot. Bindings must all exist before anything is built, so SetupContainer runs before
 * Setup. MonoBehaviours and components created later come back through the public On...Added and
 * On...Removed methods, which inject them from this container and register or unregister them with
 * the base. When the framework reports that it is initialized, the container is notified and the
 * initial world connection starts.
 */
using System;
using Framework;
using Framework.ES;
using Framework.Tick;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

/// <summary>
/// The scene binds itself under both context interfaces and passes itself to the
/// MonoBehaviourFactory and GameObjectFactory it creates.
/// </summary>
public sealed class MainLevel : SystemRoot, IEntitySystemContext, IUnityContext, ICompositionRoot
{
	/// <summary>
	/// Kept in a field as well as bound, because Setup, ConnectionErrorHandler and ErrorWindow take
	/// it directly.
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
	/// The UnityTicker becomes the base class's tick source, exposed later as tickEngine and bound
	/// as ITicker. The room connection and the dispatcher come before any binding, and
	/// SetupContainer must come before Setup, because Setup only builds what has been bound.
	/// </summary>
	public MainLevel() : base(new UnityTicker())
	{
		// Any exception is logged and swallowed, and every step after the one that threw is
		// skipped.
		try
		{
			RoomConnectionManager.GetInstance().ConnectToOwnRoom();
			MainThreadCaller.Init();
			StringTableSetup.InitializeStringTable();
			this.SetupContainer();
			this.Setup();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Only registers bindings; apart from the instances passed in explicitly, nothing is built
	/// here. Interface bindings map to a chosen implementation, and AsSingle() with no type
	/// argument binds a concrete class to itself.
	/// </summary>
	private void SetupContainer()
	{
		this.container = new ContextContainer();
		// Anything that asks for either context interface receives this same scene object.
		this.container.Bind<IUnityContext>().AsSingle<MainLevel>(this);
		this.container.Bind<IEntitySystemContext>().AsSingle<MainLevel>(this);
		this.container.Bind<MonoBehaviourFactory>().AsSingle<MonoBehaviourFactory>(new MonoBehaviourFactory(this));
		this._gameObjectFactory = new GameObjectFactory(this);
		this.container.Bind<GameObjectFactory>().AsSingle<GameObjectFactory>(this._gameObjectFactory);
		// The config store of this scene is fixed to single-player mode.
		this.container.Bind<ConfigStore>().AsSingle<ConfigStore>(new ConfigStore(GameMode.Singleplayer));
		this.container.Bind<BackStack>().AsSingle<BackStack>(new BackStack());
		this.container.Bind<IServiceRequestFactory>().AsSingle<RelationRegistry>();
		// tickEngine comes from the base class and is the UnityTicker passed in the constructor.
		this.container.Bind<ITicker>().AsSingle<ITicker>(this.tickEngine);
		this.container.Bind<ICubeCatalog>().AsSingle<CubeCatalog>();
		this.container.Bind<IEditorCubeFactory>().AsSingle<EditorCubeFactory>();
		this.container.Bind<ISimulationCubeFactory>().AsSingle<CubeBuilder>();
		this.container.Bind<CubeRegistry>().AsSingle<DefaultCubeRegistry>();
		this.container.Bind<ChunkStorage>().AsSingle<DefaultChunkStorage>();
		this.container.Bind<CommandFactory>().AsSingle<CommandFactory2>();
		this.container.Bind<ICubeHolder>().AsSingle<CubeSelection>();
		this.container.Bind<ICursorMode>().AsSingle<CursorModeController>();
		this.container.Bind<IWeaponHitState>().AsSingle<WeaponHitState>();
		this.container.Bind<IRaycastState>().AsSingle<WeaponHitState>();
		this.container.Bind<IGarageSlotStore>().AsSingle<CubeCountTracker>();
		this.container.Bind<ICubeDepotData>().AsSingle<CubeDepot>();
		this.container.Bind<Mothership.IWallet>().AsSingle<Wallet>();
		this.container.Bind<ICubeTypeCatalog>().AsSingle<CubeTypeCatalog>();
		this.container.Bind<ICubeCatalog2>().AsSingle<CubeTypeCatalog>();
		this.container.Bind<IUnlockedCubesData>().AsSingle<CubeUnlockService>();
		// The validator depends on the advisement state at the moment of binding: inactive gives
		// MachineValidationOffline, active gives MachineValidationSim. Setup later registers
		// whichever one was bound as a screen.
		if (!AdvisementController.GetPlayerAdvisement().IsActive())
		{
			this.container.Bind<IMachineValidation>().AsSingle<MachineValidationOffline>();
		}
		else
		{
			this.container.Bind<IMachineValidation>().AsSingle<MachineValidationSim>();
		}
		// GameSettings is also bound by its concrete type further down. OnFrameworkInitialized
		// relies on this interface resolving to a GameSettings.
		this.container.Bind<IDispatchWorldSwitching>().AsSingle<GameSettings>();
		this.container.Bind<ListenerBase>().AsSingle<NoOpListener>();
		this.container.Bind<IPlayerLevel>().AsSingle<PlayerLevelModel>();
		this.container.Bind<IPlayerLevelData>().AsSingle<LevelUpDataProvider>();
		this.container.Bind<ITierData>().AsSingle<TierData>();
		this.container.Bind<ITotalRPEarned>().AsSingle<TotalRPEarnedModel>();
		this.container.Bind<IRobotTier>().AsSingle<RobotTierTracker>();
		this.container.Bind<IRobotRanking>().AsSingle<RobotRankings>();
		this.container.Bind<IPlayerLevelAdvancementController>().AsSingle<PlayerLevelProgressController>();
		this.container.Bind<ComponentBase>().AsSingle<PlayerPowerTracker>();
		this.container.Bind<ICpuBonusService>().AsSingle<SyncedUintValue>();
		this.container.Bind<IMachineTeleportAudio>().AsSingle<MachineTeleportAudioFabric>();
		this.container.Bind<IPauseMenuController>().AsSingle<PauseMenuPresenter>();
		this.container.Bind<CubeSaleInventory>().AsSingle();
		this.container.Bind<CategoryHolder>().AsSingle();
		this.container.Bind<CubeTypeCounter>().AsSingle();
		this.container.Bind<WeaponCategoryTracker>().AsSingle();
		this.container.Bind<SaveCoordinator>().AsSingle();
		this.container.Bind<GarageDataStore>().AsSingle();
		this.container.Bind<CubeTypeDatabase>().AsSingle();
		this.container.Bind<AutoRepairModel>().AsSingle();
		this.container.Bind<CubeCatalog>().AsSingle();
		this.container.Bind<ComponentNotifier>().AsSingle();
		this.container.Bind<HintController>().AsSingle();
		this.container.Bind<TutorialService>().AsSingle();
		this.container.Bind<WeaponHitState>().AsSingle();
		this.container.Bind<CubePlacementController>().AsSingle();
		this.container.Bind<CubeMoveController>().AsSingle();
		this.container.Bind<PlayerCube>().AsSingle();
		this.container.Bind<LaunchValidator>().AsSingle();
		this.container.Bind<GridPathfinder>().AsSingle();
		this.container.Bind<DrivingSeatTracker>().AsSingle();
		this.container.Bind<CubeSelectorScreen>().AsSingle();
		this.container.Bind<SelectionNotifier>().AsSingle();
		this.container.Bind<GarageOverlayScreen>().AsSingle();
		// IShopController resolves to GarageOverlayScreen, which is also bound by its concrete
		// type on the line above.
		this.container.Bind<IShopController>().AsSingle<GarageOverlayScreen>();
		this.container.Bind<TechTreeScreen>().AsSingle();
		this.container.Bind<TopBarScreen>().AsSingle();
		this.container.Bind<SettingsScreenComponent>().AsSingle();
		this.container.Bind<CubeInfoScreen>().AsSingle();
		this.container.Bind<ToggleOptions>().AsSingle();
		this.container.Bind<GuiScreenManager>().AsSingle();
		this.container.Bind<AvatarVisibility>().AsSingle();
		this.container.Bind<ApplicationQuitter>().AsSingle();
		this.container.Bind<LevelRewardsScreen>().AsSingle();
		this.container.Bind<LastBattleScoreScreen>().AsSingle();
		this.container.Bind<TechPointsStore>().AsSingle();
		this.container.Bind<ControlsComponent>().AsSingle();
		this.container.Bind<SharedUpdateService>().AsSingle();
		this.container.Bind<GarageUpdateService>().AsSingle();
		this.container.Bind<GarageController>().AsSingle();
		this.container.Bind<GarageScreenComponent>().AsSingle();
		this.container.Bind<MachineCubeSpawner>().AsSingle();
		this.container.Bind<MachineStatsScreen>().AsSingle();
		this.container.Bind<BattleCountdownController>().AsSingle();
		this.container.Bind<GameSettings>().AsSingle();
		this.container.Bind<RoboData>().AsSingle();
		this.container.Bind<ElapsedSecondsTimer>().AsSingle();
		this.container.Bind<SharedUiModel>().AsSingle();
		this.container.Bind<StoreScreen>().AsSingle();
		this.container.Bind<PremiumPresenter>().AsSingle();
		this.container.Bind<RoomSessionController>().AsSingle();
		this.container.Bind<BlurEffectController>().AsSingle();
		this.container.Bind<AutoRepairScreen>().AsSingle();
		this.container.Bind<PracticeModeScreen>().AsSingle();
		this.container.Bind<PlatoonSession>().AsSingle();
		this.container.Bind<ConfirmationPrompt>().AsSingle();
		this.container.Bind<FrameworkStateTracker>().AsSingle();
		this.container.Bind<FriendManager>().AsSingle();
		this.container.Bind<SocialScreen>().AsSingle();
		this.container.Bind<MusicService>().AsSingle();
		this.container.Bind<VolumeSettings>().AsSingle();
		this.container.Bind<AudioSettings>().AsSingle();
		this.container.Bind<SharedSettingsModel>().AsSingle();
		this.container.Bind<GarageResetTrigger>().AsSingle();
		this.container.Bind<SharedHudScreen>().AsSingle();
		// IHUDChatWidget resolves to SharedHudScreen, which is bound concretely on the line above.
		this.container.Bind<IHUDChatWidget>().AsSingle<SharedHudScreen>();
		this.container.Bind<InfoDialogController>().AsSingle();
		this.container.Bind<SocialScreen>().AsSingle();
		this.container.Bind<TechTreeController>().AsSingle();
		this.container.Bind<ActionBroadcaster>().AsSingle();
		this.container.Bind<FirstVictoryBonusPresenter>().AsSingle();
		this.container.Bind<AutoRepairSettings>().AsSingle();
		this.container.Bind<SellRobotController>().AsSingle();
		this.container.Bind<RobotShopScreen>().AsSingle();
		this.container.Bind<RobotShopPresenter>().AsSingle();
		this.container.Bind<FriendsLeaderboardPresenter>().AsSingle();
		this.container.Bind<ArrayDataLoader>().AsSingle();
		this.container.Bind<MachineBuilder>().AsSingle();
		this.container.Bind<CubeGroupTracker>().AsSingle();
		this.container.Bind<DrivingSeatConnectionHandler>().AsSingle();
		this.container.Bind<OrbitCameraController>().AsSingle();
		this.container.Bind<RoomJoiner>().AsSingle();
		this.container.Bind<GameStateService>().AsSingle();
		this.container.Bind<GarageEventHandler>().AsSingle();
		this.container.Bind<AudioStateBridge>().AsSingle();
		this.container.Bind<WrongPlacementTracker>().AsSingle();
		this.container.Bind<FloatEventBus>().AsSingle();
		this.container.Bind<GarageNotifier>().AsSingle();
		this.container.Bind<WeaponsUsedTracker>().AsSingle();
		this.container.Bind<GargeSlotsUsedTracker>().AsSingle();
		this.container.Bind<LoadingIconInitializer>().AsSingle();
		this.container.Bind<MachineUsageTracker>().AsSingle();
		this.container.Bind<StartupDataLoader>().AsSingle();
	}

	/// <summary>
	/// Builds the running objects and hands them to the base as screens, engines, tickables and
	/// components. cursorMode and autoRepairModel are built first, because CharacterInputPlugin and
	/// SeatPromptEngine take them as constructor arguments.
	/// </summary>
	private void Setup()
	{
		ICursorMode cursorMode = this.container.Build<ICursorMode>();
		AutoRepairModel autoRepairModel = this.container.Build<AutoRepairModel>();
		GuiScreenManager guiScreenManager = this.container.Build<GuiScreenManager>();
		// The two interface-typed entries go through "as ScreenBase". If their bound
		// implementation is not a ScreenBase, that array slot holds null.
		guiScreenManager.RegisterScreens(new ScreenBase[]
		{
			this.container.Build<IPauseMenuController>() as ScreenBase,
			this.container.Build<TechTreeScreen>(),
			this.container.Build<CubeSelectorScreen>(),
			this.container.Build<GarageOverlayScreen>(),
			this.container.Build<SettingsScreenComponent>(),
			this.container.Build<ControlsComponent>(),
			this.container.Build<GarageScreenComponent>(),
			this.container.Build<RobotShopScreen>(),
			this.container.Build<BattleCountdownController>(),
			this.container.Build<IMachineValidation>() as ScreenBase,
			this.container.Build<MachineStatsScreen>(),
			this.container.Build<StoreScreen>(),
			this.container.Build<AutoRepairScreen>(),
			this.container.Build<LevelRewardsScreen>(),
			this.container.Build<LastBattleScoreScreen>(),
			this.container.Build<PracticeModeScreen>(),
			this.container.Build<TopBarScreen>(),
			this.container.Build<CubeInfoScreen>(),
			this.container.Build<SharedHudScreen>(),
			this.container.Build<InfoDialogController>(),
			this.container.Build<SocialScreen>()
		});
		// InputEngine receives the plugins in this array order.
		this.AddEngine(new InputEngine(this.container.Build<ToggleOptions>(), new IInputPlugin[]
		{
			new CharacterInputPlugin(cursorMode),
			new MouseInputPlugin(),
			new InputRouter(),
			new EditingInputPlugin(),
			new KeyInputPlugin()
		}));
		this.AddEngine(new SeatPromptEngine(this._gameObjectFactory, autoRepairModel));
		this.AddEngine(new WorldSwitchingEngine(this.container.Build<GameSettings>()));
		// ShortcutInputTicker is created directly and shares the GuiScreenManager that holds the
		// registered screens. The tickables are added in this order.
		this.AddTickable(new ShortcutInputTicker(guiScreenManager));
		this.AddTickable(this.container.Build<HintController>());
		this.AddTickable(this.container.Build<SharedUpdateService>());
		this.AddTickable(this.container.Build<GarageUpdateService>());
		this.AddTickable(this.container.Build<PremiumPresenter>());
		this.AddTickable(this.container.Build<ConfirmationPrompt>());
		this.AddTickable(this.container.Build<MusicService>());
		this.AddTickable(this.container.Build<GameStateService>());
		this.AddTickable(this.container.Build<GarageResetTrigger>());
		// RobosimulationSystem is created by hand rather than bound, and it gets the same screen
		// manager.
		RobosimulationSystem robosimulationSystem = new RobosimulationSystem(guiScreenManager);
		this.AddComponent(this.container.Build<PlayerCube>());
		this.AddComponent(robosimulationSystem);
		// TSCMain is created directly and then injected, so its dependencies are filled from the
		// container without a binding of its own.
		this.AddComponent(this.container.Inject<TSCMain>(new TSCMain()));
		this.SetupMessageSystems();
		// ConnectionErrorHandler and ErrorWindow reuse the scene's object factory and run only
		// after the screens and engines exist.
		ConnectionErrorHandler.Instance().Initialize(this._gameObjectFactory, guiScreenManager);
		ErrorWindow.Init(this._gameObjectFactory);
		this.SetupAnalyticsService();
	}

	/// <summary>
	/// Has no body, so the call at the end of Setup has no effect.
	/// </summary>
	private void SetupAnalyticsService()
	{
	}

	/// <summary>
	/// Builds each type and discards the result. This creates them during construction rather than
	/// on first request, so any work their construction or injection does happens now. Every type
	/// listed is bound in SetupContainer.
	/// </summary>
	private void SetupMessageSystems()
	{
		this.container.Build<WeaponsUsedTracker>();
		this.container.Build<GargeSlotsUsedTracker>();
		this.container.Build<LoadingIconInitializer>();
		this.container.Build<MachineUsageTracker>();
		this.container.Build<FriendsLeaderboardPresenter>();
		this.container.Build<DrivingSeatConnectionHandler>();
		this.container.Build<AudioStateBridge>();
		this.container.Build<GarageNotifier>();
		this.container.Build<StartupDataLoader>();
		this.container.Build<FrameworkStateTracker>();
	}

	/// <summary>
	/// Formats the value as 18 digits with no separators: four for the year, two each for month,
	/// day, 24-hour hour, minute and second, then four fractional-second digits. Strings of this
	/// fixed shape sort in time order.
	/// </summary>
	public string GetTimestamp(DateTime value)
	{
		return value.ToString("yyyyMMddHHmmssffff");
	}

	/// <summary>
	/// Runs once the framework is up. It forces a full GC.Collect, runs the base handler, tells the
	/// container that initialization has finished, and only then starts the initial world
	/// connection. The cast depends on IDispatchWorldSwitching being bound to GameSettings; any
	/// other implementation would leave gameSettings null here.
	/// </summary>
	public override void OnFrameworkInitialized()
	{
		Print.LogWarning("Game Framework Initialized!!!!!!!!!!!!");
		GC.Collect();
		base.OnFrameworkInitialized();
		(this.container as ContextContainer).NotifyFrameworkInitialized();
		GameSettings gameSettings = this.container.Build<IDispatchWorldSwitching>() as GameSettings;
		gameSettings.DelayedConnectToInitialWorld();
	}

	/// <summary>
	/// As on initialization, the base handler runs first and the container is notified after.
	/// </summary>
	public override void OnFrameworkDestroyed()
	{
		base.OnFrameworkDestroyed();
		(this.container as ContextContainer).NotifyFrameworkDeinitialized();
	}

	/// <summary>
	/// Injects first, so the MonoBehaviour's dependencies are set before it is registered. Only
	/// IComponent implementers are added to the base; others are just injected.
	/// </summary>
	public void OnMonobehaviourAdded(MonoBehaviour component)
	{
		this.container.Inject<MonoBehaviour>(component);
		if (component is IComponent)
		{
			this.AddComponent(component as IComponent);
		}
	}

	/// <summary>
	/// Only IComponent implementers are removed; nothing undoes the injection.
	/// </summary>
	public void OnMonobehaviourRemoved(MonoBehaviour component)
	{
		if (component is IComponent)
		{
			this.RemoveComponent(component as IComponent);
		}
	}

	/// <summary>
	/// Unlike the MonoBehaviour path, every component passed here is both injected and added.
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
}
