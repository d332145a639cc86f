/*
 * Contract for tracking cubes on a machine: listeners for cubes added, removed, hit and destroyed,
 * raycast-based checks for placing or removing a cube type, creating, spawning and finding cube
 * objects, and registering, clearing, resetting, refreshing or hiding the set. UnregisterCubeSilently
 * removes a cube without telling the removed listeners.
 */
using System;
using UnityEngine;

internal interface CubeRegistry {
    void AddCubeAddedListener(Action<Cube> listener);
    void AddCubeRemovedListener(Action<Cube> listener);
    void AddCubeHitListener(Action<Cube> listener);
    void AddCubeDestroyedListener(Action<Cube> listener);
    bool CanPlaceCube(RaycastHit hit, CubeTypeID cubeType);
    bool CanRemoveCube(RaycastHit hit, CubeTypeID cubeType);
    GameObject CreateCubeObject(CubeOrientationState state);
    GameObject SpawnCube(CubeTypeID cubeType, Vector3 position, Quaternion rotation);
    GameObject FindCubeObject(RaycastHit hit, ICubeHolder holder);
    void RegisterCube(Cube cube);
    void UnregisterCube(Cube cube);
    void UnregisterCubeSilently(Cube cube);
    void ClearCubes();
    void ResetCubes();
    void RefreshCubes();
    void HideCubes();
}
