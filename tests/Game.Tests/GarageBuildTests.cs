/*
 * The rules that building a robot rests on (JOBS area 2), on the garage's cube services bound as
 * MainLevel binds them, with the build's cube list (CubeList.txt): one weapon category and one
 * seat, overlapping cubes, shifting the robot (nothing in the garage calls it yet) and the seat
 * that the first-victory marker stands over. The engine stand-in makes no first material, so a
 * cube's red tint is read from its CubeColorUpdater.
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
    static readonly CubeTypeID Laser = new CubeTypeID(4);
    static readonly CubeTypeID Plasma = new CubeTypeID(5);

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
        garage.Bind<WeaponCategoryTracker>().AsSingle();
        garage.Bind<CubeTypeCounter>().AsSingle();

        // Standard cubes a little larger than their cell, so that neighbours overlap.
        garage.Build<ICubeCatalog>().CubeTypeDataOf(Standard).prefab.GetComponentsInChildren<BoxCollider>(true)[0].size = Vector3.one * boxSize;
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
    public void PlacementChecksAllowOneWeaponCategoryAndTellASecondSeat()
    {
        ContextContainer garage = Garage();
        WeaponCategoryTracker weapons = garage.Build<WeaponCategoryTracker>();
        CubeTypeCounter counter = garage.Build<CubeTypeCounter>();
        garage.NotifyFrameworkInitialized();
        Assert.True(weapons.CanPlace(Plasma));

        Place(garage, Laser, 10, 10, 10);
        Place(garage, Seat, 11, 10, 10);

        Assert.True(weapons.CanPlace(Laser));
        Assert.False(weapons.CanPlace(Plasma));
        Assert.True(weapons.CanPlace(Standard));
        Assert.Equal(WeaponCategory.LaserCannon, weapons.GetActiveWeaponCategory());
        Assert.Equal(1u, counter.GetCount(Seat));
        garage.Build<CubeRegistry>().UnregisterCube(garage.Build<ChunkStorage>().GetBlockAtIndex(new Byte3(10, 10, 10)).GetCube());
        Assert.True(weapons.CanPlace(Plasma));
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

}
