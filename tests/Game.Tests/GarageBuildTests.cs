/*
 * Building a robot from cubes in the garage (JOBS area 2): one short test a job. The garage's cube
 * services are bound as MainLevel binds them; the cube catalog is filled with two small cube types
 * (the build's cube list is not part of the source), whose prefab is a 0.2 box with one part.
 * The engine stand-in makes no first material, so a cube's red tint is read from its CubeColorUpdater.
 */
using System.Collections.Generic;
using System.Reflection;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GarageBuildTests
{
    static readonly CubeTypeID Standard = new CubeTypeID(CubeTypeID.StandardCubeID);
    static readonly CubeTypeID Seat = new CubeTypeID(CubeTypeID.DrivingSeatCubeID);

    static ContextContainer Garage(float boxSize = 0.2f)
    {
        Engine.Reset();
        ContextContainer garage = new ContextContainer();
        garage.Bind<ICubeCatalog>().AsSingle<CubeCatalog>();
        garage.Bind<IEditorCubeFactory>().AsSingle<EditorCubeFactory>();
        garage.Bind<CubeRegistry>().AsSingle<DefaultCubeRegistry>();
        garage.Bind<ChunkStorage>().AsSingle<DefaultChunkStorage>();
        garage.Bind<ICubeHolder>().AsSingle<CubeSelection>();
        garage.Bind<IWeaponHitState>().AsSingle<WeaponHitState>();
        garage.Bind<IRaycastState>().AsSingle<WeaponHitState>();
        garage.Bind<WeaponHitState>().AsSingle();
        garage.Bind<CubeMoveController>().AsSingle();
        garage.Bind<DrivingSeatTracker>().AsSingle();
        garage.Bind<WrongPlacementTracker>().AsSingle();

        Dictionary<CubeTypeID, CubeTypeData> types = (Dictionary<CubeTypeID, CubeTypeData>)typeof(CubeCatalog)
            .GetField("_cubeTypes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(garage.Build<ICubeCatalog>());
        foreach (CubeTypeID type in new[] { Standard, Seat })
        {
            GameObject prefab = new GameObject("cube" + type.cubeID);
            prefab.transform.position = new Vector3(100f, 100f, 100f);
            prefab.AddComponent<BoxCollider>().size = Vector3.one * boxSize;
            prefab.AddComponent<Rigidbody>().isKinematic = true;
            GameObject part = new GameObject("part");
            part.transform.parent = prefab.transform;
            part.transform.localPosition = Vector3.zero;
            types[type] = new CubeTypeData { name = prefab.name, active = true, prefab = prefab, cubeData = new PersistentCubeData { cubeType = type } };
        }
        return garage;
    }

    static GameObject Place(ContextContainer garage, CubeTypeID type, byte x, byte y, byte z)
    {
        return garage.Build<CubeRegistry>().SpawnCube(type, CubeGeometry.ByteGridToWorld(new Byte3(x, y, z)), Quaternion.identity);
    }

    static bool ShowsError(GameObject cube)
    {
        return (bool)typeof(CubeColorUpdater).GetField("_isShowingError", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cube.GetComponent<CubeColorUpdater>());
    }

    [Fact]
    public void BuildCursorAimedAtACubeHoldsItAndAllowsPlacingBesideIt()
    {
        ContextContainer garage = Garage();
        Place(garage, Standard, 10, 10, 10);
        GameObject camera = new GameObject("camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(2.1f, 2.1f, 0.5f);
        garage.Inject(new GameObject("cursor").AddComponent<CubeRaycaster>());

        Engine.RunFrame();

        IRaycastState hover = garage.Build<IRaycastState>();
        Assert.Same(garage.Build<ChunkStorage>().GetBlockAtIndex(new Byte3(10, 10, 10)).GetCube(), hover.GetTargetCube());
        Assert.True(hover.IsHitValid());
        Assert.False(hover.IsSelectionValid());
        Assert.Equal(new Int3(10, 10, 9), garage.Build<ChunkStorage>().GetHitPosition(hover.GetHit(), 1));
    }

    [Fact]
    public void OverlappingCubesAreFlaggedAndTintedUntilOneIsRemoved()
    {
        ContextContainer garage = Garage(0.3f);
        WrongPlacementTracker tracker = garage.Build<WrongPlacementTracker>();
        GameObject first = Place(garage, Standard, 10, 10, 10);
        Place(garage, Standard, 11, 10, 10);

        Engine.RunFrame();

        Assert.True(tracker.HasWrongPlacements());
        Assert.True(ShowsError(first));

        CubeRegistry registry = garage.Build<CubeRegistry>();
        registry.UnregisterCube(garage.Build<ChunkStorage>().GetBlockAtIndex(new Byte3(11, 10, 10)).GetCube());
        Assert.False(tracker.HasWrongPlacements());
        Assert.False(ShowsError(first));
    }

    [Fact]
    public void ShiftingTheRobotMovesEveryCubeIntoTheCellsItLeaves()
    {
        ContextContainer garage = Garage();
        GameObject first = Place(garage, Seat, 10, 10, 10);
        Place(garage, Standard, 11, 10, 10);
        ChunkStorage storage = garage.Build<ChunkStorage>();

        garage.Build<CubeMoveController>().MoveCubes(new HashSet<Cube>(storage.GetCubeSet()), new Int3(1, 0, 0));

        Assert.Equal(2, storage.GetCubeSet().Count);
        Assert.Null(storage.GetBlockAtIndex(new Byte3(10, 10, 10)));
        Assert.Equal(Seat, storage.GetBlockAtIndex(new Byte3(11, 10, 10)).GetCube().GetData().cubeType);
        Assert.Equal(Standard, storage.GetBlockAtIndex(new Byte3(12, 10, 10)).GetCube().GetData().cubeType);
        Assert.Equal(CubeGeometry.ByteGridToWorld(new Byte3(11, 10, 10)), first.transform.position);
    }

    [Fact]
    public void SeatTrackerGivesThePlacedSeatForTheVictoryMarker()
    {
        ContextContainer garage = Garage();
        DrivingSeatTracker seats = garage.Build<DrivingSeatTracker>();
        garage.NotifyFrameworkInitialized();
        Assert.Null(seats.GetDrivingSeatTransform());

        GameObject seat = Place(garage, Seat, 5, 6, 7);

        Assert.Same(seat.transform, seats.GetDrivingSeatTransform());
    }

    [Fact]
    public void ClickingACubeButtonSelectsItsCube()
    {
        ContextContainer garage = Garage();
        GameObject button = new GameObject("button");
        SetCurrentCubeTypeCommand command = button.AddComponent<SetCurrentCubeTypeCommand>();
        garage.Inject(command);
        command.cube = Seat;

        GameObject.Find("button").SendMessage("OnClick");

        Assert.Equal(Seat, garage.Build<ICubeHolder>().selectedCubeID);
    }

    [Fact]
    public void PlacedCubeFliesInAndRestsInItsPlace()
    {
        Engine.Reset();
        GameObject cube = new GameObject("cube");
        GameObject part = new GameObject("part");
        part.transform.parent = cube.transform;
        part.transform.localPosition = Vector3.zero;
        CubeLaunchTween tween = part.AddComponent<CubeLaunchTween>();
        tween.WorldStartPosition = new Vector3(0f, 0f, -3f);
        tween.WorldEndPosition = Vector3.zero;
        tween.InitialUpdate();
        Assert.Equal(new Vector3(0f, 0f, -3f), part.transform.position);

        for (int i = 0; i < 20; i++)
            Engine.RunFrame();

        Assert.Equal(Vector3.zero, part.transform.position);
        Assert.Equal(Vector3.one, part.transform.localScale);
        Assert.Null(part.GetComponent<CubeLaunchTween>());
    }
}
