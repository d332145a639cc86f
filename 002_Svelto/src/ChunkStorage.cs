/*
 * Contract for a grid of cells holding cubes and their objects; most queries come in pairs taking
 * either an Int3 position or a Byte3 index, and listeners receive the index and cell for blocks
 * added, removed, changed or destroyed. RefreshCubeSet re-sorts the cube set after cubes moved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal interface ChunkStorage {
    void AddBlockAddedListener(Action<Byte3, Cell> listener);
    void AddBlockRemovedListener(Action<Byte3, Cell> listener);
    void AddBlockChangedListener(Action<Byte3, Cell> listener);
    void AddBlockDestroyedListener(Action<Byte3, Cell> listener);
    void RemoveCellAddedListener(Action<Byte3, Cell> listener);
    void RemoveCellRemovedListener(Action<Byte3, Cell> listener);
    GameObject GetObjectAt(Int3 position);
    GameObject GetObjectAtIndex(Byte3 index);
    Cell GetBlockAt(Int3 position);
    Cell GetBlockAtIndex(Byte3 index);
    void PlaceBlock(Byte3 index, Cube cube, GameObject cubeObject);
    bool HasBlockAt(Int3 position);
    bool HasBlockAtIndex(Byte3 index);
    bool IsBlockFree(Int3 position);
    bool IsBlockFreeAtIndex(Byte3 index);
    bool IsInsideGrid(Byte3 index);
    Int3 GetHitPosition(RaycastHit hit, int offset);
    /// <summary>
    /// Byte3 indices and these byte arguments both limit each axis to 0 through 255.
    /// </summary>
    void SetCoordinates(byte x, byte y, byte z);
    Byte3 GetSize();
    ICollection<Cell> GetAllBlocks();
    HashSet<Cube> GetCubeSet();
    void RefreshCubeSet();
    int GetBlockCount();
    List<GameObject> GetObjects(Byte3 index, bool first, bool second);
    MachineModel GetMachine();
    void RemoveBlockAt(Int3 position);
    void RemoveBlockAtIndex(Byte3 index);
}
