/*
 * The match's course and HUD: the practice battle as `host battle` starts it (Scenes.Battle), and a
 * multiplayer battle as the lobby launches it (RunTaskCommand from the garage: the world switch
 * brings the battle scene in online). Most tests hold no game server: the server's messages are
 * handed to the online battle's own dispatcher as its network view receives them. A base's capture
 * and the disconnection run on the battle server built beside the garage (as `host server` builds
 * it), which the battle connects to.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using NetworkEvents;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MatchFlowTests : IDisposable
{
    public void Dispose()
    {
        MachineCatalog.Clear();
        typeof(GameSettings).GetField("_inMenus", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        typeof(GameSettings).GetField("_multiplayer", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        PlayerIOClient.Multiplayer.RoomFile = null;
    }

    // The multiplayer battle the garage's lobby launches, after its first frames. The lobby's
    // robots (MachineCatalog, as RoomSessionController loads them): the player's in team 0, an
    // enemy's in team 1, both the garage's robot of room.json. What is given runs before the launch.
    static IContainer OnlineBattle(Action beforeLaunch = null)
    {
        IContainer garage = Scenes.Garage();
        if (beforeLaunch != null) beforeLaunch();
        byte[] robot = Convert.FromBase64String("Y2FgYLBpereXi4GL4cGC6x1cjFwMLEAxLiYuBjYgzQ0UBwA=");
        MachineCatalog.Clear();
        MachineCatalog.Register(new MachineDefinition("Mine", string.Empty, 1, 1, 1f) { payload = robot });
        // The battle server the room's start names: the one of this process, if any.
        MachineCatalog.DefaultName = string.Empty;
        MachineCatalog.DefaultIndex = new ServerConfig().LocalPort;
        MachineCatalog.RegisterIfAbsent(new MachineDefinition("Foe", string.Empty, 1, 1, 1f) { slotIndex = 1, payload = robot }, "foe");
        garage.Build<CommandFactory>().CreateWithArgs<RunTaskCommand>(new object[] { garage.Build<GameSettings>(), string.Empty, false }).Execute();
        Program.Feed("frames 10");
        SimulationContext context = GameObject.Find("battle").GetComponent<SimulationContext>();
        object root = typeof(UnityContext<MainSimulation>).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
        return ((MainSimulation)root).container;
    }

    // The battle server as `host server` builds it, beside the garage: the battle connects to it.
    static IContainer Server()
    {
        GameObject root = new GameObject("server");
        ServerScene.Add(root);
        object server = typeof(UnityContext<MainServer>).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(root.AddComponent<ServerContext>());
        Scenes.KeepServer();
        return ((MainServer)server).container;
    }

    // The battle's spawn point request reaching the server it is connected to, then its answer:
    // the request goes out under the RPC name of a hidden string, which no method here has, so it
    // is sent again under the name of the server's receiving method.
    static void RequestSpawnPoint()
    {
        NetworkViewHolder.GetInstance().GetComponent<NetworkView>().RPC("ProcessRemoteOperation", RPCMode.Server, (int)GameNetworkOperation.RequestSpawnPoint, new byte[0]);
        Program.Feed("frames 5");
    }

    // A message from the server, as the battle's events view receives it.
    static void Receive(NetworkEvent networkEvent, ByteSerializable payload)
    {
        MonoBehaviour receiver = GameObject.Find("OnlineEventDispatcher").GetComponent<MonoBehaviour>();
        receiver.GetType().GetMethod("ReceiveNetworkEvent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(receiver, new object[] { (int)networkEvent, payload.Serialize() });
    }

    // What the run prints (sounds, analytics).
    static string Printed(Action run)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { run(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void ServerTimesRunTheLobbyCountdownThenTheBattleTimer()
    {
        IContainer battle = OnlineBattle();
        Assert.True(GameSettings.NetworkPlayableWorldLoaded());
        LobbyGameStartView lobby = GameObject.Find("battle/LobbyGameStartView").GetComponent<LobbyGameStartView>();
        GameTimer timer = GameObject.Find("battle/GameTimer").GetComponent<GameTimer>();

        Receive(NetworkEvent.TimeToGameStart, new FloatPayload(10f));
        Engine.FrameDelta = 1f;
        Program.Feed("frames 3");
        Engine.FrameDelta = 0.02f;
        Assert.InRange(lobby._timeLeft, 6.5f, 7.5f);

        // The match's first time ends the countdown: the lobby's view closes, the timer runs down.
        Receive(NetworkEvent.CurrentGameTime, new FloatPayload(450f));
        Program.Feed("frames 50");
        Assert.False(lobby.gameObject.activeSelf);
        Assert.True(battle.Build<LobbyCountdown>().IsLocked());
        Assert.InRange(timer._time, 448.9f, 449.1f);
    }

    [Fact]
    public void WonMatchReportsTheWinAndPlaysTheVictoryScreenUnlessTheRobotIsGone()
    {
        string printed = Printed(delegate
        {
            IContainer battle = OnlineBattle();
            Analytics.TrackRaw("pilot"); // as the login names the player to analytics
            // No server spawned the player's robot: a win is not the player's to report.
            Receive(NetworkEvent.GameWon, new SingleByteMessage(-1));
            Program.Feed("frames 5");
            // The player's robot in play, as the server's spawn registers it.
            ChunkRepository players = battle.Build<ChunkRepository>();
            players.SetLocalPlayerId(0);
            players.RegisterMachine(0);
            Receive(NetworkEvent.GameWon, new SingleByteMessage(-1));
            Program.Feed("frames 5");
        });

        // Both wins show the victory screen and its sound; only the second, with the robot in play,
        // is reported, and its high score (7, room.json) goes to analytics.
        Assert.Equal(2, Regex.Matches(printed, "PlaySound -62520915").Count);
        Assert.Single(Regex.Matches(printed, "GA: design .* 7"));
        Assert.NotNull(GameObject.Find("VictoryScreen(Clone)"));
    }

    [Fact]
    public void TeamBaseStatesReachTheBaseHudAndACompletedSectionSoundsTheAlarm()
    {
        TeamBaseStatsView view = null;
        string printed = Printed(delegate
        {
            OnlineBattle();
            view = GameObject.Find("TeamBaseHud(Clone)").GetComponent<TeamBaseStatsView>();
            Receive(NetworkEvent.TeamBaseState, new ItemData(0, 30f, 100f));
            Receive(NetworkEvent.TeamBaseState, new ItemData(1, 60f, 100f));
            Receive(NetworkEvent.TeamBaseSectionComplete, new ItemData(1, 60f, 100f));
        });

        // Each base's progress (sent in a byte: to within 3) on its side of the HUD; the enemy's
        // completed section sounds the enemy's alarm.
        Assert.InRange(view._myTeamValue, 27f, 33f);
        Assert.InRange(view._enemyTeamValue, 57f, 63f);
        Assert.Contains("PlaySound -62469437", printed);
    }

    [Fact]
    public void ACaptureOnTheServerRunsTheClientsCaptureLoopAndFillsItsBaseHudUntilItStops()
    {
        IContainer server = null, battle = null;
        string printed = Printed(delegate
        {
            battle = OnlineBattle(delegate { server = Server(); });
            // The player's robot (team 0), spawned, then with its centre of mass 4 m from the base
            // its team captures as its state tells the server, once the server's countdown has run out.
            RequestSpawnPoint();
            battle.Build<ChunkRepository>().GetParts(0)[0].rigidbody.position = new Vector3(0f, 0f, -98f);
            ServerTests.RunSeconds(35f);
        });
        Assert.Contains("PlaySound -62469884", printed);
        Assert.InRange(GameObject.Find("TeamBaseHud(Clone)").GetComponent<TeamBaseStatsView>()._myTeamValue, 3f, 6f);

        // Off the base the capture stops, and so does the loop; the final section has its sound.
        printed = Printed(delegate
        {
            battle.Build<ChunkRepository>().GetParts(0)[0].rigidbody.position = Vector3.zero;
            ServerTests.RunSeconds(2f);
            Receive(NetworkEvent.TeamBaseFinalSectionComplete, new ItemData(0, 100f, 100f));
        });
        Assert.Contains("StopSound -62469884", printed);
        Assert.Contains("PlaySound -62469501", printed);
    }

    [Fact]
    public void ThePlayersRobotSpawnsWhereTheServerSaysAndItsDrivingReachesTheServer()
    {
        IContainer server = null;
        IContainer battle = OnlineBattle(delegate { server = Server(); });
        RequestSpawnPoint();

        // At the server's spawn point (the battle scene's own is at the origin), and in play on
        // the server (there at its centre of mass, as its state tells it).
        ChunkRepository players = battle.Build<ChunkRepository>();
        int player = players.GetLocalPlayerId();
        Assert.Equal(-80f, players.GetParts(player)[0].rigidbody.position.z, 1);
        Assert.InRange(server.Build<ChunkRepository>().GetPosition(player).z, -80f, -77f);

        // After the server's start countdown, the driving input goes to the server, which relays
        // it to the players.
        ServerTests.Received inputs = new ServerTests.Received();
        battle.Build<EventDispatcher2>().HandleOf<OrientationStore>(NetworkEvent.OnServerReceivedInputChange, inputs);
        ServerTests.RunSeconds(31f);
        Program.Feed("axis -62489303 1");
        Program.Feed("frames 5");
        Program.Feed("axis -62489303 0");
        Assert.True(((OrientationStore)Assert.Single(inputs.payloads)).Orientations.ContainsKey(player));
    }

    [Fact]
    public void ThePlayersRobotsMovementReachesTheServer()
    {
        IContainer server = null;
        IContainer battle = OnlineBattle(delegate { server = Server(); });
        RequestSpawnPoint();

        ChunkRepository players = battle.Build<ChunkRepository>();
        int player = players.GetLocalPlayerId();
        players.GetParts(player)[0].rigidbody.position = new Vector3(0f, 0f, -60f);
        Program.Feed("frames 2");
        // The server holds the robot's centre of mass, as its state tells it.
        Rigidbody body = players.GetParts(player)[0].rigidbody;
        Assert.Equal((body.rotation * body.centerOfMass + body.position).z, server.Build<ChunkRepository>().GetPosition(player).z, 0);
    }

    [Fact]
    public void ASectionOfItsTeamsCaptureEarnsThePlayerTheAwardOnlyWhileItsRobotIsOnTheBase()
    {
        IContainer battle = OnlineBattle(delegate { Server(); });
        RequestSpawnPoint();
        RoomReportingController room = battle.Build<RoomReportingController>();
        FieldInfo reporting = typeof(RoomReportingController).GetField("mBonusScreenActive", BindingFlags.Instance | BindingFlags.NonPublic);
        Program.Feed("frames 3");
        Receive(NetworkEvent.TeamBaseSectionComplete, new ItemData(0, 10f, 100f));
        Assert.False((bool)reporting.GetValue(room));

        // In the capture zone (10 m round the base at z -100) the section is reported, until the
        // answer comes.
        battle.Build<ChunkRepository>().GetParts(0)[0].rigidbody.position = new Vector3(0f, 0f, -95f);
        Program.Feed("frames 3");
        Receive(NetworkEvent.TeamBaseSectionComplete, new ItemData(0, 11f, 100f));
        Assert.True((bool)reporting.GetValue(room));
        Program.Feed("frames 2");
        Assert.False((bool)reporting.GetValue(room));
    }

    [Fact]
    public void AFailedAwardReportStillLetsThePlayerLeaveTheBattleWhenItEnds()
    {
        ChunkRepository players = OnlineBattleRefusing("-62466397");
        players.GetParts(0)[0].rigidbody.position = new Vector3(0f, 0f, -95f);
        Program.Feed("frames 3");
        Receive(NetworkEvent.TeamBaseSectionComplete, new ItemData(0, 11f, 100f));
        Program.Feed("frames 2");
        Assert.True(BattleRemoteTests.ErrorShown());

        // The match is won: the victory screen plays, then the battle switches back to the garage.
        Receive(NetworkEvent.GameWon, new SingleByteMessage(-1));
        Program.Feed("frames 300");
        Assert.True(GameSettings.inMenus);
        Assert.NotNull(GameObject.Find("garage"));
    }

    [Fact]
    public void HoldingTheScopeInputWhileTheOnlineBattleLoadsRaisesNoError()
    {
        // The scope (second fire) input held from the launch on, before any robot is in the battle.
        string printed = Printed(delegate
        {
            OnlineBattle(delegate { Program.Feed("axis -62489195 1"); });
            Program.Feed("axis -62489195 0");
        });
        Assert.DoesNotContain("Exception", printed);
    }

    // The player's robot (player 0, team 0) put in play at a place, as the server's spawn reply
    // has the battle's local spawn event run it (no server here).
    static void SpawnPlayer(IContainer battle, Vector3 position)
    {
        battle.Build<CommandFactory>().Create<WeaponSpawnCommand2>().Chain(new PlayerSnapshot(0, 0, position, Quaternion.identity, "Mine", 0, Vector3.zero)).Execute();
    }

    [Fact]
    public void AnEnemySpottedByATeamMateShowsOnTheMinimapAndThePlayerSpottedSeesTheMarker()
    {
        IContainer battle = OnlineBattle();
        SpawnPlayer(battle, Vector3.zero);
        Receive(NetworkEvent.RegisterExistingMachine, new ExistingMachineInfo(new System.Collections.Generic.Dictionary<uint, int>(), 1, 1, new Vector3(0f, 0f, 30f), Quaternion.identity, "foe", 2));
        Program.Feed("frames 12");
        MinimapController minimap = battle.Build<MinimapController>();
        Assert.False(minimap.IsPlayerVisible(1));

        Receive(NetworkEvent.RemoteEnemySpotted, new SingleByteMessage(1));
        Receive(NetworkEvent.RemoteEnemySpotted, new SingleByteMessage(0));
        Program.Feed("frames 12");
        Assert.True(minimap.IsPlayerVisible(1));
        Assert.Equal(15f, GameObject.Find("battle/SpottedMarker").GetComponent<Simulation.SpottedMarkerView>()._shownFor);
        // On the map of the terrain (1000 m square about the origin): the enemy 30 m ahead of the
        // centre, the player's base (team 0's) 100 m behind it and the enemy's 100 m ahead.
        MinimapView view = GameObject.Find("battle/MinimapView").GetComponent<MinimapView>();
        Assert.InRange(view._players[1].position.x, 0.49f, 0.51f);
        Assert.InRange(view._players[1].position.y, 0.52f, 0.54f);
        Assert.Equal(new Vector2(0.5f, 0.4f), view._myBasePosition);
        Assert.Equal(new Vector2(0.5f, 0.6f), view._enemyBasePosition);
    }

    [Fact]
    public void PracticeEndsAndTheMinimapDropsThePlayersRobotWhenItIsDestroyed()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        int robot = players.GetLocalPlayerId();

        // The robot's last chunk is shot away (by no other player).
        MinimapView minimap = GameObject.Find("battle/MinimapView").GetComponent<MinimapView>();
        Assert.True(minimap._mainPlayerRegistered);
        battle.Build<MachineEventDispatcher>().ChangeMachineGroup(true, -1, robot, players.GetMachineObject(robot).transform, new FasterList<Cube>(), null);

        // It is out of play, off the minimap (which hides), and the match's end switches back to
        // the garage (in 2 s).
        Assert.True(players.IsLocalPlayerDead());
        Assert.False(minimap._mainPlayerRegistered || minimap.gameObject.activeSelf);
        Program.Feed("frames 101");
        Assert.True(GameSettings.inMenus);
        Assert.NotNull(GameObject.Find("garage"));
    }

    [Fact]
    public void HudShowsThePlayersLevelAndTier()
    {
        BattleJobTests.Battle();
        // The player's level (room.json).
        Assert.Equal("3", GameObject.Find("battle/PlayerLevel").GetComponent<UILabel>().text);
        // One tier in the table (bigdb.json): its bar, cloned from the hidden template, lit as the
        // robot's (ranking 0: tier 1).
        UISprite bar = Assert.Single(GameObject.Find("battle/HUDRobotTierGauge").GetComponentsInChildren<UISprite>());
        Assert.Equal(Color.blue, bar.color);
    }

    static void PressSpot()
    {
        Program.Feed("button -62489169 down");
        Program.Feed("frames 2");
        Program.Feed("button -62489169 up");
        Program.Feed("frames 12");
    }

    [Fact]
    public void SpotButtonSpotsARivalInViewAndIsDeniedWithNoneInView()
    {
        IContainer battle = BattleJobTests.Battle();
        BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        MinimapController minimap = battle.Build<MinimapController>();
        Program.Feed("frames 12");
        Assert.False(minimap.IsPlayerVisible(1));

        // The rival 30 m ahead, in the camera's view and line of sight: pinged on the minimap, and
        // the announcer names its robot's class.
        string printed = Printed(PressSpot);
        Assert.True(minimap.IsPlayerVisible(1));
        Assert.Contains("PlaySound -62471601", printed);

        // The camera turned away: no enemy in view, and the announcer denies it.
        Camera.main.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Assert.Contains("PlaySound -62471238", Printed(PressSpot));
    }

    [Fact]
    public void LoadingBarFillsAsTheMatchsRobotsAreBuilt()
    {
        string printed = Printed(delegate { BattleJobTests.Battle(); });

        // One robot in practice: the bar goes from empty to full when it is built.
        Assert.Contains("localScale.x: 0.001.", printed);
        Assert.Equal(1f, GameObject.Find("battle/LobbyProgressBar/Bar").transform.localScale.x);
    }

    [Fact]
    public void AnotherPlayersRobotGetsAnEnemyListRowAndAMinimapMarkerUntilItLeaves()
    {
        IContainer battle = BattleJobTests.Battle();
        Transform list = GameObject.Find("battle/HUDPlayerIDDisplay").transform;
        MinimapView minimap = GameObject.Find("battle/MinimapView").GetComponent<MinimapView>();

        int rival = BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        Scenes.RunFrames(1);
        Assert.Equal(rival, list.GetComponentInChildren<HUDPlayerIDWidget>().playerId);
        Assert.True(minimap._players.ContainsKey(rival));

        BattleRemoteTests.Server(battle).SendData(NetworkEvent.ClientUnregistered, 0, new IntPayload(rival));
        Scenes.RunFrames(1);
        Assert.Null(list.GetComponentInChildren<HUDPlayerIDWidget>());
        Assert.False(minimap._players.ContainsKey(rival));
    }

    [Fact]
    public void LobbyPlayerListShowsEachPlayerInItsTeamsListInItsColour()
    {
        IContainer battle = OnlineBattle();
        SpawnPlayer(battle, Vector3.zero);
        LobbyPlayerListView lobby = GameObject.Find("battle/LobbyPlayerList").GetComponent<LobbyPlayerListView>();

        // An enemy (team 1) and a team mate (team 0, the player's) in the room.
        MachineCatalog.RegisterIfAbsent(new MachineDefinition("Mate", string.Empty, 1, 1, 1f) { payload = MachineCatalog.GetAll()[1].payload }, "mate");
        Receive(NetworkEvent.RegisterExistingMachine, new ExistingMachineInfo(new System.Collections.Generic.Dictionary<uint, int>(), 1, 1, new Vector3(0f, 0f, 30f), Quaternion.identity, "foe", 2));
        Receive(NetworkEvent.RegisterExistingMachine, new ExistingMachineInfo(new System.Collections.Generic.Dictionary<uint, int>(), 2, 0, new Vector3(0f, 0f, 60f), Quaternion.identity, "mate", 3));
        Scenes.RunFrames(1);

        // The player and its mate in its team's list, the enemy in the other, each in its colour.
        Assert.Equal("foe", lobby._players[1]);
        Assert.Equal(2, lobby.myTeam._rows.Count);
        Assert.Equal(Color.white, lobby.myTeam._rows["pilot"].colour);
        Assert.Equal(Color.blue, lobby.myTeam._rows["mate"].colour);
        Assert.Equal(Color.red, Assert.Single(lobby.enemyTeam._rows, row => row.Key == "foe").Value.colour);
    }

    [Fact]
    public void TheRobotOfAPlayerWhoJoinsLaterIsSpawnedAsAnEnemyAndThePlayersKillUploadsItsCubes()
    {
        IContainer battle = OnlineBattle();
        ChunkRepository players = battle.Build<ChunkRepository>();

        // The server tells the players in the room of foe's new robot (MachineSpawnCommand).
        Receive(NetworkEvent.RegisterNewMachine, new PlayerSnapshot(1, 0, new Vector3(0f, 0f, 30f), Quaternion.identity, "foe", 2, Vector3.zero));
        Scenes.RunFrames(1);

        Assert.True(players.HasMachine(1));
        Assert.Equal("foe", players.GetPlayerName(1));
        Assert.True(players.IsEnemy(1));
        Assert.True(players.GetMachineObject(1).activeInHierarchy);
        // Where the server put it (sent compressed).
        Assert.InRange(players.GetParts(1)[0].rigidbody.transform.localPosition.z, 29.9f, 30.1f);

        // The player's kill uploads the enemy cubes it destroyed.
        System.Collections.Generic.List<uint> earned = new System.Collections.Generic.List<uint>();
        battle.Build<BatchedCubeUploader>().AddUploadedListener(earned.Add);
        SpawnPlayer(battle, Vector3.zero);
        Hit(players, 0, 1, CubeTypeID.DrivingSeatCubeID);
        Assert.Equal(new uint[] { 0 }, earned);
    }

    [Fact]
    public void TheServerClosingTheConnectionShowsTheDisconnectionDialog()
    {
        IContainer server = null;
        OnlineBattle(delegate { server = Server(); });
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<GenericErrorDialogue>(), d => d.shownData != null);

        // The server drops every client, as it does at its end.
        server.Build<CommandFactory>().Create<DisconnectAllClientsServerCommand>().Execute();
        Scenes.RunFrames(3);

        GenericErrorDialogue dialogue = Assert.Single(UnityEngine.Object.FindObjectsOfType<GenericErrorDialogue>(), d => d.shownData != null);
        Assert.Equal(StringTable.Instance.GetBody(ServiceCodes.MULTIPLAYER_GAME_DISCONNECTION), dialogue.shownData.body);

        // Its OK closes it and switches back to the garage (in 2 s).
        Program.Feed("click battle/Prefabs/GenericError(Clone)/Confirm");
        Assert.False(dialogue.isOpen);
        Program.Feed("frames 101");
        Assert.True(GameSettings.inMenus);
        Assert.NotNull(GameObject.Find("garage"));
    }

    // The online battle with a room that refuses the request type (its answer shows the error
    // window): the player's robot spawned (id 0), as the server's spawn does, and two enemies in the
    // room, "foe" (1) and "foe2" (2).
    static ChunkRepository OnlineBattleRefusing(string requestType)
    {
        string room = Path.Combine(Path.GetTempPath(), "refused" + requestType + "-room.json");
        File.WriteAllText(room, File.ReadAllText(PlayerIOClient.Multiplayer.RoomFile).Replace("\"" + requestType + "\": {", "\"refused\": {"));
        PlayerIOClient.Multiplayer.RoomFile = room;
        IContainer battle = OnlineBattle();
        SpawnPlayer(battle, Vector3.zero);
        MachineCatalog.RegisterIfAbsent(new MachineDefinition("Foe2", string.Empty, 1, 1, 1f) { slotIndex = 1, payload = MachineCatalog.GetAll()[1].payload }, "foe2");
        Receive(NetworkEvent.RegisterExistingMachine, new ExistingMachineInfo(new System.Collections.Generic.Dictionary<uint, int>(), 1, 1, new Vector3(0f, 0f, 30f), Quaternion.identity, "foe", 2));
        Receive(NetworkEvent.RegisterExistingMachine, new ExistingMachineInfo(new System.Collections.Generic.Dictionary<uint, int>(), 2, 1, new Vector3(0f, 0f, 60f), Quaternion.identity, "foe2", 3));
        Scenes.RunFrames(1);
        return battle.Build<ChunkRepository>();
    }

    // The server's word of a shot of the shooter that destroys the target's cube of a type.
    static void Hit(ChunkRepository players, int shooter, int target, uint cubeType)
    {
        foreach (Cube cube in players.GetChunkStorage(target).GetCubeSet())
            if (cube.GetData().cubeType.cubeID == cubeType)
            {
                System.Collections.Generic.List<DamageEntry> hits = new System.Collections.Generic.List<DamageEntry> { new DamageEntry { targetId = target, gridLocation = cube.Position, damage = 100000 } };
                Receive(NetworkEvent.FireWeapon, new WeaponData(Vector3.zero, Vector3.forward, Vector3.zero, shooter, cube.Position, hits, 0f));
                Scenes.RunFrames(3);
                return;
            }
    }

    [Fact]
    public void CubesLostWhileThreateningABaseAreReportedForTheDefendersBonus()
    {
        ChunkRepository players = OnlineBattleRefusing("-62466742");
        // Not threatening a base: the cube lost is not counted.
        Hit(players, 1, 0, 4);
        Assert.False(BattleRemoteTests.ErrorShown());
        // Threatening one (the server's word), the robot is destroyed: the count is sent at once.
        Receive(NetworkEvent.PlayerThreateningBase, new BoolMessage(true));
        Hit(players, 1, 0, CubeTypeID.DrivingSeatCubeID);
        Assert.True(BattleRemoteTests.ErrorShown());
    }

    [Fact]
    public void CubesLostToAnotherThanTheEnemyThePlayerHitAreReportedForItsProtectBonus()
    {
        ChunkRepository players = OnlineBattleRefusing("-62466762");
        // The player hits foe, then foe2 (protecting its team mate) hits the player.
        Hit(players, 0, 1, 4);
        Assert.False(BattleRemoteTests.ErrorShown());
        Hit(players, 2, 0, 4);
        Assert.True(BattleRemoteTests.ErrorShown());
    }

    [Fact]
    public void ThoseWhoHitTheRobotBeforeItsKillerAreReportedForTheAssist()
    {
        ChunkRepository players = OnlineBattleRefusing("-62466380");
        Hit(players, 2, 0, 4);
        Assert.False(BattleRemoteTests.ErrorShown());
        Hit(players, 1, 0, CubeTypeID.DrivingSeatCubeID);
        Assert.True(BattleRemoteTests.ErrorShown());
    }
}
