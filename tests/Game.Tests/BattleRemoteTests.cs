/*
 * Remote players, rewards and reports in the battle as `host battle` starts it (Scenes.Battle):
 * each job is driven by the message the client receives, sent on the battle's own network
 * dispatcher as the server would send it, and the code's own handlers do the work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PlayerIOClient;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BattleRemoteTests : IDisposable
{
    public void Dispose()
    {
        typeof(GameSettings).GetField("_inMenus", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        Multiplayer.RoomFile = null;
    }

    // Whether the battle shows the error window (a refused request).
    internal static bool ErrorShown()
    {
        return Array.Exists(UnityEngine.Object.FindObjectsOfType<GenericErrorDialogue>(), dialogue => dialogue.gameObject.activeInHierarchy);
    }

    // The server's end of the battle's network events, in this process.
    internal static NetworkEventDispatcher Server(IContainer battle)
    {
        return (NetworkEventDispatcher)typeof(NetworkEventBroker).GetProperty("EventDispatcher").GetValue(battle.Build<EventDispatcher2>());
    }

    // A second player, "rival" (id 1), in the room with the local player's robot, named "Rover", on
    // the other team (1), told to the client as the server tells a player who joins of a robot
    // already there.
    internal static int SpawnRival(IContainer battle, Vector3 position, int team = 1)
    {
        using (BinaryReader local = new BinaryReader(new MemoryStream(MachineCatalog.GetAll()[0].Serialize())))
        using (MemoryStream bytes = new MemoryStream())
        using (BinaryWriter rival = new BinaryWriter(bytes))
        {
            local.ReadString();
            local.ReadString();
            rival.Write("rival");
            rival.Write("Rover");
            rival.Write(local.ReadBytes((int)local.BaseStream.Length));
            MachineCatalog.Register(new MachineDefinition(bytes.ToArray()));
        }
        Server(battle).SendData(NetworkEvents.NetworkEvent.RegisterExistingMachine, 0,
            new ExistingMachineInfo(new Dictionary<uint, int>(), 1, team, position, Quaternion.identity, "rival", 2));
        return 1;
    }

    [Fact]
    public void ARobotAlreadyInTheRoomIsSpawnedAsAnEnemyWithRemoteWheelsAndSmoothing()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();

        int rival = SpawnRival(battle, new Vector3(0f, 0f, 30f));
        Scenes.RunFrames(1);

        // Registered under its id and name, on the other team, out in the scene where the server put
        // it, its wheels replaced by graphics and its body driven by the remote smoothing.
        GameObject robot = players.GetMachineObject(rival);
        Assert.True(players.HasMachine(rival));
        Assert.Equal("rival", players.GetPlayerName(rival));
        Assert.True(players.IsEnemy(rival));
        Assert.True(robot.activeInHierarchy);
        Assert.Equal(new Vector3(0f, 0f, 30f), players.GetParts(rival)[0].rigidbody.transform.localPosition);
        Assert.Null(robot.GetComponentInChildren<CubeWheel>());
        Assert.NotNull(robot.GetComponentInChildren<IndependentWheelGraphics>());
        Assert.NotNull(robot.GetComponentInChildren<RemoteMachineTicker>());
        Assert.NotEqual(players.GetMachineObject(players.GetLocalPlayerId()), robot);
        // Its body carries its name label; the local robot has none.
        Assert.Equal("Rover", players.GetParts(rival)[0].rigidbody.GetComponentInChildren<UILabel>().text);
        Assert.Null(players.GetMachineObject(players.GetLocalPlayerId()).GetComponentInChildren<UILabel>());
    }

    // The state the server relays of a remote robot (RPC ReceiveData on the network view holder):
    // its id, then its body at the given point and time.
    static void SendSnapshot(ChunkRepository players, int machineId, Vector3 position, float time)
    {
        MachineState state = new MachineState(players.GetParts(machineId), Vector3.zero, position, time);
        state.Physics.position = position;
        byte[] bytes = state.Serialize();
        byte[] packet = new byte[bytes.Length + 1];
        packet[0] = (byte)machineId;
        bytes.CopyTo(packet, 1);
        NetworkViewHolder.GetInstance().GetComponent<NetworkView>().RPC("ReceiveData", RPCMode.All, packet);
        Scenes.RunFrames(1);
    }

    [Fact]
    public void ARemoteRobotMovesSmoothlyToWhereItsSnapshotsPutIt()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        int rival = SpawnRival(battle, new Vector3(0f, 0f, 30f));

        SendSnapshot(players, rival, new Vector3(0f, 0f, 60f), 1f);
        SendSnapshot(players, rival, new Vector3(0f, 0f, 61f), 1.1f);
        SendSnapshot(players, rival, new Vector3(0f, 0f, 62f), 1.2f);

        // The snapshots are in its movement history; over the next frames the smoothing carries the
        // robot from where it was placed to where they put it.
        PlayerHistoryBuffer<MovementSnapshot> history = battle.Build<SessionMachines>().GetMovementHistory(rival);
        Assert.Equal(1.2f, history.GetFrame(history.GetLastWriteIndex()).timeStamp);
        Scenes.RunFrames(60);
        Assert.InRange(players.GetParts(rival)[0].rigidbody.position.z, 59f, 64f);
    }

    [Fact]
    public void TheServersInputSnapshotDrivesTheRemoteRobotsControlsButNotTheLocalOnes()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        int rival = SpawnRival(battle, new Vector3(0f, 0f, 30f));
        OrientationStore inputs = new OrientationStore();
        inputs.Orientations[players.GetLocalPlayerId()] = new OrientationStore.OrientationState { rotationX = 0.9f };
        inputs.Orientations[rival] = new OrientationStore.OrientationState { rotationX = 0.5f, rotationY = -1f, isActive = true };

        Server(battle).SendPayload(NetworkEvents.NetworkEvent.OnServerReceivedInputChange, inputs);

        // The remote robot's controls and input history take its entry; the local robot has neither.
        MachineInputWrapperRemoteClient controls = players.GetMachineObject(rival).GetComponentInChildren<MachineInputWrapperRemoteClient>();
        Assert.Equal(0.5f, controls.horizontalAxis);
        Assert.Equal(-1f, controls.forwardAxis);
        Assert.True(controls.moveDown);
        Assert.Equal(1, battle.Build<SessionMachines>().GetInputHistory(rival).GetFilledCount());
        Assert.Null(battle.Build<SessionMachines>().GetInputHistory(players.GetLocalPlayerId()));
    }

    [Fact]
    public void APlayerWhoLeavesIsTakenOutOfTheBattle()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        int rival = SpawnRival(battle, new Vector3(0f, 0f, 30f));
        GameObject robot = players.GetMachineObject(rival);

        Server(battle).SendData(NetworkEvents.NetworkEvent.ClientUnregistered, 0, new IntPayload(rival));
        Scenes.RunFrames(1);

        // Its robot explodes; it, its name, histories and smoothing are gone; the local player stays.
        Assert.True(robot == null);
        Assert.DoesNotContain(rival, players.GetPlayerIDs());
        Assert.Null(players.GetPlayerName(rival));
        Assert.Null(battle.Build<SessionMachines>().GetInputHistory(rival));
        Assert.False(battle.Build<MachineLookup>().HasMachine(rival));
        Assert.NotNull(players.GetMachineObject(players.GetLocalPlayerId()));
    }

    [Fact]
    public void HoldingTheSpotButtonOnAnEnemyInViewSpotsItOnce()
    {
        IContainer battle = BattleJobTests.Battle();
        int rival = SpawnRival(battle, new Vector3(0f, 0f, 30f));
        List<int> spotted = new List<int>();
        battle.Build<EnemySpotter>().AddSpottedListener(spotted.Add);

        // The spot button held for ten frames with the rival ahead: spotted once, the next spot only
        // after the 5 s cooldown.
        Program.Feed("button -62489169 down");
        Scenes.RunFrames(10);
        Program.Feed("button -62489169 up");

        Assert.Equal(new[] { rival }, spotted);
    }

    [Fact]
    public void ThePingOfARemoteRobotSetsHowLongItsSmoothingFades()
    {
        IContainer battle = BattleJobTests.Battle();
        int rival = SpawnRival(battle, new Vector3(0f, 0f, 30f));

        // Sent back by the server 0.4 s after the client stamped it: 0.2 s each way.
        Server(battle).SendData(NetworkEvents.NetworkEvent.SetClientPing, 0, new PackedPlayerState(Time.time - 0.4f, rival));

        IMachineUpdater body = battle.Build<MachineLookup>().GetMachineData(rival);
        Assert.Equal(0.4f, (float)typeof(LagCompensatedBody).GetField("fadingTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(body), 3);
    }

    [Fact]
    public void TheLocalRobotsSpawnRecordsTheBattlesEntryWithTheServer()
    {
        // room.json answers the entry record (RecordEnterGameService): no error.
        BattleJobTests.Battle();
        Assert.False(ErrorShown());

        // A server that refuses it: the error window shows.
        string room = Path.Combine(Path.GetTempPath(), "no-entry-record-room.json");
        File.WriteAllText(room, File.ReadAllText(Multiplayer.RoomFile).Replace("\"-62464575\": {", "\"refused\": {"));
        Multiplayer.RoomFile = room;
        Scenes.Battle();
        Assert.True(ErrorShown());
    }

    // The local player's shot, as the client sends it, that destroys the target's cube of a type.
    internal static void Shoot(IContainer battle, int target, CubeTypeID type)
    {
        ChunkRepository players = battle.Build<ChunkRepository>();
        foreach (Cube cube in players.GetChunkStorage(target).GetCubeSet())
            if (cube.GetData().cubeType == type)
            {
                List<DamageEntry> hits = new List<DamageEntry> { new DamageEntry { targetId = target, gridLocation = cube.Position, damage = 100000 } };
                battle.Build<EventDispatcher2>().HandlePayload(NetworkEvents.NetworkEvent.FireWeapon, new WeaponData(Vector3.zero, Vector3.forward, Vector3.zero, players.GetLocalPlayerId(), cube.Position, hits, 0f));
                return;
            }
    }

    [Fact]
    public void EnemyCubesTheLocalPlayerDestroysAreUploadedTenSecondsLaterAndALevelGainedShowsThePopup()
    {
        // A player at level 3 whose RP earned in all (450) has reached level 4's 400.
        string room = Path.Combine(Path.GetTempPath(), "level-up-room.json");
        BattleJobTests.Battle();
        File.WriteAllText(room, File.ReadAllText(Multiplayer.RoomFile).Replace("\"values\": [ 350 ]", "\"values\": [ 450 ]"));
        Multiplayer.RoomFile = room;
        IContainer battle = Scenes.Battle();
        int rival = SpawnRival(battle, new Vector3(0f, 0f, 30f));
        List<uint> earned = new List<uint>();
        battle.Build<BatchedCubeUploader>().AddUploadedListener(earned.Add);
        GameObject popup = GameObject.Find("battle/LevelUpWidget").transform.Find("Panel").gameObject;
        Assert.False(popup.activeSelf);

        Shoot(battle, rival, new CubeTypeID(4));

        // Sent after 10 s (frames of 0.02 s); the practice battle's answer earns no RP.
        Scenes.RunFrames(450);
        Assert.Empty(earned);
        Scenes.RunFrames(60);
        Assert.Equal(new uint[] { 0 }, earned);

        // With it the level goes up: the popup opens with the new level, and closes a second later.
        Assert.True(popup.activeSelf);
        Assert.Equal("4", GameObject.Find("battle/LevelUpWidget/Level").GetComponent<UILabel>().text);
        Scenes.RunFrames(60);
        Assert.False(popup.activeSelf);
    }

    [Fact]
    public void KillingAnEnemyFlushesTheUploadsAndClaimsTheKillBonus()
    {
        IContainer battle = BattleJobTests.Battle();
        int rival = SpawnRival(battle, new Vector3(0f, 0f, 30f));
        List<uint> earned = new List<uint>();
        battle.Build<BatchedCubeUploader>().AddUploadedListener(earned.Add);

        Shoot(battle, rival, new CubeTypeID(CubeTypeID.DrivingSeatCubeID));
        Scenes.RunFrames(2);

        // The robot's cubes are uploaded at once and room.json grants the bonus (BonusRequest).
        Assert.Equal(new uint[] { 0 }, earned);
        Assert.False(ErrorShown());

        // A server that refuses the bonus: the error window shows.
        string room = Path.Combine(Path.GetTempPath(), "no-kill-bonus-room.json");
        File.WriteAllText(room, File.ReadAllText(Multiplayer.RoomFile).Replace("\"-62466801\": {", "\"refused\": {"));
        Multiplayer.RoomFile = room;
        battle = Scenes.Battle();
        Shoot(battle, SpawnRival(battle, new Vector3(0f, 0f, 30f)), new CubeTypeID(CubeTypeID.DrivingSeatCubeID));
        Scenes.RunFrames(2);
        Assert.True(ErrorShown());
    }

    [Fact]
    public void TheServerRelaysAPingToThePlayerAskedAndItsAnswerBackToTheAsker()
    {
        // The battle server as host starts it, with one client (id 0) that asks for its own ping.
        OnlineEventDispatcher client;
        ServerTests.Received room;
        ServerTests.ServerWithClient(out client, out room);
        ServerTests.Received asked = ServerTests.Listen<PackedPlayerState>(client, NetworkEvents.NetworkEvent.GetClientPings);
        ServerTests.Received answered = ServerTests.Listen<PackedPlayerState>(client, NetworkEvents.NetworkEvent.SetClientPing);

        client.HandlePayload(NetworkEvents.NetworkEvent.GetClientPings, new PackedPlayerState(2.5f, 0));
        Scenes.RunFrames(2);
        PackedPlayerState request = (PackedPlayerState)Assert.Single(asked.payloads);
        client.HandlePayload(NetworkEvents.NetworkEvent.SetClientPing, request);
        Scenes.RunFrames(2);

        // The answer reaches the asker (Flags) with the time it stamped.
        PackedPlayerState answer = (PackedPlayerState)Assert.Single(answered.payloads);
        Assert.Equal(2.5f, answer.Amount);
        Assert.Equal(0, answer.Flags);
    }
}
