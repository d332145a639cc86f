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
        newCubeLocations.Clear();
        objectsBeingRecycled.Clear();

        GridService.__n1a9d285abe9c34c9d1e6efb4();

        foreach (Cube cube in modifiedCubeLocations)
        {
            Int3 newLocation = cube.dpz + dirtyBits;

            if (!GridService.__n60db877c504cb3107d6e720e(newLocation))
            {
                // A cube would be written on top of an existing cube.  We just have to delete this one entirely.
                CubeRemovalService.__n37cb0d7deded548a06ae8439(cube);
                continue;
            }

            newCubeLocations.Add(cube);
        }

        for (int i = 0; i < newCubeLocations.Count; i++)
        {
            GameObject cubeObject = GridService.__n691917750fa519d4fe8f5c1e(newCubeLocations[i].dpz);
            GridService.__n0bb1f4eaec923421ebb06f42(newCubeLocations[i].dpz, null, null);
            objectsBeingRecycled.Add(cubeObject);
        }

        for (int i = 0; i < newCubeLocations.Count; i++)
        {
            newCubeLocations[i].dpz = newCubeLocations[i].dpz + dirtyBits;
            objectsBeingRecycled[i].transform.position += CubeGeometry.IntToScaledVector(dirtyBits);
            GridService.__n0bb1f4eaec923421ebb06f42(newCubeLocations[i].dpz, newCubeLocations[i], objectsBeingRecycled[i]);
        }

        GridService.__n1a9d285abe9c34c9d1e6efb4();
    }
}
