/*
 * Battle flow: remote players' controls and movement, through the classes the battle context
 * binds online (MainSimulation's bindings), built from a container as the context builds them;
 * robot name labels in the offline battle as host starts it.
 */
using System.Collections;
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BattleFlowTests
{
    static ContextContainer Battle()
    {
        ContextContainer container = new ContextContainer();
        container.Bind<CommandFactory>().AsSingle<CommandFactory2>();
        container.Bind<ChunkRepository>().AsSingle();
        container.Bind<SessionMachines>().AsSingle();
        container.Bind<MachineInputBinder>().AsSingle();
        container.Bind<SnapshotReceiver>().AsSingle();
        return container;
    }

    [Fact]
    public void RemotePlayersControlsReachTheirRobotButNotTheLocalOne()
    {
        Engine.Reset();
        ContextContainer container = Battle();
        ChunkRepository players = container.Build<ChunkRepository>();
        SessionMachines machines = container.Build<SessionMachines>();
        players.SetLocalPlayerId(1);
        machines.RegisterMachine(1, new List<ChunkPart>());
        machines.RegisterMachine(2, new List<ChunkPart>());
        MachineInputWrapperRemoteClient wrapper = new GameObject("Remote").AddComponent<MachineInputWrapperRemoteClient>();
        container.Build<MachineInputBinder>().RegisterRemoteClient(2, wrapper);
        OrientationStore snapshot = new OrientationStore();
        snapshot.Orientations[1] = new OrientationStore.OrientationState { rotationX = 0.9f };
        snapshot.Orientations[2] = new OrientationStore.OrientationState { rotationX = 0.5f, rotationY = -1f, isActive = true };

        container.Build<CommandFactory>().Create<JobCommand>().Chain(snapshot).Execute();

        // The remote robot's wrapper and input history take the snapshot; the local one is skipped.
        Assert.Equal(0.5f, wrapper.horizontalAxis);
        Assert.Equal(-1f, wrapper.forwardAxis);
        Assert.True(wrapper.moveDown);
        Assert.Equal(1, machines.GetInputHistory(2).GetFilledCount());
        Assert.Equal(0, machines.GetInputHistory(1).GetFilledCount());
    }

    [Fact]
    public void RobotNameLabelWaitsForItsRobotThenShowsItsName()
    {
        // The offline battle's label updater (LabelTextUpdater) on the spawned robot.
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        label.text = "waiting";
        LabelUpdaterBase labels = battle.Build<LabelUpdaterBase>();

        IEnumerator pending = labels.UpdateLabel(new GameObject("NotARobot"), label);
        Assert.True(pending.MoveNext());
        Assert.Equal("waiting", label.text);

        IEnumerator update = labels.UpdateLabel(players.GetMachineObject(players.GetLocalPlayerId()), label);
        Assert.False(update.MoveNext());
        // The robot's name as the launch registered it (the garage gave it none: empty).
        Assert.Equal(MachineCatalog.GetAll()[0].name, label.text);
    }

    [Fact]
    public void RemoteRobotsSnapshotGoesIntoItsMovementHistory()
    {
        Engine.Reset();
        ContextContainer container = Battle();
        ChunkRepository players = container.Build<ChunkRepository>();
        SessionMachines machines = container.Build<SessionMachines>();
        players.SetLocalPlayerId(1);
        GameObject robot = new GameObject("Remote");
        players.SetMachineObject(2, robot);
        players.RegisterMachine(2);
        machines.RegisterMachine(2, new List<ChunkPart>());
        Rigidbody body = robot.AddComponent<Rigidbody>();
        body.position = new Vector3(10f, 2f, -4f);
        ChunkPart part = new ChunkPart(new FasterList<Transform>(), robot);
        part.rigidbody = body;
        byte[] state = new MachineState(new List<ChunkPart> { part }, Vector3.zero, body.position, 3f).Serialize();
        byte[] packet = new byte[state.Length + 1];
        packet[0] = 2;
        state.CopyTo(packet, 1);

        container.Build<SnapshotReceiver>().ReceiveSnapshot(packet);

        // The remote robot's history holds the received state at its time stamp.
        PlayerHistoryBuffer<MovementSnapshot> history = machines.GetMovementHistory(2);
        MovementSnapshot received = history.GetFrame(history.GetLastWriteIndex());
        Assert.Equal(1, history.GetFilledCount());
        Assert.Equal(3f, received.timeStamp);
        Assert.True(Vector3.Distance(body.position, received.stateList[0].position) < 0.1f);
    }
}
