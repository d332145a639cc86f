/*
 * Building a robot in the garage (JOBS area 2), driven through the garage as the host builds it
 * (Scenes.Garage): typed input, clicks and frames. The player owns 20 standard cubes, a driving
 * seat, 2 lasers and 2 plasma cannons, and the saved robot is the seat at (10, 0, 10) with a
 * standard cube on it (room.json); the cube types are the build's cube list (CubeList.txt).
 * The garage's start waits for the garage bays (LoadGarageRequest has no service yet), so Ready
 * takes its two steps that follow: the saved robot is loaded and input is unlocked.
 */
using System.Reflection;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GarageBuildGarageTests
{
    const string SelectorButton = "-62512382";
    const string RotateButton = "-62499546";
    static readonly CubeTypeID Standard = new CubeTypeID(CubeTypeID.StandardCubeID);
    static readonly CubeTypeID Seat = new CubeTypeID(CubeTypeID.DrivingSeatCubeID);

    static IContainer Ready()
    {
        PlayerIOClient.Multiplayer.RoomFile = null;
        PlayerIOClient.BigDB.DataFile = null;
        IContainer garage = Scenes.Garage();
        garage.Build<GarageController>().RemoveRobot();
        garage.Build<GarageController>().SetInteractionLocked(false);
        Scenes.RunFrames(5);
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
        GameObject.Find("garage/Camera").transform.position = new Vector3(2.1f, 0.3f, 0.5f);
        garage.Build<ICubeHolder>().selectedCubeID = Standard;
        IGarageSlotStore owned = garage.Build<IGarageSlotStore>();
        uint left = owned.GetCubeCount(Standard);

        Press("mousebutton 0");
        Assert.Equal(Standard, CubeAt(garage, 10, 1, 9).GetData().cubeType);
        Assert.Equal(left - 1, owned.GetCubeCount(Standard));
        Transform part = garage.Build<ChunkStorage>().GetObjectAtIndex(new Byte3(10, 1, 9)).transform.Find("Part");
        Assert.NotNull(part.GetComponent<CubeLaunchTween>());
        Scenes.RunFrames(20);
        Assert.Null(part.GetComponent<CubeLaunchTween>());
        Assert.Equal(CubeGeometry.ByteGridToWorld(new Byte3(10, 1, 9)), part.position);

        Press("mousebutton 1");
        Assert.Null(CubeAt(garage, 10, 1, 9));
        Assert.Equal(left, owned.GetCubeCount(Standard));

        int rotation = garage.Build<ICubeHolder>().currentRotation;
        Press("button " + RotateButton);
        Assert.Equal((rotation + 1) % 24, garage.Build<ICubeHolder>().currentRotation);
    }

    static void AimAt(float x, float y, float z, Vector3 direction)
    {
        Transform camera = GameObject.Find("garage/Camera").transform;
        camera.position = new Vector3(x, y, z);
        camera.rotation = Quaternion.LookRotation(direction);
        Program.Feed("frames 1");
    }

    [Fact]
    public void CubesCutOffFromTheSeatAreTintedAndTheirErrorButtonClearsThemForTheLaunch()
    {
        IContainer garage = Ready();
        ICubeHolder selection = garage.Build<ICubeHolder>();
        selection.selectedCubeID = new CubeTypeID(4);
        AimAt(2.1f, 0.1f, 0.5f, Vector3.forward);
        Press("mousebutton 0");
        selection.selectedCubeID = Standard;
        AimAt(2.1f, 1.5f, 2.1f, Vector3.down);
        Press("mousebutton 0");
        Press("mousebutton 0");
        Assert.False(ShowsError(garage, 10, 3, 10));

        AimAt(2.1f, 0.5f, 0.5f, Vector3.forward);
        Press("mousebutton 1");
        Assert.Null(CubeAt(garage, 10, 2, 10));
        Assert.True(ShowsError(garage, 10, 3, 10));
        Assert.False(ShowsError(garage, 10, 0, 9));

        LaunchValidator launch = garage.Build<LaunchValidator>();
        Assert.False(launch.CanLaunch());
        GenericInfoDialogue dialogue = GameObject.Find("garage/GenericInfoDialogue").GetComponent<GenericInfoDialogue>();
        Assert.True(dialogue.isOpen);
        dialogue.shownData.onOkClicked();
        Assert.Null(CubeAt(garage, 10, 3, 10));
        Assert.True(launch.CanLaunch());
    }

    [Fact]
    public void SeatPromptShowsWhenThePlayerIsNearTheChair()
    {
        Ready();
        Transform player = GameObject.Find("garage/Player").transform;
        player.position = new Vector3(0f, 0f, -5f);
        Program.Feed("frames 1");
        Assert.Null(GameObject.Find("SeatPrompt(Clone)"));
        player.position = new Vector3(0f, 0f, -0.5f);
        Program.Feed("frames 1");
        Assert.NotNull(GameObject.Find("SeatPrompt(Clone)"));
    }
}
