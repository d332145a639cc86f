/*
 * Building a robot from cubes in the garage (JOBS area 2): one short test a job. The garage's cube
 * services are bound as MainLevel binds them; the cube catalog is filled with two small cube types
 * (the build's cube list is not part of the source), whose prefab is a 0.2 box with one part. The
 * owned counts come from the Player.IO stand-in, answering from a small room file the test writes.
 * The engine stand-in makes no first material, so a cube's red tint is read from its CubeColorUpdater.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PlayerIOClient;
using Svelto.IoC;
using Svelto.ServiceLayer;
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

        Dictionary<CubeTypeID, CubeTypeData> types = (Dictionary<CubeTypeID, CubeTypeData>)typeof(CubeCatalog)
            .GetField("_cubeTypes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(garage.Build<ICubeCatalog>());
        foreach (CubeTypeID type in new[] { Standard, Seat, Laser, Plasma })
        {
            GameObject prefab = new GameObject("cube" + type.cubeID);
            prefab.transform.position = new Vector3(100f, 100f, 100f);
            prefab.AddComponent<BoxCollider>().size = Vector3.one * boxSize;
            prefab.AddComponent<Rigidbody>().isKinematic = true;
            GameObject part = new GameObject("part");
            part.transform.parent = prefab.transform;
            part.transform.localPosition = Vector3.zero;
            types[type] = new CubeTypeData { name = prefab.name, active = true, prefab = prefab, cubeData = new PersistentCubeData { cubeType = type } };
            if (type == Laser || type == Plasma)
            {
                types[type].cubeData.category = CubeCategory.Hardware;
                types[type].cubeData.weaponCategory = type == Laser ? WeaponCategory.LaserCannon : WeaponCategory.PlasmaCannon;
            }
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

    // The player owns 5 standard cubes and 1 seat: loaded through the garage's request factory.
    static IGarageSlotStore OwnedCubes(ContextContainer garage)
    {
        string room = Path.Combine(Path.GetTempPath(), "garage-build-room.json");
        File.WriteAllText(room, "{ \"replies\": { \"GetFirstDetectionModIds\": { \"type\": \"GetFirstDetectionModIds\", \"values\": [ 2, " + Standard.cubeID + ", 5, " + Seat.cubeID + ", 1 ] } } }");
        Multiplayer.RoomFile = room;
        MainThreadCaller.Init();
        ConnectionManager.GetInstance().Authenticate("pilot", "secret", delegate(Client client) { }, delegate(PlayerIOError error) { Assert.Fail(error.Message); });
        Engine.RunFrame();
        garage.Bind<IServiceRequestFactory>().AsSingle<RelationRegistry>();
        garage.Bind<IGarageSlotStore>().AsSingle<CubeCountTracker>();
        IGarageSlotStore owned = garage.Build<IGarageSlotStore>();
        for (int i = 0; i < 6; i++)
            Engine.RunFrame();
        Multiplayer.RoomFile = null;
        return owned;
    }

    [Fact]
    public void OwnedCubeCountsLoadAndCountPlacedAndReturnedCubes()
    {
        ContextContainer garage = Garage();
        IGarageSlotStore owned = OwnedCubes(garage);
        uint heard = 0;
        owned.AddCountChangedListener((type, count) => heard = count);

        Assert.Equal(5u, owned.GetCubeCount(Standard));
        Assert.Equal(1u, owned.GetCubeCount(Seat));
        owned.AddCount(Standard);
        Assert.Equal(4u, owned.GetCubeCount(Standard));
        Assert.Equal(4u, heard);
        owned.RemoveCount(Standard);
        Assert.Equal(5u, owned.GetCubeCount(Standard));
    }

    sealed class Scene : Svelto.Context.IUnityContext
    {
        public ContextContainer container;
        public void OnFrameworkInitialized() { }
        public void OnFrameworkDestroyed() { }
        public void OnMonobehaviourAdded(MonoBehaviour component) { container.Inject(component); }
        public void OnMonobehaviourRemoved(MonoBehaviour component) { }
    }

    [Fact]
    public void CategoryTabRebuildsTheSelectorWithTheOwnedCubesOfThatCategory()
    {
        ContextContainer garage = Garage();
        Scene scene = new Scene { container = garage };
        garage.Bind<Svelto.Context.GameObjectFactory>().AsSingle(new Svelto.Context.GameObjectFactory(scene));
        garage.Bind<Svelto.Context.MonoBehaviourFactory>().AsSingle(new Svelto.Context.MonoBehaviourFactory(scene));
        garage.Bind<CategoryHolder>().AsSingle();
        garage.Build<ICubeCatalog>().CubeTypeDataOf(Seat).cubeData.category = CubeCategory.Driving;
        OwnedCubes(garage);
        // the selector panel as the scene holds it: a hidden cube button template and two tabs
        GameObject layoutObject = new GameObject("layout");
        GameObject panel = new GameObject("panel");
        panel.transform.parent = layoutObject.transform;
        panel.AddComponent<UIPanel>();
        panel.AddComponent<UISliderPanelMover>();
        GameObject widget = new GameObject("widget");
        widget.transform.parent = panel.transform;
        SelectorCubeButton button = widget.AddComponent<SelectorCubeButton>();
        button.nameLabel = widget.AddComponent<UILabel>();
        button.numberOwnesLabel = new GameObject("count").AddComponent<UILabel>();
        button.numberOwnesLabel.transform.parent = widget.transform;
        button.cubeSprite = widget.AddComponent<UISprite>();
        button.buttonRoot = widget;
        GameObject tabs = new GameObject("tabs");
        tabs.transform.parent = layoutObject.transform;
        GameObject indicator = new GameObject("indicator");
        foreach (CubeCategory category in new[] { CubeCategory.None, CubeCategory.Driving })
        {
            GameObject tab = new GameObject("tab" + category);
            tab.transform.parent = tabs.transform;
            tab.AddComponent<UICubeCategoryButton>().cubeCategory = category;
            tab.AddComponent<UIToggleButtonBroadcaster>();
            tab.AddComponent<CubeSelectorCategoryButton>().categoryIndicator = indicator;
            tab.transform.position = new Vector3(0f, category == CubeCategory.Driving ? 2f : 1f, 0f);
        }
        CubeSelectorLayout layout = layoutObject.AddComponent<CubeSelectorLayout>();
        layout.cubeWidget = widget;
        layout.panel = panel;
        layout.slider = layoutObject.AddComponent<UISlider>();
        layout.toggleButtonGroup = tabs.AddComponent<UIToggleButtonGroup>();
        layout.cubeWidgetSize = new Vector2(100f, 100f);
        garage.Inject(layout);
        Engine.RunFrame();

        GameObject.Find("layout/tabs/tabDriving").SendMessage("OnHover", true);
        GameObject.Find("layout/tabs/tabDriving").SendMessage("OnClick");
        for (int i = 0; i < 20; i++)
            Engine.RunFrame();

        Assert.Equal(CubeCategory.Driving, garage.Build<CategoryHolder>().Category);
        Assert.Equal(2f, indicator.transform.position.y, 3);
        Assert.Null(GameObject.Find("layout/panel/cube" + Standard.cubeID));
        GameObject seatButton = GameObject.Find("layout/panel/cube" + Seat.cubeID);
        Assert.Equal("1", seatButton.GetComponent<SelectorCubeButton>().numberOwnesLabel.text);
        seatButton.SendMessage("OnClick");
        Assert.Equal(Seat, garage.Build<ICubeHolder>().selectedCubeID);
    }
}
