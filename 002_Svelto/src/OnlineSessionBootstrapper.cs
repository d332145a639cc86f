/*
 * Starts an online battle session, as NetworkBootstrapper does offline: the player's spawn is
 * built when the game server puts the player in the room, at the spawn point the server answers
 * (OperationRouter2 asks it through the operation client component), and told to the server
 * (RegisterMachineCommand), which its state then reaches (PlayerNetViewSetup gives the state
 * sender, DataSenderClientUnity, its view and tells the server its id); the robots already there
 * are spawned (CreatePayloadCommand) and so are those of players who join later
 * (RegisterNewMachineCommand), the other players' controls, movement (NetworkMachineSyncUnityClient)
 * and pings reach their robots, a player who leaves is taken out (RemoveCubeCommand), shots
 * from the server are applied and their misses shown (ShotEffectsCommand), the time to the
 * match's start runs the lobby countdown and the match's time the battle timer (the first one
 * ends the countdown), a won match shows the victory, the server's word that the player threatens
 * a base turns the defend-the-base count on or off, the team bases' capture states and completed
 * sections reach the base HUD and alarms, as do a capture's start, stop and reset and its final
 * section (TeamBaseEventCommand: capture start to the hub's pause handlers, stop to stop, reset to
 * ready, the final section to start), an enemy a team mate spotted reaches the spotter
 * (RemoteEnemySpottedCommand), a connection to the server closed or lost shows the disconnection
 * dialog; and Start connects through Unity networking to the battle server
 * that the battle room's start named (RoomSessionController keeps its address and port in
 * MachineCatalog.DefaultName and DefaultIndex, as the connection logs print them).
 */
using Svelto.Context;
using Svelto.IoC;

internal sealed class OnlineSessionBootstrapper : INetworkInitialisation
{
    private IContainer container;
    private INetworkConnectionClient connectionClient;

    public OnlineSessionBootstrapper(IContainer iocContainer, MonoBehaviourFactory factory)
    {
        container = iocContainer;
        container.Bind<IMessageSender>().AsSingle<OperationRouter2>();
        EventDispatcher localEventDispatcher = new EventRegistry();
        CommandFactory commandFactory = container.Build<CommandFactory>();
        EventDispatcher2 dispatcher = container.Build<EventDispatcher2>();
        dispatcher.HandleOf<SingleByteMessage>(NetworkEvents.NetworkEvent.OnConnectedToRoom, commandFactory.CreateWithArgs<ConstructEntityCommand>(localEventDispatcher));
        DataSenderClientUnity dataSender = container.Inject(new UnityEngine.GameObject("DataSenderClientUnity").AddComponent<DataSenderClientUnity>());
        dispatcher.Handle(NetworkEvents.NetworkEvent.OnConnectedToRoom, commandFactory.CreateWithArgs<PlayerNetViewSetup>(dataSender));
        dispatcher.HandleOf<WeaponData>(NetworkEvents.NetworkEvent.FireWeapon, commandFactory.Create<WeaponFireCommand2>());
        dispatcher.HandleOf<ShotSnapshot>(NetworkEvents.NetworkEvent.FireMiss, commandFactory.Create<ShotEffectsCommand>());
        dispatcher.HandleOf<CubeStateData>(NetworkEvents.NetworkEvent.RailGunState, commandFactory.Create<SpawnCommand>());
        dispatcher.HandleOf<BasePositionPacket>(NetworkEvents.NetworkEvent.FireWeaponEffect, commandFactory.Create<WeaponFireCommand>());
        dispatcher.HandleOf<ExistingMachineInfo>(NetworkEvents.NetworkEvent.RegisterExistingMachine, commandFactory.Create<CreatePayloadCommand>());
        dispatcher.HandleOf<PlayerSnapshot>(NetworkEvents.NetworkEvent.RegisterNewMachine, commandFactory.Create<RegisterNewMachineCommand>());
        dispatcher.HandleOf<OrientationStore>(NetworkEvents.NetworkEvent.OnServerReceivedInputChange, commandFactory.Create<JobCommand>());
        dispatcher.HandleOf<IntPayload>(NetworkEvents.NetworkEvent.ClientUnregistered, commandFactory.Create<RemoveCubeCommand>());
        dispatcher.HandleOf<PackedPlayerState>(NetworkEvents.NetworkEvent.GetClientPings, commandFactory.Create<SetClientPingCommand>());
        dispatcher.HandleOf<PackedPlayerState>(NetworkEvents.NetworkEvent.SetClientPing, commandFactory.Create<MachinePingUpdater>());
        dispatcher.HandleOf<FloatPayload>(NetworkEvents.NetworkEvent.TimeToGameStart, commandFactory.Create<MachineStateCommand>());
        dispatcher.HandleOf<FloatPayload>(NetworkEvents.NetworkEvent.CurrentGameTime, commandFactory.Create<SaveMachineCommand>());
        dispatcher.Handle(NetworkEvents.NetworkEvent.GameWon, commandFactory.Create<VictoryScreenCommand>());
        dispatcher.HandleOf<BoolMessage>(NetworkEvents.NetworkEvent.PlayerThreateningBase, commandFactory.Create<BaseThreatCommand>());
        dispatcher.HandleOf<ItemData>(NetworkEvents.NetworkEvent.TeamBaseState, commandFactory.Create<SendPayloadCommand>());
        dispatcher.HandleOf<ItemData>(NetworkEvents.NetworkEvent.TeamBaseSectionComplete, commandFactory.Create<CubeCommand>());
        dispatcher.HandleOf<ItemData>(NetworkEvents.NetworkEvent.TeamBaseInitialise, commandFactory.Create<RepeatCommand>());
        KeyedEventHub teamBases = container.Build<KeyedEventHub>();
        dispatcher.HandleOf<ItemData>(NetworkEvents.NetworkEvent.TeamBaseCaptureStart, commandFactory.CreateWithArgs<TeamBaseEventCommand>(new System.Action<int>(teamBases.InvokePause)));
        dispatcher.HandleOf<ItemData>(NetworkEvents.NetworkEvent.TeamBaseCaptureStop, commandFactory.CreateWithArgs<TeamBaseEventCommand>(new System.Action<int>(teamBases.InvokeStop)));
        dispatcher.HandleOf<ItemData>(NetworkEvents.NetworkEvent.TeamBaseCaptureReset, commandFactory.CreateWithArgs<TeamBaseEventCommand>(new System.Action<int>(teamBases.InvokeReady)));
        dispatcher.HandleOf<ItemData>(NetworkEvents.NetworkEvent.TeamBaseFinalSectionComplete, commandFactory.CreateWithArgs<TeamBaseEventCommand>(new System.Action<int>(teamBases.InvokeStart)));
        dispatcher.HandleOf<SingleByteMessage>(NetworkEvents.NetworkEvent.RemoteEnemySpotted, commandFactory.Create<RemoteEnemySpottedCommand>());
        localEventDispatcher.Route<NetworkEvents.NetworkLocalEvent>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, commandFactory.Create<RegisterMachineCommand>());
        localEventDispatcher.Route<NetworkEvents.NetworkLocalEvent>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, commandFactory.Create<WeaponSpawnCommand2>());
        container.Inject(NetworkViewHolder.GetInstance().GetOrAddComponent<UnityNetworkOperationRouterClient>());
        container.Inject(NetworkViewHolder.GetInstance().GetOrAddComponent<NetworkMachineSyncUnityClient>());
        DisconnectionDialoguePresenter disconnectionDialogue = commandFactory.CreateWithArgs<DisconnectionDialoguePresenter>(container.Build<GameObjectFactory>());
        localEventDispatcher.Route<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnDisconnectedFromServer, disconnectionDialogue);
        localEventDispatcher.Route<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnConnectionLost, disconnectionDialogue);
        NetworkViewHolder.GetInstance().GetOrAddComponent<ConnectionStatusClientUnity>().SetHandler(new ConnectionStatusHandler(localEventDispatcher));
        connectionClient = new UnityNetworkConnection(localEventDispatcher);
    }

    public void Start()
    {
        connectionClient.Connect(MachineCatalog.DefaultName, MachineCatalog.DefaultIndex);
    }
}
