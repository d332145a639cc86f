/*
 * Battle flow: remote players' controls and robot name labels, through the classes the battle
 * context binds (MainSimulation's bindings), built from a container as the context builds them.
 */
using System.Collections;
using System.Collections.Generic;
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
        container.Bind<LabelUpdaterBase>().AsSingle<BattleLabelUpdater>();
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
        Engine.Reset();
        ContextContainer container = Battle();
        ChunkRepository players = container.Build<ChunkRepository>();
        GameObject robot = new GameObject("Robot");
        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        label.text = "waiting";
        IEnumerator update = container.Build<LabelUpdaterBase>().UpdateLabel(robot, label);

        Assert.True(update.MoveNext());
        Assert.Equal("waiting", label.text);

        players.SetPlayerName(7, "Rover");
        players.SetMachineObject(7, robot);
        Assert.False(update.MoveNext());
        Assert.Equal(MachineCatalog.GetDisplayName("Rover"), label.text);
    }
}
