/*
 * Starts an online battle session, as NetworkBootstrapper does offline: the player's spawn is
 * built when the game server puts the player in the room, the robots already there are spawned
 * (CreatePayloadCommand) and so are those of players who join later (RegisterNewMachineCommand),
 * the other players' controls, movement (NetworkMachineSyncUnityClient) and pings reach their
 * robots, a player who leaves is taken out (RemoveCubeCommand), shots
 * from the server are applied, the time to the match's start runs the lobby countdown and the
 * match's time the battle timer (the first one ends the countdown), a won match shows the
 * victory, the server's word that the player threatens a base turns the defend-the-base count on
 * or off, the team bases' capture states and completed sections reach the base HUD and alarms,
 * a connection to the server closed or lost shows the disconnection dialog; and Start connects
 * through Unity networking. No server address is held anywhere, so it
 * connects as the offline start does.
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
        EventDispatcher localEventDispatcher = new EventRegistry();
        CommandFactory commandFactory = container.Build<CommandFactory>();
        EventDispatcher2 dispatcher = container.Build<EventDispatcher2>();
        dispatcher.HandleOf<SingleByteMessage>(NetworkEvents.NetworkEvent.OnConnectedToRoom, commandFactory.CreateWithArgs<ConstructEntityCommand>(localEventDispatcher));
        dispatcher.HandleOf<WeaponData>(NetworkEvents.NetworkEvent.FireWeapon, commandFactory.Create<WeaponFireCommand2>());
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
        localEventDispatcher.Route<NetworkEvents.NetworkLocalEvent>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, commandFactory.Create<WeaponSpawnCommand2>());
        container.Inject(NetworkViewHolder.GetInstance().GetOrAddComponent<NetworkMachineSyncUnityClient>());
        DisconnectionDialoguePresenter disconnectionDialogue = commandFactory.CreateWithArgs<DisconnectionDialoguePresenter>(container.Build<GameObjectFactory>());
        localEventDispatcher.Route<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnDisconnectedFromServer, disconnectionDialogue);
        localEventDispatcher.Route<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnConnectionLost, disconnectionDialogue);
        NetworkViewHolder.GetInstance().GetOrAddComponent<ConnectionStatusClientUnity>().SetHandler(new ConnectionStatusHandler(localEventDispatcher));
        connectionClient = new UnityNetworkConnection(localEventDispatcher);
    }

    public void Start()
    {
        connectionClient.Connect(string.Empty, 0);
    }
}
