/*
 * Weapons, damage and destruction in the battle as `host battle` starts it (Scenes.Battle). No
 * other robot is in the offline battle, so a shot on the player's robot comes as the game's
 * network path delivers it: the FireWeapon event with its damage entries, sent on the battle's own
 * dispatcher, handled by the WeaponFireCommand2 that NetworkBootstrapper registers. The robot is
 * room.json's: a driving seat at (10,0,10) with a standard cube on it (health 4), a laser on that
 * and a wheel beside the seat.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[Collection("Engine")]
public class WeaponTests : IDisposable
{
    public void Dispose()
    {
        new BattleJobTests().Dispose();
    }

    static readonly Byte3 Seat = new Byte3(10, 0, 10), Chassis = new Byte3(10, 1, 10);

    // Another player's (7) shot that dealt the damage on the robot's cube.
    static void Hit(IContainer battle, int robot, Byte3 cube, int damage)
    {
        List<DamageEntry> items = new List<DamageEntry> { new DamageEntry { targetId = robot, gridLocation = cube, damage = damage } };
        battle.Build<EventDispatcher2>().HandlePayload(NetworkEvents.NetworkEvent.FireWeapon, new WeaponData(Vector3.zero, Vector3.forward, Vector3.zero, 7, default(Byte3), items, 1f));
        Program.Feed("frames 3");
    }

    [Fact]
    public void HitsTakeHealthFromTheCubeAndOneThatDestroysItCutsOffWhatHungFromIt()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        int robot = players.GetLocalPlayerId();
        ChunkStorage cubes = players.GetChunkStorage(robot);

        Hit(battle, robot, Chassis, 1);
        Assert.Equal(3, cubes.GetBlockAtIndex(Chassis).GetCube().Health);
        Assert.Equal(4, cubes.GetBlockCount());

        // The rest of its health: the cube goes, the laser on it falls off with it, debris shows;
        // the seat and the wheel beside it stay, and the robot with them.
        Hit(battle, robot, Chassis, 3);
        Assert.Null(cubes.GetBlockAtIndex(Chassis));
        Assert.Equal(2, cubes.GetBlockCount());
        Assert.Null(Object.FindObjectOfType<InstantProjectileWeapon>());
        Assert.NotNull(GameObject.Find("CubeDebrisSmall(Clone)"));
        Assert.True(players.HasMachine(robot));
    }

    [Fact]
    public void DestroyingTheDrivingSeatExplodesTheRobot()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        int robot = players.GetLocalPlayerId();
        GameObject machine = players.GetMachineObject(robot);

        Hit(battle, robot, Seat, 2);

        Assert.False(players.HasMachine(robot));
        Assert.True(machine == null);
        Assert.NotNull(GameObject.Find("RobotExplosion(Clone)"));
    }
}
