/*
 * Contract for the player's per-cube-type counts: how many of a type are left to place, changed by
 * adding, setting or removing a robot's cubes, and by counting one of a type placed or taken back;
 * listeners receive a cube type and an unsigned count, or hear when the counts are first ready.
 */
using System;
using System.Collections.Generic;

internal interface IGarageSlotStore {
    void AddCountChangedListener(Action<CubeTypeID, uint> listener);
    void RemoveCountChangedListener(Action<CubeTypeID, uint> listener);
    uint GetCubeCount(CubeTypeID cubeType);
    void AddCube(CubeTypeID cubeType, uint count);
    void RemoveCubes(IEnumerable<Cell> cells);
    void SetCubeCount(CubeTypeID cubeType, uint count);
    void AddCount(CubeTypeID cubeType);
    void RemoveCount(CubeTypeID cubeType);
    bool HasCube(CubeTypeID cubeType);
    void WhenReady(Action listener);
}
