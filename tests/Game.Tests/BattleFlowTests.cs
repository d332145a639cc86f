/*
 * Battle flow: robot name labels in the offline battle as host starts it.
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
}
