/*
 * Contract for per-cube-type counts and limits, changed by adding, removing, clearing, setting or
 * resetting; listeners receive a cube type and an unsigned count, or hear of resets.
 */
using System;
using System.Collections.Generic;

internal interface IGarageSlotStore {
    void AddCountChangedListener(Action<CubeTypeID, uint> listener);
    void RemoveCountChangedListener(Action<CubeTypeID, uint> listener);
    uint GetCubeCount(CubeTypeID cubeType);
    uint GetCubeLimit(CubeTypeID cubeType);
    void AddCubes(IEnumerable<Cube> cubes);
    void AddCube(CubeTypeID cubeType, uint count);
    void RemoveCube(CubeTypeID cubeType, uint count);
    void ClearCube(CubeTypeID cubeType);
    void SetCubeCount(CubeTypeID cubeType, uint count);
    void ResetCube(CubeTypeID cubeType);
    bool HasCube(CubeTypeID cubeType);
    void AddResetListener(Action listener);
}
