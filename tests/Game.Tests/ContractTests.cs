/*
 * The shared contracts most jobs pass through: commands built by the factory, the screen manager,
 * network events offline and online, and Player.IO service requests with their answers.
 */
using System.Collections.Generic;
using System.IO;
using NetworkEvents;
using PlayerIOClient;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ContractTests
{
    // Keeps what a network event hands to the command registered for it.
    sealed class PayloadProbe : CommandBase
    {
        public object payload;
        public int executed;

        public ICommand Chain<T>(T value)
        {
            payload = value;
            return this;
        }

        public void Execute()
        {
            executed++;
        }
    }

    static ContextContainer OfflineBattle(out NetworkEventDispatcher2 server, out NetworkEventBroker client)
    {
        ContextContainer container = new ContextContainer();
        server = new NetworkEventDispatcher2();
        client = new NetworkEventBroker { EventDispatcher = server };
        container.Bind<CommandFactory>().AsSingle<CommandFactory2>();
        container.Bind<NetworkEventDispatcher>().AsSingle(server);
        container.Bind<EventDispatcher2>().AsSingle(client);
        return container;
    }

    [Fact]
    public void CommandFromTheFactoryIsInjectedAndChainedBeforeExecute()
    {
        Engine.Reset();
        NetworkEventDispatcher2 server;
        NetworkEventBroker client;
        CommandFactory factory = OfflineBattle(out server, out client).Build<CommandFactory>();
        PayloadProbe probe = new PayloadProbe();
        client.HandleOf<FloatPayload>(NetworkEvent.CurrentGameTime, probe);

        GameTimeCommand command = factory.Create<GameTimeCommand>();
        command.Chain(42.5f).Execute();

        // Its injected NetworkEventSender sent the chained time to the clients.
        Assert.Equal(1, probe.executed);
        Assert.Equal(42.5f, ((FloatPayload)probe.payload).Value);
    }

    [Fact]
    public void OfflineNetworkEventReachesTheCommandsRegisteredForItWithItsPayload()
    {
        Engine.Reset();
        NetworkEventDispatcher2 server;
        NetworkEventBroker client;
        CommandFactory factory = OfflineBattle(out server, out client).Build<CommandFactory>();
        // The server relays a client's ping to every client, as ClientPingSender does.
        server.SendCommandOf<PackedPlayerState>(NetworkEvent.SetClientPing, factory.Create<ClientPingSender>());
        PayloadProbe probe = new PayloadProbe();
        client.HandleOf<PackedPlayerState>(NetworkEvent.SetClientPing, probe);

        factory.Create<SetClientPingCommand>().Chain(new PackedPlayerState(0.25f, 3)).Execute();

        PackedPlayerState received = (PackedPlayerState)probe.payload;
        Assert.Equal(1, probe.executed);
        Assert.Equal(0.25f, received.Amount);
        Assert.Equal(3, received.Level);
    }

    [Fact]
    public void OnlineNetworkEventTravelsAsAnRpcToThePeersCommands()
    {
        Engine.Reset();
        OnlineEventDispatcher client = new OnlineEventDispatcher();
        OnlineEventDispatcher server = new OnlineEventDispatcher();
        PayloadProbe probe = new PayloadProbe();
        server.HandleOf<PackedPlayerState>(NetworkEvent.SetClientPing, probe);
        SetClientPingCommand command = new SetClientPingCommand { eventDispatcher = client };
        PackedPlayerState sent = new PackedPlayerState(0.5f, 7);

        command.Chain(sent).Execute();
        Assert.Equal(0, probe.executed);
        Engine.RunFrame();

        // Rebuilt at the peer from the bytes the RPC carried.
        PackedPlayerState received = (PackedPlayerState)probe.payload;
        Assert.Equal(1, probe.executed);
        Assert.NotSame(sent, received);
        Assert.Equal(0.5f, received.Amount);
        Assert.Equal(7, received.Level);
    }

    [Fact]
    public void ScreenManagerOpensARegisteredScreenAndRefusesAnUnregisteredOne()
    {
        Engine.Reset();
        ContextContainer container = new ContextContainer();
        container.Bind<ICursorMode>().AsSingle<CursorModeController>();
        container.Bind<BlurEffectController>().AsSingle();
        container.Bind<TopBarScreen>().AsSingle();
        container.Bind<GuiScreenManager>().AsSingle();
        GuiScreenManager screens = container.Build<GuiScreenManager>();
        TopBarScreen topBar = container.Build<TopBarScreen>();
        topBar.TopBarWidget = new GameObject("TopBar").AddComponent<TopBar>();
        SettingsScreenComponent settings = new SettingsScreenComponent();
        settings.Screen = new GameObject("Settings").AddComponent<SettingsScreen>();
        settings.Screen.Hide();
        screens.RegisterScreens(new ScreenBase[] { settings, topBar });
        int opened = 0;
        screens.AddMenuClosedListener(() => opened++);

        screens.RequestScreen(GuiScreens.SettingsScreen, GuiInputType.Show);

        Assert.Equal(GuiScreens.SettingsScreen, screens.GetOpenScreen());
        Assert.Equal(1, opened);
        Assert.Equal(ShortCutMode.OnlyEsc, screens.GetShortCutMode());
        Assert.Equal(Mode.Free, container.Build<ICursorMode>().currentMode);
        // No screen is registered for the tech tree: the manager's lookup throws.
        Assert.Throws<KeyNotFoundException>(() => screens.RequestScreen(GuiScreens.TechTree, GuiInputType.Toggle));
    }

    static string RoomFile(string json)
    {
        string path = Path.Combine(Path.GetTempPath(), "contract-room-" + System.Guid.NewGuid() + ".json");
        File.WriteAllText(path, json);
        return path;
    }

    static void RunFramesUntil(System.Func<bool> done)
    {
        for (int frame = 0; frame < 50 && !done(); frame++)
            Engine.RunFrame();
    }

    [Fact]
    public void ServiceRequestRoundTripsThroughTheRoomToItsAnswerAndAServerErrorReachesFailed()
    {
        Engine.Reset();
        ConnectionManager.GetInstance().Authenticate("tester", "secret", delegate { }, delegate { });
        IServiceRequestFactory requests = new RelationRegistry();
        uint? result = null;
        ServiceBehaviour failure = null;

        // WinReportService asks the room with the message type its hidden text gives.
        Multiplayer.RoomFile = RoomFile("{ \"replies\": { \"-62464542\": { \"type\": \"-62464542\", \"values\": [ 7 ] } } }");
        IWinReportable request = requests.Create<IWinReportable>();
        Assert.IsType<WinReportService>(request);
        request.SetAnswer(new ServiceAnswer<uint>(r => result = r, b => failure = b)).Execute();
        RunFramesUntil(() => result != null || failure != null);
        Assert.Null(failure);
        Assert.Equal(7u, result);

        // The room has no reply for the message type: the stand-in answers with an "error" message.
        result = null;
        Multiplayer.RoomFile = RoomFile("{ \"replies\": { } }");
        requests.Create<IWinReportable>().SetAnswer(new ServiceAnswer<uint>(r => result = r, b => failure = b)).Execute();
        RunFramesUntil(() => result != null || failure != null);
        Assert.Null(result);
        Assert.Contains("-62464542", failure.exceptionThrown.Message);
        Multiplayer.RoomFile = null;
    }

    [Fact]
    public void OfflineRelationsReplaceTheOnlineRequestWithTheLocalOne()
    {
        Engine.Reset();
        uint? cost = null;
        IServiceRequestFactory offline = new ServiceRelations();

        IIdMapRequest request = offline.Create<IIdMapRequest, IdMap>(new IdMap(new Dictionary<uint, uint> { { 1u, 2u } }));
        request.SetAnswer(new ServiceAnswer<uint>(c => cost = c)).Execute();

        // ZeroCostRequest answers at once, without the room; the online relations still hold theirs.
        Assert.Equal(0u, cost);
        Assert.IsType<SucceedingServiceRequest>(offline.Create<IBonusRequest2>());
        Assert.IsType<BonusRequestService>(new RelationRegistry().Create<IBonusRequest2>());
    }
}
