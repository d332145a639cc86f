/*
 * Weapons, damage and destruction in the battle as `host battle` starts it (Scenes.Battle). No
 * other robot is in the offline battle, so a shot on the player's robot comes as the game's
 * network path delivers it: the FireWeapon event with its damage entries, sent on the battle's own
 * dispatcher, handled by the WeaponFireCommand2 that NetworkBootstrapper registers. The robot is
 * room.json's: a driving seat at (10,0,10) with a standard cube on it (health 4), a laser on that
 * and a wheel beside the seat. Another player's shot comes from a rival spawned as the server tells
 * of it (BattleRemoteTests.SpawnRival). The rail gun, plasma cannon, electroplate and radar are
 * tried on that robot with the cube in its laser's place (BattleWith). A rival's rail-gun state and
 * plasma shot come as the server relays them (RailGunState, FireWeaponEffect).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using PlayerIOClient;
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

    // The battle with room.json's robot holding a cube of that type in its laser's place (the third
    // cube of its deflated cube list: type, then x, y, z and rotation bytes after the count), and,
    // onTop, a second one on it (a fifth cube, at (10,3,10)).
    internal static IContainer BattleWith(uint cube, bool onTop = false)
    {
        Multiplayer.RoomFile = null;
        string room = Path.Combine(Path.GetTempPath(), "WeaponTests" + cube + onTop + ".json");
        File.WriteAllText(room, File.ReadAllText(Multiplayer.RoomFile).Replace(Robot, Convert.ToBase64String(RobotWith(cube, onTop))));
        Multiplayer.RoomFile = room;
        BigDB.DataFile = null;
        return Scenes.Battle();
    }

    const string Robot = "Y2FgYLBpereXi4GL4cGC6x1cjFwMLEAxLiYuBjYgzQ0UBwA=";

    static byte[] RobotWith(uint cube, bool onTop = false)
    {
        MemoryStream cubes = new MemoryStream();
        using (DeflateStream inflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(Robot)), CompressionMode.Decompress))
            inflate.CopyTo(cubes);
        byte[] list = cubes.ToArray();
        BitConverter.GetBytes(cube).CopyTo(list, 20);
        if (onTop)
        {
            list[0] = 5;
            Array.Resize(ref list, 44);
            Array.Copy(list, 20, list, 36, 8);
            list[41] = 3;
        }
        MemoryStream packed = new MemoryStream();
        using (DeflateStream deflate = new DeflateStream(packed, CompressionMode.Compress))
            deflate.Write(list, 0, list.Length);
        return packed.ToArray();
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
    public void TwoEntriesOfOneShotOnTheSameCubeThatTogetherDestroyItCutItOff()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        int robot = players.GetLocalPlayerId();
        ChunkStorage cubes = players.GetChunkStorage(robot);

        // A direct hit and its splash on the standard cube (health 4): together its whole health.
        List<DamageEntry> items = new List<DamageEntry> { new DamageEntry { targetId = robot, gridLocation = Chassis, damage = 1 }, new DamageEntry { targetId = robot, gridLocation = Chassis, damage = 3, isSplash = true } };
        battle.Build<EventDispatcher2>().HandlePayload(NetworkEvents.NetworkEvent.FireWeapon, new WeaponData(Vector3.zero, Vector3.forward, Vector3.zero, 7, default(Byte3), items, 1f));
        Program.Feed("frames 3");

        Assert.Null(cubes.GetBlockAtIndex(Chassis));
        Assert.Equal(2, cubes.GetBlockCount());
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

    // The rival's (SpawnRival: id 1, 30 units down z) shot on the robot's standard cube as the server
    // relays it: FireWeapon from the rival's laser, above the standard cube of its robot.
    static int RivalHit(IContainer battle, int robot)
    {
        int rival = BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        Program.Feed("frames 1");
        List<DamageEntry> items = new List<DamageEntry> { new DamageEntry { targetId = robot, gridLocation = Chassis, damage = 1 } };
        battle.Build<EventDispatcher2>().HandlePayload(NetworkEvents.NetworkEvent.FireWeapon, new WeaponData(Vector3.zero, Vector3.forward, Vector3.zero, rival, new Byte3(10, 2, 10), items, 1f));
        Program.Feed("frames 1");
        return rival;
    }

    [Fact]
    public void ARivalsShotShowsItsProjectileAndTheImpactOnTheCubeItHit()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        int robot = players.GetLocalPlayerId();

        RivalHit(battle, robot);

        GameObject impact = GameObject.Find("LaserImpactCube(Clone)");
        Assert.True(impact.activeInHierarchy);
        Assert.True(Vector3.Distance(players.GetChunkStorage(robot).GetObjectAtIndex(Chassis).transform.position, impact.transform.position) < 0.5f);
        Assert.True(GameObject.Find("LaserProjectile(Clone)").activeInHierarchy);
        Assert.Equal(3, players.GetChunkStorage(robot).GetBlockAtIndex(Chassis).GetCube().Health);
    }

    [Fact]
    public void ARivalsHitKnocksThePlayersRobotAwayFromTheShooter()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        int robot = players.GetLocalPlayerId();
        Rigidbody body = players.GetParts(robot)[0].rigidbody;
        // The match has started: the robot's body is no longer held kinematic.
        battle.Build<LobbyCountdown>().StopCountdown();

        RivalHit(battle, robot);

        // The laser's impact force (5) on the robot's mass (20), along the shot: down z, away from
        // the rival.
        Assert.InRange(body.velocity.z, -0.26f, -0.2f);
        Assert.NotEqual(Vector3.zero, body.angularVelocity);
    }

    [Fact]
    public void TheCrosshairFlashesOnlyWhenTheLaserHitsAnEnemyCube()
    {
        IContainer battle = BattleJobTests.Battle();
        GameObject flash = GameObject.Find("battle").transform.Find("CrosshairCubeHit").gameObject;
        Program.Feed("frames 2");

        // Fired at nothing: no flash.
        Program.Feed("axis -62489119 1");
        Program.Feed("frames 3");
        Program.Feed("axis -62489119 0");
        Assert.False(flash.activeSelf);

        // A rival where the crosshair aims: the shot hits its cube and the crosshair flashes its hit
        // sprites (not the shield's).
        Program.Feed("frames 60");
        BattleRemoteTests.SpawnRival(battle, Object.FindObjectOfType<WeaponRaycast>().targetPoint);
        Program.Feed("frames 2");
        Program.Feed("axis -62489119 1");
        Program.Feed("frames 1");
        Assert.True(flash.activeSelf);
        Assert.True(flash.transform.Find("Hit").gameObject.activeSelf);
        Assert.False(flash.transform.Find("ShieldsHit").gameObject.activeSelf);
    }

    [Fact]
    public void TheLaserHitsARivalsCubeNearTheEndOfItsRange()
    {
        IContainer battle = BattleJobTests.Battle();
        GameObject flash = GameObject.Find("battle").transform.Find("CrosshairCubeHit").gameObject;
        Program.Feed("frames 60");

        // The rival 1.85 units on along the shot past the aim's end: the shot meets its cube 24.75
        // out, and what is left of its range (25) ends one cell over in both x and z from the cell
        // struck. Still a hit: the crosshair flashes.
        Vector3 aim = Object.FindObjectOfType<WeaponRaycast>().targetPoint;
        Vector3 muzzle = Object.FindObjectOfType<InstantProjectileWeapon>().GetWeaponView().GetMuzzlePosition();
        BattleRemoteTests.SpawnRival(battle, aim + (aim - muzzle).normalized * 1.85f);
        Program.Feed("frames 2");
        Program.Feed("axis -62489119 1");
        Program.Feed("frames 1");
        Assert.True(flash.activeSelf);
    }

    [Fact]
    public void TheHitFlashFadesWhenNoFurtherShotHits()
    {
        IContainer battle = BattleJobTests.Battle();
        GameObject flash = GameObject.Find("battle").transform.Find("CrosshairCubeHit").gameObject;
        Program.Feed("frames 60");
        BattleRemoteTests.SpawnRival(battle, Object.FindObjectOfType<WeaponRaycast>().targetPoint);
        Program.Feed("frames 2");

        // One shot hits the rival: the flash shows, then fades out (0.36 s) with no further shot.
        Program.Feed("axis -62489119 1");
        Program.Feed("frames 1");
        Program.Feed("axis -62489119 0");
        Assert.True(flash.activeSelf);
        Program.Feed("frames 25");
        Assert.False(flash.activeSelf);
    }

    [Fact]
    public void ARivalsMissShowsItsProjectileAndTheMissImpact()
    {
        IContainer battle = BattleJobTests.Battle();
        int rival = BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        Program.Feed("frames 1");

        // The server tells of the rival's laser (above its standard cube) missing.
        BattleRemoteTests.Server(battle).SendData(NetworkEvents.NetworkEvent.FireMiss, 0, new ShotSnapshot(rival, new Byte3(10, 2, 10), new Vector3(5f, 0f, 10f), true, false, 1f));
        Program.Feed("frames 1");

        Assert.True(GameObject.Find("LaserProjectile(Clone)").activeInHierarchy);
        Assert.True(GameObject.Find("LaserImpactMiss(Clone)").activeInHierarchy);
    }

    [Fact]
    public void HoldingTheZoomScopesTheCameraAndCullsFarLayersAtItsFarPlaneUntilReleased()
    {
        IContainer battle = BattleJobTests.Battle();
        Camera camera = Camera.main;
        Program.Feed("frames 2");
        float cull = camera.layerCullDistances[PhysicsLayers.LayerIndexEight];

        Program.Feed("axis -62489195 1");
        Program.Feed("frames 2");
        Assert.True(battle.Build<ScopeController>().IsScoped());
        Assert.Equal(camera.farClipPlane, camera.layerCullDistances[PhysicsLayers.LayerIndexEight]);
        Assert.Equal(camera.farClipPlane, camera.layerCullDistances[PhysicsLayers.LayerIndexTen]);

        Program.Feed("axis -62489195 0");
        Program.Feed("frames 2");
        Assert.False(battle.Build<ScopeController>().IsScoped());
        Assert.Equal(cull, camera.layerCullDistances[PhysicsLayers.LayerIndexEight]);
    }

    [Fact]
    public void HoldingFireShootsTheLoneLaserOnceEveryHalfSecond()
    {
        BattleJobTests.Battle();
        int shots = 0;
        Object.FindObjectOfType<InstantProjectileWeapon>().GetWeaponView().AddFireListener(delegate { shots++; });

        // The scene's fire timing gives one laser a 0.5 s period: 2 s of frames, a shot at once and
        // one every half second after.
        Program.Feed("axis -62489119 1");
        Program.Feed("frames " + (int)(2f / Engine.FrameDelta));
        Program.Feed("axis -62489119 0");
        Assert.Equal(5, shots);
    }

    [Fact]
    public void TheRailGunChargesThenFiresWhenFireIsHeld()
    {
        BattleWith(7);
        WeaponBase rail = Object.FindObjectOfType<RailGun>().GetWeaponView();
        int shots = 0;
        rail.AddFireListener(delegate { shots++; });

        // The scene's fire timing charges a lone rail gun in 20 s: held fire does nothing until then.
        Program.Feed("axis -62489119 1");
        Program.Feed("frames 50");
        Assert.Equal(0, shots);
        Assert.Equal(ChargeState.Charging, ((IRailgun)rail).GetChargeState());

        // Charged, the held fire shoots it once; it charges again.
        Program.Feed("frames 960");
        Program.Feed("axis -62489119 0");
        Assert.Equal(1, shots);
        Assert.Equal(ChargeState.Charging, ((IRailgun)rail).GetChargeState());
    }

    [Fact]
    public void HoldingFireShootsTheLonePlasmaCannonOnceEveryTwoSeconds()
    {
        BattleWith(5);
        int shots = 0;
        Object.FindObjectOfType<PlasmaCannon>().GetWeaponView().AddFireListener(delegate { shots++; });

        // The scene's fire timing gives one plasma cannon a 2 s volley: 5 s of frames, a shot at
        // once and one every two seconds after.
        Program.Feed("axis -62489119 1");
        Program.Feed("frames " + (int)(5f / Engine.FrameDelta));
        Program.Feed("axis -62489119 0");
        Assert.Equal(3, shots);
    }

    [Fact]
    public void AnElectroplateAbsorbsHitsWithItsShieldAndRechargesItLater()
    {
        IContainer battle = BattleWith(8);
        ChunkRepository players = battle.Build<ChunkRepository>();
        int robot = players.GetLocalPlayerId();
        Byte3 plate = new Byte3(10, 2, 10);
        Cube cube = players.GetChunkStorage(robot).GetBlockAtIndex(plate).GetCube();
        int health = cube.Health;
        Assert.Equal(3, cube.GetTag());

        // Its shield (3) takes the hit: the cube keeps its health.
        Hit(battle, robot, plate, 2);
        Assert.Equal(health, cube.Health);
        Assert.Equal(1, cube.GetTag());

        // 10 s after the last hit it recharges, full 2 s later (the battle's clock is moved on).
        FieldInfo clock = typeof(MachineCatalog).GetField("LastUpdateTime", BindingFlags.Static | BindingFlags.NonPublic);
        clock.SetValue(null, ((DateTime)clock.GetValue(null)).AddSeconds(-13));
        Program.Feed("frames 1");
        Assert.Equal(3, cube.GetTag());
    }

    [Fact]
    public void ARadarSpotsAnEnemyInItsRangeAndLightsUp()
    {
        IContainer battle = BattleWith(9);
        CubeEnemyRadar radar = battle.Build<ChunkRepository>().GetMachineObject(battle.Build<ChunkRepository>().GetLocalPlayerId()).GetComponentInChildren<CubeEnemyRadar>();

        // A rival 30 units away, within the radar's range (50): on its next sweep the radar holds
        // it and lights its range lights.
        int rival = BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        Program.Feed("frames 40");
        Assert.Contains(rival, radar.GetPlayersInRangeList());
        Assert.True(radar.indicators[0].activeSelf);
    }

    [Fact]
    public void ATeamMatesRobotWithAJammerIsTakenOutWhenItLeaves()
    {
        IContainer battle = BattleWith(10);
        ChunkRepository players = battle.Build<ChunkRepository>();
        int mate = BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f), 0);
        Program.Feed("frames 1");
        GameObject robot = players.GetMachineObject(mate);
        Assert.True(players.IsAlly(mate));
        Assert.NotNull(robot.GetComponentInChildren<CubeRadarJammer>());

        // Its jammer was never tracked (an ally's); it goes with its robot.
        string printed = AudioInputTests.Printed(delegate
        {
            BattleRemoteTests.Server(battle).SendData(NetworkEvents.NetworkEvent.ClientUnregistered, 0, new IntPayload(mate));
            Program.Feed("frames 1");
        });
        Assert.True(robot == null);
        Assert.DoesNotContain("Exception", printed);
    }

    [Fact]
    public void AnEnemysJammerShotOffNoLongerHidesItFromTheRadar()
    {
        IContainer battle = BattleWith(10);
        RadarJammerTracker jammers = battle.Build<RadarJammerTracker>();
        int rival = BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        for (int i = 0; i < 600 && !jammers.IsJammed(rival); i++)
            Program.Feed("frames 1");
        Assert.True(jammers.IsJammed(rival));

        Hit(battle, rival, new Byte3(10, 2, 10), 100);
        Assert.False(jammers.IsJammed(rival));
    }

    // The rival's (SpawnRival: a copy of the robot, id 1) gun in the laser's place.
    static WeaponBase RivalsWeapon(IContainer battle)
    {
        int rival = BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        Program.Feed("frames 1");
        return battle.Build<ChunkRepository>().GetMachineObject(rival).GetComponentInChildren<BaseWeapon>().GetWeaponView();
    }

    [Fact]
    public void ARivalsRailGunShowsTheChargeStateTheServerRelays()
    {
        IContainer battle = BattleWith(7);
        IRailgun gun = (IRailgun)RivalsWeapon(battle);

        // The rival's gun charges on its own charger; the server's states (the charge start also
        // scheduled on the PlayerInventory) override it.
        foreach (ChargeState state in new[] { ChargeState.Idle, ChargeState.Charging, ChargeState.Firing })
        {
            BattleRemoteTests.Server(battle).SendData(NetworkEvents.NetworkEvent.RailGunState, 0, new CubeStateData(1, new Byte3(10, 2, 10), state));
            Program.Feed("frames 1");
            Assert.Equal(state, gun.GetChargeState());
        }
    }

    [Fact]
    public void ARivalsPlasmaShotTheServerRelaysShowsItsMuzzleFlash()
    {
        IContainer battle = BattleWith(5);
        WeaponBase cannon = RivalsWeapon(battle);

        BattleRemoteTests.Server(battle).SendData(NetworkEvents.NetworkEvent.FireWeaponEffect, 0, new BasePositionPacket(Vector3.zero, Vector3.forward, 1, new Byte3(10, 2, 10)));
        Program.Feed("frames 1");

        GameObject flash = GameObject.Find("MuzzleFlash(Clone)");
        Assert.True(flash.activeInHierarchy);
        Assert.True(Vector3.Distance(cannon.GetMuzzlePosition(), flash.transform.position) < 0.5f);
    }

    [Fact]
    public void TheServerRelaysAPlayersRailGunStateAndShotEffects()
    {
        OnlineEventDispatcher client;
        ServerTests.Received room;
        ServerTests.ServerWithClient(out client, out room);
        ServerTests.Received states = ServerTests.Listen<CubeStateData>(client, NetworkEvents.NetworkEvent.RailGunState);
        ServerTests.Received effects = ServerTests.Listen<BasePositionPacket>(client, NetworkEvents.NetworkEvent.FireWeaponEffect);

        new RailGunStateCommand { Dispatcher = client }.Chain(new CubeStateData(0, new Byte3(1, 1, 1), ChargeState.Charging)).Execute();
        new FireWeaponEffectCommand2 { NetworkService = client }.Chain(new BasePositionPacket(Vector3.zero, Vector3.forward, 0, new Byte3(1, 1, 1))).Execute();
        Scenes.RunFrames(3);

        Assert.Equal(ChargeState.Charging, ((CubeStateData)Assert.Single(states.payloads)).Kind);
        Assert.Equal(1, ((BasePositionPacket)Assert.Single(effects.payloads)).Cell.y);
    }

    [Fact]
    public void ThePlayersRailGunSendsItsChargeAndItsShot()
    {
        IContainer battle = BattleWith(7);
        ServerTests.Received states = new ServerTests.Received();
        ((NetworkEventDispatcher2)BattleRemoteTests.Server(battle)).SendCommandOf<CubeStateData>(NetworkEvents.NetworkEvent.RailGunState, states);

        // Its charge started as the battle did: charged in 20 s, it fires and charges again. A
        // rival's gun charging beside it sends nothing.
        BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        Program.Feed("axis -62489119 1");
        Program.Feed("frames 1050");

        Assert.Equal(new[] { ChargeState.Firing, ChargeState.Charging }, states.payloads.ConvertAll(s => ((CubeStateData)s).Kind));
        CubeStateData state = (CubeStateData)states.payloads[1];
        Assert.Equal(battle.Build<ChunkRepository>().GetLocalPlayerId(), state.Rank);
        Assert.Equal(new Byte3(10, 2, 10), state.Position);
    }

    [Fact]
    public void ThePlayersPlasmaShotIsSentAsItsEffect()
    {
        IContainer battle = BattleWith(5);
        ServerTests.Received effects = new ServerTests.Received();
        ((NetworkEventDispatcher2)BattleRemoteTests.Server(battle)).SendCommandOf<BasePositionPacket>(NetworkEvents.NetworkEvent.FireWeaponEffect, effects);

        Program.Feed("axis -62489119 1");
        Program.Feed("frames 1");
        Program.Feed("axis -62489119 0");

        BasePositionPacket shot = (BasePositionPacket)Assert.Single(effects.payloads);
        Assert.Equal(battle.Build<ChunkRepository>().GetLocalPlayerId(), shot.Index);
        Assert.Equal(new Byte3(10, 2, 10), shot.Cell);
    }

    [Fact]
    public void TheServerTellsARefusedShotAsAMissWhereTheShotEnded()
    {
        OnlineEventDispatcher client;
        ServerTests.Received room;
        IContainer server = ServerTests.ServerWithClient(out client, out room);
        ServerTests.Received missed = ServerTests.Listen<ShotSnapshot>(client, NetworkEvents.NetworkEvent.FireMiss);
        client.HandlePayload(NetworkEvents.NetworkEvent.RegisterNewMachine, new PlayerSnapshot(0, 0, Vector3.zero, Quaternion.identity, ServerTests.Robot(), 0, Vector3.zero));
        Scenes.RunFrames(3);
        ServerTests.Spawn(server, 1, 1, new Vector3(0f, 0f, 10f));

        // Too much damage for the laser (1): refused, and told as a miss at the shot's end (0,0,10),
        // as ShotEffectsCommand shows it, not at the hit's offset from the cube.
        List<DamageEntry> damage = new List<DamageEntry> { new DamageEntry { targetId = 1, gridLocation = new Byte3(2, 2, 2), damage = 5 } };
        new FireWeaponCommand { EventDispatcher = client }.Chain(new WeaponData(Vector3.zero, new Vector3(0f, 0f, 10f), new Vector3(0.5f, 0f, 0f), 0, new Byte3(1, 1, 1), damage, 1f)).Execute();
        Scenes.RunFrames(3);

        Vector3 end = ((ShotSnapshot)Assert.Single(missed.payloads)).MissOffset;
        Assert.Equal(0f, Vector3.Distance(new Vector3(0f, 0f, 10f), end), 1);
    }

    [Fact]
    public void TwoRailGunsHeldOnFireRechargeFromTheReserveAndFireAgain()
    {
        BattleWith(7, true);
        int shots = 0;
        foreach (RailGun gun in Object.FindObjectsOfType<RailGun>())
            gun.GetWeaponView().AddFireListener(delegate { shots++; });

        // Both charge (in 20 s), one fires; the held fire then starts the reserve charge (8 s).
        string printed = AudioInputTests.Printed(delegate
        {
            Program.Feed("axis -62489119 1");
            Program.Feed("frames 1600");
        });
        Assert.Equal(2, shots);
        Assert.DoesNotContain("Exception", printed);
    }

    [Fact]
    public void ARailGunShotOffWhileTwoChargeLeavesTheOtherToChargeItsFullTime()
    {
        IContainer battle = BattleWith(7, true);
        int shots = 0;
        foreach (RailGun gun in Object.FindObjectsOfType<RailGun>())
            gun.GetWeaponView().AddFireListener(delegate { shots++; });

        // 1 s into the charge (20 s) with fire held, the top gun is shot off: the other is not
        // charged at once but keeps charging, and fires when its 20 s are up.
        Program.Feed("axis -62489119 1");
        Program.Feed("frames 50");
        Hit(battle, battle.Build<ChunkRepository>().GetLocalPlayerId(), new Byte3(10, 3, 10), 2);
        Program.Feed("frames 100");
        Assert.Equal(0, shots);
        Program.Feed("frames 900");
        Program.Feed("axis -62489119 0");
        Assert.Equal(1, shots);
    }

    [Fact]
    public void TheLasersMissIsSentAsThePointWhereTheShotEnded()
    {
        IContainer battle = BattleJobTests.Battle();
        ServerTests.Received misses = new ServerTests.Received();
        ((NetworkEventDispatcher2)BattleRemoteTests.Server(battle)).SendCommandOf<ShotSnapshot>(NetworkEvents.NetworkEvent.FireMiss, misses);
        Program.Feed("frames 2");

        // Fired at nothing: the shot ends at the laser's range (25) along the aim, and the miss sent
        // is that point, as the miss's handler (ShotEffectsCommand) reads it.
        Program.Feed("axis -62489119 1");
        Program.Feed("frames 1");
        Program.Feed("axis -62489119 0");
        Vector3 end = ((ShotSnapshot)Assert.Single(misses.payloads)).MissOffset;
        Assert.Equal(25f, Vector3.Distance(Object.FindObjectOfType<InstantProjectileWeapon>().GetWeaponView().GetMuzzlePosition(), end), 1);
    }
}
