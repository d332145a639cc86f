/*
 * Remote players, rewards and reports in the battle as `host battle` starts it (Scenes.Battle):
 * each job is driven by the message the client receives, sent on the battle's own network
 * dispatcher as the server would send it, and the code's own handlers do the work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BattleRemoteTests : IDisposable
{
    public void Dispose()
    {
        typeof(GameSettings).GetField("_inMenus", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
    }

    // The server's end of the battle's network events, in this process.
    internal static NetworkEventDispatcher Server(IContainer battle)
    {
        return (NetworkEventDispatcher)typeof(NetworkEventBroker).GetProperty("EventDispatcher").GetValue(battle.Build<EventDispatcher2>());
    }

    // A second player, "rival" (id 1), in the room with the local player's robot on the other team
    // (1), told to the client as the server tells a player who joins of a robot already there.
    internal static int SpawnRival(IContainer battle, Vector3 position)
    {
        using (BinaryReader local = new BinaryReader(new MemoryStream(MachineCatalog.GetAll()[0].Serialize())))
        using (MemoryStream bytes = new MemoryStream())
        using (BinaryWriter rival = new BinaryWriter(bytes))
        {
            local.ReadString();
            rival.Write("rival");
            rival.Write(local.ReadBytes((int)local.BaseStream.Length));
            MachineCatalog.Register(new MachineDefinition(bytes.ToArray()));
        }
        Server(battle).SendData(NetworkEvents.NetworkEvent.RegisterExistingMachine, 0,
            new ExistingMachineInfo(new Dictionary<uint, int>(), 1, 1, position, Quaternion.identity, "rival", 2));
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
    }
}
