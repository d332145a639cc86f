/*
 * The garage's cube registry: it builds the object of each cube it registers (with the tint that
 * marks errors) and puts both in the build grid, and takes them out again, telling the added and removed listeners. Removed
 * listeners hear of a cube while it is still in the grid, so they can still find its object.
 * Placing needs a free cell in the grid beside the hit face; removing needs a cube at the hit.
 * Nothing in the garage hits or destroys a cube, so hit and destroyed listeners are only kept.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class DefaultCubeRegistry : CubeRegistry
{
    [Inject]
    internal ChunkStorage Storage { private get; set; }

    [Inject]
    internal IEditorCubeFactory CubeFactory { private get; set; }

    [Inject]
    internal ICubeCatalog CubeCatalog { private get; set; }

    private Action<Cube> onCubeAdded = delegate { };
    private Action<Cube> onCubeRemoved = delegate { };
    private Action<Cube> onCubeHit = delegate { };
    private Action<Cube> onCubeDestroyed = delegate { };

    public void AddCubeAddedListener(Action<Cube> listener)
    {
        onCubeAdded += listener;
    }

    public void AddCubeRemovedListener(Action<Cube> listener)
    {
        onCubeRemoved += listener;
    }

    public void AddCubeHitListener(Action<Cube> listener)
    {
        onCubeHit += listener;
    }

    public void AddCubeDestroyedListener(Action<Cube> listener)
    {
        onCubeDestroyed += listener;
    }

    public bool CanPlaceCube(RaycastHit hit, CubeTypeID cubeType)
    {
        return CubeCatalog.IsCubeValid(cubeType) && Storage.IsBlockFree(Storage.GetHitPosition(hit, 1));
    }

    public bool CanRemoveCube(RaycastHit hit, CubeTypeID cubeType)
    {
        return Storage.HasBlockAt(Storage.GetHitPosition(hit, 0));
    }

    public GameObject CreateCubeObject(CubeOrientationState state)
    {
        return CubeFactory.BuildStaticCube((CubeTypeID)state.Id, CubeGeometry.ByteGridToWorld(state.Position), CubeOrientationState.GetOrientation(state.Facing));
    }

    /// <summary>
    /// Registers a new cube of that type in the grid cell holding position, turned to the
    /// nearest of the 24 orientations, and returns its object.
    /// </summary>
    public GameObject SpawnCube(CubeTypeID cubeType, Vector3 position, Quaternion rotation)
    {
        TreeNode node = new TreeNode();
        Cube cube = new Cube(node, CubeCatalog.CubeTypeDataOf(cubeType).cubeData, (Byte3)CubeGeometry.WorldToGrid(position), CubeOrientationState.FindOrientationIndex(rotation));
        node.Data = cube;
        RegisterCube(cube);
        return Storage.GetObjectAtIndex(cube.Position);
    }

    public GameObject FindCubeObject(RaycastHit hit, ICubeHolder holder)
    {
        return Storage.GetObjectAt(Storage.GetHitPosition(hit, 0));
    }

    public void RegisterCube(Cube cube)
    {
        CubeOrientationState state = new CubeOrientationState();
        state.Id = cube.GetData().cubeType.cubeID;
        state.Position = cube.Position;
        state.Facing = (byte)cube.Slot;
        GameObject cubeObject = CreateCubeObject(state);
        cubeObject.AddComponent<CubeColorUpdater>();
        CubeInstance instance = cubeObject.GetComponent<CubeInstance>();
        if (instance != null)
            cube.LoadFrom(instance);
        Storage.PlaceBlock(cube.Position, cube, cubeObject);
        onCubeAdded(cube);
    }

    public void UnregisterCube(Cube cube)
    {
        onCubeRemoved(cube);
        UnregisterCubeSilently(cube);
    }

    public void UnregisterCubeSilently(Cube cube)
    {
        GameObject cubeObject = Storage.GetObjectAtIndex(cube.Position);
        Storage.RemoveBlockAtIndex(cube.Position);
        if (cubeObject != null)
            UnityEngine.Object.Destroy(cubeObject);
    }

    /// <summary>
    /// Takes every cube out without telling the removed listeners.
    /// </summary>
    public void ClearCubes()
    {
        foreach (Cube cube in new List<Cube>(Storage.GetCubeSet()))
            UnregisterCubeSilently(cube);
    }

    /// <summary>
    /// Takes every cube out, telling the removed listeners of each.
    /// </summary>
    public void ResetCubes()
    {
        foreach (Cube cube in new List<Cube>(Storage.GetCubeSet()))
            UnregisterCube(cube);
    }

    public void RefreshCubes()
    {
        Storage.RefreshCubeSet();
    }

    public void HideCubes()
    {
        foreach (Cube cube in Storage.GetCubeSet())
        {
            GameObject cubeObject = Storage.GetObjectAtIndex(cube.Position);
            if (cubeObject != null)
                cubeObject.SetActive(false);
        }
    }
}
