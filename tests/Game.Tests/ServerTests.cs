/*
 * The battle server as `host server` starts it (Scenes.Server), reached by a client's end of the
 * battle's networking in the same process: the online dispatcher and connection the battle uses;
 * or by online clients that are programs of their own (OnlineClient), over TCP loopback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Threading;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ServerTests
{
    // A command the client registers for an event: keeps each payload the server sends.
    internal sealed class Received : CommandBase
    {
        public readonly List<ByteSerializable> payloads = new List<ByteSerializable>();

        public ICommand Chain<T>(T value)
        {
            payloads.Add(value as ByteSerializable);
            return this;
        }

        public void Execute()
        {
        }
    }

    internal static Received Listen<T>(OnlineEventDispatcher client, NetworkEvent networkEvent) where T : ByteSerializable
    {
        Received received = new Received();
        client.HandleOf<T>(networkEvent, received);
        return received;
    }

    // A client's scene beside the server's: it connects as the online battle does.
    sealed class ClientScene : MonoBehaviour
    {
        void Start()
        {
            new UnityNetworkConnection(new EventRegistry()).Connect(string.Empty, new ServerConfig().LocalPort);
        }
    }

    // A server with one client connected through the battle's connection.
    internal static IContainer ServerWithClient(out OnlineEventDispatcher client, out Received room)
    {
        IContainer server = Scenes.Server();
        client = new OnlineEventDispatcher();
        room = Listen<SingleByteMessage>(client, NetworkEvent.OnConnectedToRoom);
        new GameObject("client").AddComponent<ClientScene>();
        Scenes.RunFrames(3);
        return server;
    }

    // What the server keeps of a player's robot once it is spawned (MachineSpawnCommand).
    internal static void Spawn(IContainer server, int id, int team, Vector3 position)
    {
        ChunkRepository players = server.Build<ChunkRepository>();
        players.SetTeam(id, team);
        players.SetMachineModel(id, null);
        players.SetPosition(id, position);
        players.SetRotation(id, Quaternion.identity);
        server.Build<BoundsChecker>().AddBounds(id, new List<CubeOrientationState> { new CubeOrientationState() });
        players.RegisterMachine(id);
    }

    // The room's robot of the signed-in player, a laser at (1,1,1), as the game server hands it over.
    internal static string Robot()
    {
        MachineModel model = new MachineModel();
        model.GetCubeMap().Add(new CubeOrientationState { Id = 4, Position = new Byte3(1, 1, 1) });
        MachineDefinition robot = new MachineDefinition("robot", "", 1, 1, 1f);
        robot.payload = model.GetCompresesdRobotData();
        MachineCatalog.Clear();
        MachineCatalog.Register(robot);
        return robot.GetId();
    }

    // `host online` as another program of this machine, signed in as that player: the host's, the
    // game's and the stand-ins' assemblies loaded again, with statics of their own (its engine,
    // networking and robots), reaching the server over TCP loopback.
    sealed class OnlineClient : AssemblyLoadContext
    {
        readonly Type program;

        public OnlineClient(string user)
        {
            string hostUser = Environment.GetEnvironmentVariable("HOST_USER");
            Environment.SetEnvironmentVariable("HOST_USER", user);
            program = LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Host.dll")).GetType("Program");
            RuntimeHelpers.RunClassConstructor(program.TypeHandle);
            Environment.SetEnvironmentVariable("HOST_USER", hostUser);
            Assert.NotNull(program.GetMethod("CreateScene").Invoke(null, new object[] { "online" }));
        }

        protected override Assembly Load(AssemblyName name)
        {
            return name.Name == "Game" || name.Name == "Stubs" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }

        public void Feed(string line)
        {
            program.GetMethod("Feed").Invoke(null, new object[] { line });
        }

        // Its spawn point request, which goes out under the RPC name of a hidden string, sent
        // again under the name of the server's receiving method.
        public void RequestSpawnPoint()
        {
            Type viewType = Type("Stubs", "UnityEngine.NetworkView"), mode = Type("Stubs", "UnityEngine.RPCMode");
            object holder = Type("Game", "NetworkViewHolder").GetMethod("GetInstance").Invoke(null, null);
            object view = holder.GetType().GetMethod("GetComponent", new[] { typeof(Type) }).Invoke(holder, new object[] { viewType });
            viewType.GetMethod("RPC", new[] { typeof(string), mode, typeof(object[]) }).Invoke(view, new object[] { "ProcessRemoteOperation", Enum.ToObject(mode, 0), new object[] { (int)GameNetworkOperation.RequestSpawnPoint, new byte[0] } });
        }

        // The program ends: its connection closes.
        public void End()
        {
            Type("Stubs", "UnityEngine.Engine").GetMethod("Reset").Invoke(null, null);
        }

        Type Type(string assembly, string name)
        {
            foreach (Assembly loaded in Assemblies)
                if (loaded.GetName().Name == assembly) return loaded.GetType(name);
            return null;
        }
    }

    // Frames of the server and of each client program, with time for what goes between them.
    static void RunFrames(int frames, params OnlineClient[] clients)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.RunFrame();
            foreach (OnlineClient client in clients)
                client.Feed("frames 1");
            Thread.Sleep(5);
        }
    }

    static void RunUntil(Func<bool> done, params OnlineClient[] clients)
    {
        for (int i = 0; i < 500 && !done(); i++)
            RunFrames(1, clients);
        Assert.True(done());
    }

    // A player of the battle room joins from its own program: connects, then spawns its robot.
    static OnlineClient Join(IContainer server, string user, int id, params OnlineClient[] others)
    {
        OnlineClient client = new OnlineClient(user);
        List<OnlineClient> clients = new List<OnlineClient>(others) { client };
        RunUntil(() => server.Build<IdPool>().GetUsedIds().Contains(id), clients.ToArray());
        RunFrames(10, clients.ToArray());
        client.RequestSpawnPoint();
        RunUntil(() => server.Build<ChunkRepository>().HasMachine(id), clients.ToArray());
        return client;
    }

    // Whether the server listens on TCP loopback at its port (another test run on this machine may
    // hold the port for a while).
    static bool Listening()
    {
        return typeof(Engine).Assembly.GetType("UnityEngine.NetworkSocket").GetField("listener", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) != null;
    }

    internal static void RunSeconds(float seconds)
    {
        Engine.FrameDelta = 1f;
        Scenes.RunFrames((int)seconds);
        Engine.FrameDelta = 0.02f;
    }

    [Fact]
    public void HostsABattleAndSetsUpEachPlayerWhoConnects()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);

        client.HandleRequest(NetworkEvent.InstantiatePlayerInput, new InstantiatePlayerInputCommand(Network.AllocateViewID()));
        Scenes.RunFrames(2);

        Assert.True(Network.isServer);
        Assert.Equal(0, ((SingleByteMessage)Assert.Single(room.payloads)).Value);
        Assert.Equal(new[] { 0 }, server.Build<IdPool>().GetUsedIds());
        GameObject prediction = GameObject.Find("NetworkPredictionServer0");
        Assert.NotNull(prediction.GetComponent<DisconnectClientOnTimeoutServerUnity>());
        Assert.NotNull(prediction.GetComponent<DataReceiverServerUnity>());
    }

    [Fact]
    public void RelaysPlayersInputsAndKicksAPlayerWhoStopsSending()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);
        Received inputs = Listen<OrientationStore>(client, NetworkEvent.OnServerReceivedInputChange);
        Received warnings = Listen<GenericErrorRequest>(client, NetworkEvent.WarnPlayer);
        Received unregistered = Listen<IntPayload>(client, NetworkEvent.ClientUnregistered);
        client.HandleRequest(NetworkEvent.InstantiatePlayerInput, new InstantiatePlayerInputCommand(Network.AllocateViewID()));
        Scenes.RunFrames(2);
        Spawn(server, 0, 0, Vector3.zero);

        for (int i = 0; i < 35; i++)
        {
            client.HandlePayload(NetworkEvent.OnPlayerInputChanged, new InputStatePacket(0, new CubeOptions(1f, 0.5f, false, false, true), new FlagHolder(false)));
            RunSeconds(2f);
        }
        Assert.Empty(warnings.payloads);
        Assert.True(((OrientationStore)inputs.payloads[inputs.payloads.Count - 1]).Orientations.ContainsKey(0));

        RunSeconds(63f);

        Assert.Single(warnings.payloads);
        Assert.Equal(NetworkPeerType.Server, Network.peerType);
        Assert.Empty(server.Build<IdPool>().GetUsedIds());
        Assert.False(server.Build<ChunkRepository>().HasMachine(0));
        Assert.Equal(0, ((IntPayload)Assert.Single(unregistered.payloads)).Value);
        Assert.Empty(server.Build<ChunkRepository>().GetAllIds());
    }

    [Fact]
    public void CountdownStartsTheMatchAndTheMatchEndsWhenOneTeamIsLeft()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);
        Received countdown = Listen<FloatPayload>(client, NetworkEvent.TimeToGameStart);
        Received won = Listen<SingleByteMessage>(client, NetworkEvent.GameWon);
        Received lost = Listen<SingleByteMessage>(client, NetworkEvent.GameLost);
        ChunkRepository players = server.Build<ChunkRepository>();
        Spawn(server, 0, 0, Vector3.zero);
        Spawn(server, 1, 1, Vector3.zero);

        server.Build<GameStartCountdown>().OnPlayerJoined(0);
        Scenes.RunFrames(2);
        Assert.Equal(30f, ((FloatPayload)Assert.Single(countdown.payloads)).Value);
        RunSeconds(31f);
        Assert.InRange(server.Build<MatchTimer>().GetTimeLeft(), 400f, 449f);

        players.UnregisterMachine(1);
        Scenes.RunFrames(3);
        Assert.Single(won.payloads);
        Assert.Single(lost.payloads);
        Assert.False(Engine.QuitRequested);
        RunSeconds(6f);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ServerQuitsWhenEveryPlayerLeavesTheMatchAtOnce()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);
        ChunkRepository players = server.Build<ChunkRepository>();
        Spawn(server, 0, 0, Vector3.zero);
        Spawn(server, 1, 1, Vector3.zero);
        server.Build<GameStartCountdown>().OnPlayerJoined(0);
        RunSeconds(31f);

        // The connected player disconnects in the frame the other's robot is unregistered (as a kick
        // does, a second before it closes that player's connection): no player is left in the match.
        Network.CloseConnection(server.Build<IdPool>().GetObject<NetworkPlayer>(0), true);
        players.UnregisterMachine(1);
        RunSeconds(6f);

        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void MatchEndsWhenItsTimeRunsOut()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);
        Received end = Listen<SingleByteMessage>(client, NetworkEvent.EndGame);
        Spawn(server, 0, 0, Vector3.zero);

        server.Build<GameStartCountdown>().OnPlayerJoined(0);
        RunSeconds(30f + 440f);
        Assert.Empty(end.payloads);
        RunSeconds(15f);

        Assert.Single(end.payloads);
        RunSeconds(6f);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void AnOpponentOnABaseCapturesItAndEndsTheMatch()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);
        Received threat = Listen<BoolMessage>(client, NetworkEvent.PlayerThreateningBase);
        Received started = Listen<ItemData>(client, NetworkEvent.TeamBaseCaptureStart);
        Received progress = Listen<ItemData>(client, NetworkEvent.TeamBaseState);
        Received won = Listen<SingleByteMessage>(client, NetworkEvent.GameWon);
        Spawn(server, 0, 1, new Vector3(0f, 0f, -95f));
        Spawn(server, 1, 0, new Vector3(50f, 0f, 0f));

        server.Build<GameStartCountdown>().OnPlayerJoined(0);
        RunSeconds(31f + 50f);

        // The connected player, of team 1, stands 5 m from team 0's base: it threatens the base and captures it.
        Assert.True(((BoolMessage)Assert.Single(threat.payloads)).IsFlagSet());
        Assert.Equal(0, ((ItemData)Assert.Single(started.payloads)).Index);
        Assert.InRange(((ItemData)progress.payloads[progress.payloads.Count - 1]).Pitch, 45f, 55f);
        Assert.Empty(won.payloads);

        RunSeconds(55f);
        Assert.Single(won.payloads);
        RunSeconds(6f);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void AnEnemySpottedByAPlayerIsToldToItsTeamAndToTheEnemy()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);
        Received spotted = Listen<SingleByteMessage>(client, NetworkEvent.RemoteEnemySpotted);
        Spawn(server, 0, 0, Vector3.zero);
        Spawn(server, 1, 0, Vector3.zero);
        Spawn(server, 2, 1, Vector3.zero);

        client.HandlePayload(NetworkEvent.EnemySpotted, new SingleByteMessage(2));
        Scenes.RunFrames(3);

        // One message each to the spotter's teammate (1) and the enemy (2), none to the spotter.
        Assert.Equal(2, spotted.payloads.Count);
        Assert.All(spotted.payloads, p => Assert.Equal(2, ((SingleByteMessage)p).Value));
    }

    [Fact]
    public void APlayerWhoLeavesBeforeSpawningIsNotUnregisteredAndItsIdGoesToTheNextPlayer()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);
        Received unregistered = Listen<IntPayload>(client, NetworkEvent.ClientUnregistered);

        Network.CloseConnection(server.Build<IdPool>().GetObject<NetworkPlayer>(0), true);
        Scenes.RunFrames(2);
        Assert.Empty(server.Build<IdPool>().GetUsedIds());
        Network.Connect(string.Empty, new ServerConfig().LocalPort);
        Scenes.RunFrames(3);

        Assert.Empty(unregistered.payloads);
        Assert.Equal(new[] { 0, 0 }, room.payloads.ConvertAll(p => ((SingleByteMessage)p).Value));
        Assert.Equal(new[] { 0 }, server.Build<IdPool>().GetUsedIds());
    }

    [Fact]
    public void AConnectedPlayerWhoSpawnsIsRegisteredWithItsWeaponsAndStartsTheCountdown()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);
        Received countdown = Listen<FloatPayload>(client, NetworkEvent.TimeToGameStart);

        client.HandlePayload(NetworkEvent.RegisterNewMachine, new PlayerSnapshot(0, 0, new Vector3(0f, 0f, -50f), Quaternion.identity, Robot(), 0, Vector3.zero));
        Scenes.RunFrames(3);

        ChunkRepository players = server.Build<ChunkRepository>();
        Assert.True(players.HasMachine(0));
        Assert.Equal(-50f, players.GetPosition(0).z, 1);
        Assert.Equal(WeaponCategory.LaserCannon, players.GetWeaponFilters(0)[new Byte3(1, 1, 1).GridKey()].GetCategory());
        Assert.Single(countdown.payloads);
    }

    [Fact]
    public void AShotIsCheckedAppliedAndToldAndAShotDealingTooMuchDamageIsAMissAndAKick()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);
        Received destroyed = Listen<PlayerStateSnapshot>(client, NetworkEvent.DestroyCube);
        Received missed = Listen<ShotSnapshot>(client, NetworkEvent.FireMiss);
        Received warnings = Listen<GenericErrorRequest>(client, NetworkEvent.WarnPlayer);
        client.HandlePayload(NetworkEvent.RegisterNewMachine, new PlayerSnapshot(0, 0, Vector3.zero, Quaternion.identity, Robot(), 0, Vector3.zero));
        Scenes.RunFrames(3);
        Spawn(server, 1, 1, new Vector3(0f, 0f, 10f));
        FireWeaponCommand fire = new FireWeaponCommand { EventDispatcher = client };

        // The laser's range is 25 m and its damage 1.
        fire.Chain(new WeaponData(Vector3.zero, new Vector3(0f, 0f, 10f), Vector3.zero, 0, new Byte3(1, 1, 1), new List<DamageEntry> { new DamageEntry { targetId = 1, gridLocation = new Byte3(2, 2, 2), damage = 1 } }, 1f)).Execute();
        Scenes.RunFrames(3);
        Assert.Equal(1, ((PlayerStateSnapshot)Assert.Single(destroyed.payloads)).items[0].targetId);
        Assert.Empty(missed.payloads);

        fire.Chain(new WeaponData(Vector3.zero, new Vector3(0f, 0f, 10f), Vector3.zero, 0, new Byte3(1, 1, 1), new List<DamageEntry> { new DamageEntry { targetId = 1, gridLocation = new Byte3(2, 2, 2), damage = 5 } }, 2f)).Execute();
        Scenes.RunFrames(3);
        Assert.Single(destroyed.payloads);
        Assert.Single(missed.payloads);
        Assert.Single(warnings.payloads);
    }

    [Fact]
    public void TheServerDropsEveryClientWhenItEnds()
    {
        OnlineEventDispatcher client;
        Received room;
        IContainer server = ServerWithClient(out client, out room);

        UnityEngine.Object.Destroy(GameObject.Find("server"));
        Scenes.RunFrames(3);

        Assert.Empty(server.Build<IdPool>().GetUsedIds());
        Assert.False(Network.isServer);
    }

    [Fact]
    public void PlayersInProgramsOfTheirOwnSpawnInTheirTeamsAndOnlyOneWhoStaysIdleIsKicked()
    {
        MachineCatalog.Clear();
        IContainer server = Scenes.Server();
        for (int i = 0; i < 60 && !Listening(); i++)
        {
            Thread.Sleep(1000);
            server = Scenes.Server();
        }
        Assert.True(Listening());
        OnlineClient pilot = null, rival = null;
        try
        {
            // The battle room's players, pilot (team 0) then rival (team 1): the server builds
            // each one's robot from the robots its own start read.
            pilot = Join(server, "pilot", 0);
            rival = Join(server, "rival", 1, pilot);
            ChunkRepository players = server.Build<ChunkRepository>();
            Assert.Equal(0, players.GetTeamOf(0));
            Assert.Equal(1, players.GetTeamOf(1));

            // The start countdown runs out with both players in, each client sending its first
            // input as it ends; 20 s on pilot drives, rival stays idle until it is kicked.
            Engine.FrameDelta = 1f;
            RunFrames(51, pilot, rival);
            Engine.FrameDelta = 0.02f;
            Assert.Equal(new[] { 0, 1 }, server.Build<IdPool>().GetUsedIds());
            pilot.Feed("axis -62489303 1");
            RunFrames(25, pilot, rival);
            pilot.Feed("axis -62489303 0");
            RunFrames(25, pilot, rival);
            Engine.FrameDelta = 1f;
            RunFrames(45, pilot, rival);
            Assert.Equal(new[] { 0 }, server.Build<IdPool>().GetUsedIds());
            Assert.False(players.HasMachine(1));
        }
        finally
        {
            Engine.FrameDelta = 0.02f;
            if (pilot != null) pilot.End();
            if (rival != null) rival.End();
        }
    }

    [Fact]
    public void AnOnlineBattleConnectsToTheServerThatTheBattleRoomsStartNames()
    {
        IContainer server = Scenes.Server();
        try
        {
            Assert.NotNull(Program.CreateScene("online"));
            Scenes.RunFrames(10);
            Assert.Equal(new[] { 0 }, server.Build<IdPool>().GetUsedIds());
        }
        finally
        {
            MachineCatalog.DefaultName = string.Empty;
        }
    }
}
