/*
 * Building a robot in the garage (JOBS area 2), driven through the garage as the host builds it
 * (Scenes.Garage): typed input, clicks and frames. The player owns 20 standard cubes, a driving
 * seat, 2 lasers, 2 plasma cannons and 4 wheels, and the saved robot is the seat at (10, 0, 10)
 * with a standard cube and a laser on it and a wheel beside it at (11, 0, 10) (room.json); the
 * cube types are the build's cube list (CubeList.txt). Ready lets the garage's start finish (robot
 * loaded, input and shortcuts free). The cursor aims from the screen centre of the orbit camera,
 * which starts 8 units from the origin at 45 degrees round and 30 down and is turned by the mouse
 * axes (Turn); the player starts 5 units in front of the seat chair and walks by the movement axes.
 */
using System;
using System.Reflection;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GarageBuildGarageTests
{
    const string SelectorButton = "-62512382";
    const string RotateButton = "-62499546";
    const string MouseX = "-62489324", MouseY = "-62489334", Zoom = "-62489236", Forward = "-62489303";
    static readonly CubeTypeID Standard = new CubeTypeID(CubeTypeID.StandardCubeID);
    static readonly CubeTypeID Seat = new CubeTypeID(CubeTypeID.DrivingSeatCubeID);

    static IContainer Ready()
    {
        PlayerIOClient.Multiplayer.RoomFile = null;
        PlayerIOClient.BigDB.DataFile = null;
        IContainer garage = Scenes.Garage();
        Scenes.RunFrames(30);
        return garage;
    }

    static void Press(string input)
    {
        Program.Feed(input + " down");
        Program.Feed(input + " up");
    }

    static Cube CubeAt(IContainer garage, byte x, byte y, byte z)
    {
        Cell cell = garage.Build<ChunkStorage>().GetBlockAtIndex(new Byte3(x, y, z));
        return cell == null ? null : cell.GetCube();
    }

    static bool ShowsError(IContainer garage, byte x, byte y, byte z)
    {
        GameObject cube = garage.Build<ChunkStorage>().GetObjectAtIndex(new Byte3(x, y, z));
        return (bool)typeof(CubeColorUpdater).GetField("_isShowingError", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cube.GetComponent<CubeColorUpdater>());
    }

    [Fact]
    public void SelectorOpensFromItsShortcutSwitchesTabAndPicksACube()
    {
        IContainer garage = Ready();
        Press("button " + SelectorButton);
        Assert.True(GameObject.Find("garage/CubeSelector").activeSelf);

        Program.Feed("click garage/CubeSelector/Layout/Tabs/Driving");
        Assert.Equal(CubeCategory.Driving, garage.Build<CategoryHolder>().Category);
        Assert.Null(GameObject.Find("garage/CubeSelector/Layout/Panel/Standard"));
        Assert.Equal("1", GameObject.Find("garage/CubeSelector/Layout/Panel/Seat").GetComponent<SelectorCubeButton>().numberOwnesLabel.text);

        Program.Feed("click garage/CubeSelector/Layout/Panel/Seat");
        Assert.Equal(Seat, garage.Build<ICubeHolder>().selectedCubeID);
        Assert.Null(GameObject.Find("garage/CubeSelector"));
    }

    [Fact]
    public void ClicksPlaceAndRemoveTheAimedCubeAndTheRotateButtonTurnsIt()
    {
        IContainer garage = Ready();
        Assert.Equal(Seat, CubeAt(garage, 10, 0, 10).GetData().cubeType);
        Assert.Equal(new Byte3(33, 33, 33), garage.Build<ChunkStorage>().GetSize());
        AimAtTheLasersSide();
        garage.Build<ICubeHolder>().selectedCubeID = Standard;
        IGarageSlotStore owned = garage.Build<IGarageSlotStore>();
        uint left = owned.GetCubeCount(Standard);

        Press("mousebutton 0");
        Assert.Equal(Standard, CubeAt(garage, 10, 2, 11).GetData().cubeType);
        Assert.Equal(left - 1, owned.GetCubeCount(Standard));
        Transform part = garage.Build<ChunkStorage>().GetObjectAtIndex(new Byte3(10, 2, 11)).transform.Find("Part");
        Assert.NotNull(part.GetComponent<CubeLaunchTween>());
        Scenes.RunFrames(20);
        Assert.Null(part.GetComponent<CubeLaunchTween>());
        Assert.Equal(CubeGeometry.ByteGridToWorld(new Byte3(10, 2, 11)), part.position);

        Press("mousebutton 1");
        Assert.Null(CubeAt(garage, 10, 2, 11));
        Assert.Equal(left, owned.GetCubeCount(Standard));

        int rotation = garage.Build<ICubeHolder>().currentRotation;
        Press("button " + RotateButton);
        Assert.Equal((rotation + 1) % 24, garage.Build<ICubeHolder>().currentRotation);
    }

    // Turns the orbit camera for a frame by each mouse axis: the scene's 90 degrees a second over a
    // 0.02 s frame make 1.8 degrees a unit; a positive Y lowers the camera.
    static void Turn(float round, float down)
    {
        Program.Feed(FormattableString.Invariant($"axis {MouseX} {round / 1.8f}"));
        Program.Feed("axis " + MouseX + " 0");
        Program.Feed(FormattableString.Invariant($"axis {MouseY} {down / 1.8f}"));
        Program.Feed("axis " + MouseY + " 0");
    }

    // 44.1 degrees round and 10 down (the lowest): the screen centre falls on the laser's +z face.
    static void AimAtTheLasersSide()
    {
        Turn(-0.9f, 20f);
    }

    [Fact]
    public void CubesCutOffFromTheSeatAreTintedAndTheirErrorButtonClearsThemForTheLaunch()
    {
        IContainer garage = Ready();
        garage.Build<ICubeHolder>().selectedCubeID = Standard;
        AimAtTheLasersSide();
        Press("mousebutton 0");
        Assert.False(ShowsError(garage, 10, 2, 11));

        // 1.4 degrees up, the screen centre passes over the new cube onto the laser's top.
        Turn(0f, -1.4f);
        Press("mousebutton 1");
        Assert.Null(CubeAt(garage, 10, 2, 10));
        Assert.True(ShowsError(garage, 10, 2, 11));
        Assert.False(ShowsError(garage, 10, 1, 10));

        // The practice battle's launch check stops at the cut-off cube.
        Program.Feed("screen PracticeMode");
        GenericInfoDialogue dialogue = GameObject.Find("garage/GenericInfoDialogue").GetComponent<GenericInfoDialogue>();
        Assert.True(dialogue.isOpen);
        Program.Feed("click garage/GenericInfoDialogue/Confirm");
        Assert.False(dialogue.isOpen);
        Assert.Null(CubeAt(garage, 10, 2, 11));
        Assert.True(garage.Build<LaunchValidator>().CanLaunch());
    }

    [Fact]
    public void RemovingACubeOnTheSeatLeavesTheSeatsOtherCubesConnected()
    {
        IContainer garage = Ready();
        garage.Build<CubeRegistry>().UnregisterCube(CubeAt(garage, 11, 0, 10));
        Assert.False(ShowsError(garage, 10, 1, 10));
        Assert.False(ShowsError(garage, 10, 2, 10));
        Assert.True(garage.Build<LaunchValidator>().CanLaunch());
    }

    [Fact]
    public void ZoomingTheOrbitCameraOutPastTheDepotConsoleHidesItsPrompt()
    {
        Ready();
        GameObject prompt = GameObject.Find(Prefabs.DepotPrompt + "(Clone)");
        Assert.True(prompt.activeSelf);
        // The scene's 50 units a second: 8 units out in 8 frames, beyond the console's 15.
        Program.Feed("axis " + Zoom + " -1");
        Program.Feed("frames 7");
        Program.Feed("axis " + Zoom + " 0");
        Assert.Equal(16f, GameObject.Find("garage/Camera").transform.position.magnitude, 3);
        Assert.False(prompt.activeSelf);
    }

    [Fact]
    public void WalkingThePlayerUpToTheChairShowsTheSeatPrompt()
    {
        Ready();
        Assert.Null(GameObject.Find(Prefabs.SeatPrompt + "(Clone)"));
        // The scene's 10 units a second: 0.2 a frame, 11 frames from 5 units off to within the chair's 3.
        Program.Feed("axis " + Forward + " 1");
        Program.Feed("frames 11");
        Program.Feed("axis " + Forward + " 0");
        Assert.Equal(-2.8f, GameObject.Find("garage/Player").transform.position.z, 3);
        Assert.NotNull(GameObject.Find(Prefabs.SeatPrompt + "(Clone)"));
    }
}
