/*
 * The battle's jobs as `host battle` runs them: the garage launches a practice battle
 * (Scenes.Battle), the offline session spawns the robot, and typed input drives it. The server
 * answers from room.json: the garage's robot is a driving seat with a standard cube and a laser
 * on it and a wheel beside it; the driving tests give it a car's four wheels (Car).
 */
using System;
using System.IO;
using System.Reflection;
using PlayerIOClient;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[Collection("Engine")]
public class BattleJobTests : IDisposable
{
    // The battle leaves the menus: the next scene starts in them again, on the usual room.
    public void Dispose()
    {
        typeof(GameSettings).GetField("_inMenus", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        Multiplayer.RoomFile = null;
    }

    internal static IContainer Battle()
    {
        Multiplayer.RoomFile = null;
        BigDB.DataFile = null;
        return Scenes.Battle();
    }

    [Fact]
    public void OfflineSessionSpawnsTheLocalRobotWithItsWeapon()
    {
        ChunkRepository players = Battle().Build<ChunkRepository>();

        // The local player's robot is registered, out in the scene, its laser bound to it.
        Assert.True(players.HasLocalPlayer());
        GameObject robot = players.GetMachineObject(players.GetLocalPlayerId());
        Assert.True(robot.activeInHierarchy);
        Assert.NotNull(robot.GetComponent<PlayerWeaponRaycast>());
        Assert.Equal(players.GetLocalPlayerId(), players.GetMachineId(robot.GetComponentInChildren<InstantProjectileWeapon>().transform.root.gameObject));
    }

    [Fact]
    public void FireAxisShootsTheLaserAndAShotThatHitsNothingEndsAtItsRange()
    {
        Battle();
        Assert.Null(GameObject.Find("LaserProjectile(Clone)"));

        Program.Feed("axis -62489119 1");
        Program.Feed("frames 3");

        // A projectile flies from the muzzle; with nothing in its way, the miss effect shows at the
        // laser's range (25) from it.
        Assert.NotNull(GameObject.Find("LaserProjectile(Clone)"));
        Transform muzzle = Object.FindObjectOfType<InstantProjectileWeapon>().Effects.MuzzleFlashLocation;
        Assert.Equal(25f, Vector3.Distance(muzzle.position, GameObject.Find("-62521081").transform.position), 1);
        Program.Feed("axis -62489119 0");
    }

    [Fact]
    public void LaserTurretTurnsTowardWhereTheCameraAims()
    {
        Battle();
        InstantProjectileWeapon laser = Object.FindObjectOfType<InstantProjectileWeapon>();
        WeaponRaycast aim = laser.transform.root.GetComponent<WeaponRaycast>();

        Camera.main.transform.rotation = Quaternion.Euler(0f, 60f, 0f);
        Program.Feed("frames 30");

        // The barrel points at the point aimed at, the turret turned about its upright axis.
        Vector3 toAim = (aim.targetPoint - laser.VerticalTransform.position).normalized;
        Assert.True(Vector3.Dot(laser.VerticalTransform.forward, toAim) > 0.99f);
        Assert.InRange(laser.HorizontalTransform.localRotation.eulerAngles.y, 30f, 90f);
    }

    // The battle with a car for the garage's robot: the seat with two standard cubes before and
    // behind it, a wheel at each of their sides, the standard cube and laser on the seat, a HAR
    // booster at the back.
    static IContainer Car()
    {
        string room = Path.Combine(Path.GetTempPath(), "car-room.json");
        File.WriteAllText(room, File.ReadAllText(Multiplayer.RoomFile).Replace("Y2FgYLBpereXi4GL4cGC6x1cjFwMLEAxLiYuBjYgzQ0UBwA=", "42JgYLBpereXi4GL4cGC6x1cjFwMLEAxLiYon4ETSnMzsAHFOYEQRHNDaU6oODcQ8oD0MXAwAAA="));
        Multiplayer.RoomFile = room;
        BigDB.DataFile = null;
        return Scenes.Battle();
    }

    [Fact]
    public void ForwardAxisDrivesTheRobotAlongTheGroundAndItsWheelBrakesItWhenReleased()
    {
        ChunkRepository players = Car().Build<ChunkRepository>();
        GameObject robot = players.GetMachineObject(players.GetLocalPlayerId());
        Rigidbody body = robot.GetComponentInChildren<Rigidbody>();
        WheelCollider wheel = robot.GetComponentInChildren<WheelCollider>();
        Program.Feed("frames 30");
        Vector3 start = body.position;

        // The wheel's motor turns once the robot's wheels are weighed (a second in): the robot
        // rolls forward on the terrain, its wheel on the ground.
        Program.Feed("axis -62489303 1");
        Program.Feed("frames 60");
        WheelHit hit;
        Assert.True(Vector3.Dot(body.position - start, robot.transform.forward) > 2f);
        Assert.Equal(start.y, body.position.y, 2);
        Assert.True(wheel.GetGroundHit(out hit) && hit.collider is TerrainCollider);

        // Released, the rolling brake stops it.
        Program.Feed("axis -62489303 0");
        Program.Feed("frames 30");
        Assert.Equal(0f, wheel.motorTorque);
        Assert.Equal(0f, body.velocity.magnitude, 2);
    }

    [Fact]
    public void SteeringAxisTurnsTheDrivingRobotTheWayTyped()
    {
        ChunkRepository players = Car().Build<ChunkRepository>();
        Transform robot = players.GetMachineObject(players.GetLocalPlayerId()).GetComponentInChildren<Rigidbody>().transform;
        Program.Feed("frames 30");

        // Its front wheels steer right, its rear ones left: it turns right about its upright axis.
        Program.Feed("axis -62489303 1");
        Program.Feed("axis -62489288 1");
        Program.Feed("frames 25");
        Program.Feed("axis -62489303 0");
        Program.Feed("axis -62489288 0");
        Assert.InRange(robot.eulerAngles.y, 10f, 90f);
        Assert.Equal(0f, Vector3.Angle(robot.up, Vector3.up), 1);
    }

    [Fact]
    public void HarButtonLetGoBoostsTheRobotUpAndBack()
    {
        ChunkRepository players = Car().Build<ChunkRepository>();
        Rigidbody body = players.GetMachineObject(players.GetLocalPlayerId()).GetComponentInChildren<Rigidbody>();
        Program.Feed("frames 30");
        Vector3 start = body.position;

        // Pressed, it charges; let go, its impulse throws the robot up and backward.
        Program.Feed("button -62489152 down");
        Program.Feed("frames 5");
        Assert.Equal(start, body.position);
        Program.Feed("button -62489152 up");
        Program.Feed("frames 5");
        Assert.True(body.position.y > start.y + 0.2f);
        Assert.True(body.position.z < start.z - 0.1f);
    }

    [Fact]
    public void PracticeBattleFreesTheRobotAtOnceWithNoLobbyCountdown()
    {
        ChunkRepository players = Battle().Build<ChunkRepository>();
        Rigidbody body = players.GetMachineObject(players.GetLocalPlayerId()).GetComponentInChildren<Rigidbody>();
        Vector3 start = body.position;

        Program.Feed("axis -62489303 1");
        Program.Feed("frames 10");

        // The body is under physics from the spawn: gravity brings it down to the ground.
        Assert.False(body.isKinematic);
        Assert.True(body.position.y < start.y - 0.1f);
        Program.Feed("axis -62489303 0");
    }

    [Fact]
    public void DrivingInputSenderSendsTheRobotsInputOnlyWhenItChanges()
    {
        // The online battle's input sender (MainSimulation adds it online) on this battle's robot,
        // sending to a server's dispatcher as the one-process battle does.
        IContainer battle = Battle();
        NetworkEventDispatcher2 server = new NetworkEventDispatcher2();
        ServerTests.Received received = new ServerTests.Received();
        server.SendCommandOf<InputStatePacket>(NetworkEvents.NetworkEvent.OnPlayerInputChanged, received);
        CharacterInputSender sender = battle.Inject(new CharacterInputSender());
        sender.eventDispatcher = new NetworkEventBroker { EventDispatcher = server };
        InputCharacterData input = new InputCharacterData();
        input.Set(CharacterInputAxis.VERTICAL, 0.5f);

        sender.HandleCharacterInput(input);
        Program.Feed("frames 10");
        sender.HandleCharacterInput(input);

        // One packet: the local robot's throttle as it was, lights on; the same input again sends nothing.
        InputStatePacket packet = (InputStatePacket)Assert.Single(received.payloads);
        Assert.Equal(battle.Build<ChunkRepository>().GetLocalPlayerId(), packet.Mode);
        Assert.Equal(0.5f, packet.Inputs.MaxDistance);
        Assert.True(packet.Inputs.IsVisible);
    }

    [Fact]
    public void AMindMadeForARobotFollowsAFreePathAndFiresAtThePlayersRobotInRange()
    {
        IContainer battle = Battle();
        int rival = BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        Scenes.RunFrames(1);
        GameObject body = battle.Build<ChunkRepository>().GetMachineObject(rival).GetComponentInChildren<Rigidbody>().gameObject;
        // A path of two nodes ahead and to the right of the robot, as the scene would hold it.
        PathController path = battle.Inject(new GameObject("Path").AddComponent<PathController>());
        path.nodes = new PathNode[] { new GameObject("Node").AddComponent<PathNode>(), new GameObject("Node").AddComponent<PathNode>() };
        path.nodes[0].transform.position = new Vector3(20f, 0f, 50f);
        path.nodes[1].transform.position = new Vector3(20f, 0f, 90f);
        path.nodes[0].NextNode = path.nodes[1];
        foreach (PathNode node in path.nodes)
        {
            node.pathController = path;
            node.DestinationRadius = node.PathRadius = 2f;
        }
        AIBot bot = new AIBot { MaxSafeSpeed = 10f, ShootingInfo = new AIShootingInfo { TargetAcquisitionAngle = 180f, FollowTargetWithinRanges = 10f } };

        AIMind mind = battle.Build<AIMindManager>().CreateMindFromBot(body, null, new FasterList<Transform>(), bot, 0f, 0f, 0f);
        Scenes.RunFrames(2);

        // It heads for a node of the path, ahead and turning right; the player's robot, 30 away,
        // is out of its range until the range grows to 40.
        Assert.Equal(rival, mind.aiIndex);
        Assert.Contains(mind.nextPathNode, path.nodes);
        Assert.Equal(1f, mind.forwardAxis);
        Assert.Equal(1f, mind.horizontalAxis);
        Assert.Equal(0f, mind.fire1);
        bot.ShootingInfo.FollowTargetWithinRanges = 40f;
        Scenes.RunFrames(1);
        Assert.Equal(1f, mind.fire1);
        Assert.True(battle.Build<AIMindManager>().ContainsMind(rival));
    }

    [Fact]
    public void InverseSineCurveFallsFromOneToZeroOverItsRange()
    {
        Assert.Equal(1f, CurveEvaluator.Evaluate(0f, 2f, InterpollationCurve.InverseSine));
        Assert.Equal(0.7071f, CurveEvaluator.Evaluate(1f, 2f, InterpollationCurve.InverseSine), 3);
        Assert.Equal(0f, CurveEvaluator.Evaluate(2f, 2f, InterpollationCurve.InverseSine), 5);
    }

    [Fact]
    public void LightButtonTogglesTheRobotsHeadlightsOncePerPress()
    {
        IContainer battle = Battle();
        MachineLightController lights = battle.Build<MachineLightController>();
        int robot = battle.Build<ChunkRepository>().GetLocalPlayerId();
        Assert.True(lights.IsLightOn(robot));

        Program.Feed("button -62489098 down");
        Program.Feed("frames 5");
        Assert.False(lights.IsLightOn(robot));
        Program.Feed("button -62489098 up");
        Program.Feed("button -62489098 down");
        Program.Feed("button -62489098 up");

        Assert.True(lights.IsLightOn(robot));
    }

    [Fact]
    public void NitroOpensTheExitPlanetDialogWhoseTeleportExplodesTheRobotAndSwitchesBackToTheGarage()
    {
        IContainer battle = Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        GameObject robot = players.GetMachineObject(players.GetLocalPlayerId()).transform.root.gameObject;

        // The dialog opens on the release; cancel closes it.
        Program.Feed("button Nitro down");
        Assert.Null(GameObject.Find("ExitPlanetDialog(Clone)"));
        Program.Feed("button Nitro up");
        Program.Feed("click ExitPlanetDialog(Clone)/Cancel");
        Assert.Null(GameObject.Find("ExitPlanetDialog(Clone)"));
        Assert.True(robot != null);

        Program.Feed("button Nitro down");
        Program.Feed("button Nitro up");
        Program.Feed("click ExitPlanetDialog(Clone)/Teleport");
        Program.Feed("frames 2");

        // The robot is blown up, and once the world switch's 2 s are over the host builds the
        // garage in the battle's place.
        Assert.True(robot == null);
        Assert.False(GameSettings.inMenus);
        Program.Feed("frames 100");
        Assert.True(GameSettings.inMenus);
        Assert.Null(GameObject.Find("battle"));
        Assert.NotNull(GameObject.Find("garage"));
    }

    [Fact]
    public void PauseButtonOpensTheSinglePlayerPauseMenuWhoseConfirmedQuitEndsTheProgram()
    {
        IContainer battle = Battle();

        Program.Feed("button -62495729 down");
        Program.Feed("button -62495729 up");

        // The pause menu's widget, hidden in the scene, shows the single-player menu.
        PauseMenuWidget widget = GameObject.Find("battle/PauseMenuWidget").GetComponent<PauseMenuWidget>();
        Assert.Equal(MenuType.SinglePlayer, widget.menuType);
        Assert.Equal(GuiScreens.PauseMenu, battle.Build<GuiScreenManager>().GetOpenScreen());
        IPauseMenuController menu = battle.Build<IPauseMenuController>();
        menu.Clicked(ButtonType.QuitGame);
        Assert.True(widget.confirmQuitDialog.activeSelf);
        Assert.False(Engine.QuitRequested);
        menu.Clicked(ButtonType.Confirm);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ARobotWithNothingButSeatAndChassisIsNotLaunched()
    {
        // room.json with a robot of a seat and a standard cube: nothing that drives or fires.
        string room = Path.Combine(Path.GetTempPath(), "seat-and-chassis-room.json");
        File.WriteAllText(room, File.ReadAllText(Multiplayer.RoomFile).Replace("Y2FgYLBpereXi4GL4cGC6x1cjFwMLEAxLiYuBjYgzQ0UBwA=", "Y2JgYLBpereXi4GL4cGC6x1cjFwMAA=="));
        Multiplayer.RoomFile = room;
        IContainer garage = Scenes.Garage();
        HintType? hint = null;
        garage.Build<LaunchValidator>().AddHintListener(delegate (HintType shown) { hint = shown; });

        garage.Build<GuiScreenManager>().RequestScreen(GuiScreens.PracticeMode, GuiInputType.Show);
        Program.Feed("frames 30");

        Assert.Equal(HintType.DisconnectedFunctionalCubes, hint);
        Assert.True(GameSettings.inMenus);
        Assert.NotNull(GameObject.Find("garage"));
    }
}
