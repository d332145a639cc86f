/*
 * Shifts a set of cubes by an offset on the grid. Cubes whose target cell is taken by a cube that
 * is not also moving, or is otherwise not free, are unregistered. All remaining cubes are lifted
 * off the grid before any is placed back, and their existing game objects are reused and moved by
 * the scaled offset. The grid's cube set is refreshed before and after the move.
 */
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class CubeMoveController : ControllerBase
{
    #region Service Locations
    [Inject]
    public ChunkStorage GridService { private get; set; }
    [Inject]
    public CubeRegistry CubeRemovalService { private get; set; }
    #endregion

    readonly FasterList<Cube> newCubeLocations = new FasterList<Cube>();
    readonly FasterList<GameObject> objectsBeingRecycled = new FasterList<GameObject>();

    public void OnDependenciesInjected()
    {
    }

    public void MoveCubes(HashSet<Cube> modifiedCubeLocations, Int3 dirtyBits)
    {
        dirtyLocations(modifiedCubeLocations, dirtyBits);
    }

    void dirtyLocations(HashSet<Cube> modifiedCubeLocations, Int3 dirtyBits)
    {
        // These lists are reused across calls, so they are cleared first.
        newCubeLocations.Clear();
        objectsBeingRecycled.Clear();

        GridService.RefreshCubeSet();

        foreach (Cube cube in modifiedCubeLocations)
        {
            Int3 newLocation = cube.Position + dirtyBits;

            // A target cell is acceptable when it is free, or when it holds a cube that is itself
            // in the moving set, because that cube will vacate it.
            if (!GridService.IsBlockFree(newLocation) && !(GridService.HasBlockAt(newLocation) && modifiedCubeLocations.Contains(GridService.GetBlockAt(newLocation).GetCube())))
            {
                // A cube would be written on top of a cube that stays, or off the grid.  We just have to delete this one entirely.
                CubeRemovalService.UnregisterCube(cube);
                continue;
            }

            newCubeLocations.Add(cube);
        }

        // Every moving cube is removed before any is placed. Doing both in one pass could
        // overwrite a neighbour that has not moved yet, e.g. two adjacent cubes shifted by one
        // along their shared axis.
        for (int i = 0; i < newCubeLocations.Count; i++)
        {
            GameObject cubeObject = GridService.GetObjectAtIndex(newCubeLocations[i].Position);
            GridService.PlaceBlock(newCubeLocations[i].Position, null, null);
            objectsBeingRecycled.Add(cubeObject);
        }

        // Index i in objectsBeingRecycled matches newCubeLocations, so each cube is placed back
        // with its own object.
        for (int i = 0; i < newCubeLocations.Count; i++)
        {
            newCubeLocations[i].Position = (Byte3)(newCubeLocations[i].Position + dirtyBits);
            objectsBeingRecycled[i].transform.position += CubeGeometry.IntToScaledVector(dirtyBits);
            GridService.PlaceBlock(newCubeLocations[i].Position, newCubeLocations[i], objectsBeingRecycled[i]);
        }

        GridService.RefreshCubeSet();
    }
}
