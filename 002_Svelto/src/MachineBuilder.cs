/*
 * Rebuilds a machine model in the editor world. Build first lays out the cube grid from the
 * model's cube map and clears the current cube group and wrong-placement records. BuildCubes then
 * creates a GameObject for each allowed cube, copies its state into the matching grid cell and
 * places it in the chunk storage. The unconnected cubes and the driving seat found along the way
 * are handed to the group tracker at the end.
 */
using Svelto.DataStructures;
using UnityEngine;

internal sealed class MachineBuilder
{
    private ChunkStorage          _context;
    private ICubeCatalog          _cubeCatalog;
    private IEditorCubeFactory    _editorCubeFactory;
    private IGarageSlotStore      _cubeTypeRules;
    private CubeTypeDatabase      _cubeDepot;
    private CubeGroupTracker      _shipBuilder;
    private WrongPlacementTracker _collisionRegistry;

    [Svelto.IoC.Inject]
    internal ChunkStorage Context { private get { return _context; } set { _context = value; } }

    [Svelto.IoC.Inject]
    internal ICubeCatalog CubeCatalog { private get { return _cubeCatalog; } set { _cubeCatalog = value; } }

    [Svelto.IoC.Inject]
    internal IEditorCubeFactory EditorCubeFactory { private get { return _editorCubeFactory; } set { _editorCubeFactory = value; } }

    [Svelto.IoC.Inject]
    internal IGarageSlotStore CubeTypeRules { private get { return _cubeTypeRules; } set { _cubeTypeRules = value; } }

    [Svelto.IoC.Inject]
    internal CubeTypeDatabase CubeDepot { private get { return _cubeDepot; } set { _cubeDepot = value; } }

    [Svelto.IoC.Inject]
    internal CubeGroupTracker ShipBuilder { private get { return _shipBuilder; } set { _shipBuilder = value; } }

    [Svelto.IoC.Inject]
    internal WrongPlacementTracker CollisionRegistry { private get { return _collisionRegistry; } set { _collisionRegistry = value; } }

    public void Build(MachineModel model)
    {
        CubeGridBuilder gridBuilder = new CubeGridBuilder(null, CubeCatalog, CubeDepot);
        // The grid must exist before BuildCubes, which fetches each cube from it by position hash.
        gridBuilder.BuildGridIfReady(model.GetCubeMap(), Context);

        // Clearing here stops groups and placement errors from a previous machine from mixing with
        // this one.
        ShipBuilder.ClearGroup();
        CollisionRegistry.ClearWrongPlacements();

        BuildCubes(model.GetCubeMap(), Context, gridBuilder);
    }

    private void BuildCubes(CubeSet cubes, ChunkStorage storage, CubeGridBuilder gridBuilder)
    {
        FasterList<Cube> group = new FasterList<Cube>();
        Cube drivingSeat = null;

        foreach (CubeOrientationState state in cubes.GetCubes())
        {
            // Cubes whose type is missing from the database or not allowed by the slot store are
            // skipped and never placed.
            if (CubeDepot.HasCubeType((CubeTypeID)state.Id) && CubeTypeRules.HasCube((CubeTypeID)state.Id))
            {
                GameObject cubeObject = EditorCubeFactory.BuildStaticCube((CubeTypeID)state.Id, CubeGeometry.ByteGridToWorld(state.Position), CubeOrientationState.GetOrientation(state.Facing));
                cubeObject.AddComponent<CubeColorUpdater>();
                cubeObject.AddComponent<Mothership.CubeCollisionCheck>().Construct(CollisionRegistry);

                int positionHash = state.Position.GetHashCode();
                Cube cube = gridBuilder.GetCubeStateByHash(positionHash);
                cube.LoadFrom(cubeObject.GetComponent<CubeInstance>());

                if (!cube.IsConnected)
                {
                    group.Add(cube);
                }

                // If several driving seats exist, the last one iterated is kept; with none, null
                // is passed on.
                if (cube.GetData().cubeType.cubeID == CubeTypeID.DrivingSeatCubeID)
                {
                    drivingSeat = cube;
                }

                // MaxHealth comes from the type's GetSlots value and Health from the stored
                // state's Version.
                cube.MaxHealth = CubeDepot.GetSlots((CubeTypeID)state.Id);
                cube.Health = (int)state.Version;

                storage.PlaceBlock(state.Position, cube, cubeObject);
            }
        }

        ShipBuilder.SetCubeGroup(drivingSeat, group);
    }
}
