/*
 * A machine's build grid: cells by grid index, each holding a cube and its object. A cube sits in
 * the cell at its own Position (its block) and may also fill further cells (its Positions); only
 * blocks count as cubes, are listed and reach the listeners. Placing a block tells the added
 * listeners, or the changed ones when it takes the place of another; removing one tells the
 * removed listeners, and the destroyed ones too when removed by RemoveBlockAt. Removing a block
 * clears the further cells of its cube. Int3 positions outside the grid hold nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class DefaultChunkStorage : ChunkStorage
{
    private readonly Dictionary<Byte3, Cell> cells = new Dictionary<Byte3, Cell>();
    private readonly HashSet<Cube> cubes = new HashSet<Cube>();
    private Byte3 size = Byte3.MaxValue;

    private Action<Byte3, Cell> onBlockAdded = delegate { };
    private Action<Byte3, Cell> onBlockRemoved = delegate { };
    private Action<Byte3, Cell> onBlockChanged = delegate { };
    private Action<Byte3, Cell> onBlockDestroyed = delegate { };

    public void AddBlockAddedListener(Action<Byte3, Cell> listener)
    {
        onBlockAdded += listener;
    }

    public void AddBlockRemovedListener(Action<Byte3, Cell> listener)
    {
        onBlockRemoved += listener;
    }

    public void AddBlockChangedListener(Action<Byte3, Cell> listener)
    {
        onBlockChanged += listener;
    }

    public void AddBlockDestroyedListener(Action<Byte3, Cell> listener)
    {
        onBlockDestroyed += listener;
    }

    public void RemoveCellAddedListener(Action<Byte3, Cell> listener)
    {
        onBlockAdded -= listener;
    }

    public void RemoveCellRemovedListener(Action<Byte3, Cell> listener)
    {
        onBlockRemoved -= listener;
    }

    public GameObject GetObjectAt(Int3 position)
    {
        Cell cell = GetBlockAt(position);
        return cell != null ? cell.GetGameObject() : null;
    }

    public GameObject GetObjectAtIndex(Byte3 index)
    {
        Cell cell = GetBlockAtIndex(index);
        return cell != null ? cell.GetGameObject() : null;
    }

    public Cell GetBlockAt(Int3 position)
    {
        return IsInside(position) ? GetBlockAtIndex((Byte3)position) : null;
    }

    public Cell GetBlockAtIndex(Byte3 index)
    {
        Cell cell;
        cells.TryGetValue(index, out cell);
        return cell;
    }

    /// <summary>
    /// A null cube empties the cell instead.
    /// </summary>
    public void PlaceBlock(Byte3 index, Cube cube, GameObject cubeObject)
    {
        if (cube == null)
        {
            Remove(index, false);
            return;
        }
        Cell old = GetBlockAtIndex(index);
        bool replacesBlock = old != null && old.GetPosition() == index;
        if (replacesBlock)
            cubes.Remove(old.GetCube());
        Cell cell = new Cell(cube.Position, cube, cubeObject);
        cells[index] = cell;
        if (cell.GetPosition() != index)
            return;
        cubes.Add(cube);
        if (replacesBlock)
            onBlockChanged(index, cell);
        else
            onBlockAdded(index, cell);
    }

    public bool HasBlockAt(Int3 position)
    {
        return GetBlockAt(position) != null;
    }

    public bool HasBlockAtIndex(Byte3 index)
    {
        return cells.ContainsKey(index);
    }

    public bool IsBlockFree(Int3 position)
    {
        return IsInside(position) && IsBlockFreeAtIndex((Byte3)position);
    }

    public bool IsBlockFreeAtIndex(Byte3 index)
    {
        return IsInsideGrid(index) && !cells.ContainsKey(index);
    }

    public bool IsInsideGrid(Byte3 index)
    {
        return index.x < size.x && index.y < size.y && index.z < size.z;
    }

    /// <summary>
    /// The cell the hit face belongs to for offset 0, the one just outside that face for 1, and
    /// so on along the face normal.
    /// </summary>
    public Int3 GetHitPosition(RaycastHit hit, int offset)
    {
        return CubeGeometry.WorldToGrid(hit.point + CubeGeometry.ScaleToCell(hit.normal * (offset - 0.5f)));
    }

    public void SetCoordinates(byte x, byte y, byte z)
    {
        size = new Byte3(x, y, z);
    }

    public Byte3 GetSize()
    {
        return size;
    }

    public ICollection<Cell> GetAllBlocks()
    {
        List<Cell> blocks = new List<Cell>(cubes.Count);
        foreach (KeyValuePair<Byte3, Cell> pair in cells)
        {
            if (pair.Value.GetPosition() == pair.Key)
                blocks.Add(pair.Value);
        }
        return blocks;
    }

    public HashSet<Cube> GetCubeSet()
    {
        return cubes;
    }

    /// <summary>
    /// Cubes hash by Position, so the set is rebuilt from the blocks once positions changed.
    /// </summary>
    public void RefreshCubeSet()
    {
        cubes.Clear();
        foreach (Cell block in GetAllBlocks())
            cubes.Add(block.GetCube());
    }

    public int GetBlockCount()
    {
        return cubes.Count;
    }

    /// <summary>
    /// The objects of the cube at index (first) and of the cubes on its six sides (second).
    /// </summary>
    public List<GameObject> GetObjects(Byte3 index, bool first, bool second)
    {
        List<GameObject> objects = new List<GameObject>();
        if (first && GetObjectAtIndex(index) != null)
            objects.Add(GetObjectAtIndex(index));
        for (int face = 0; second && face < CubeFaceExtensions.GetFaceCount(); face++)
        {
            GameObject neighbour = GetObjectAt(new Int3(index.x, index.y, index.z) + CubeGeometry.FaceToDirection((CubeFace)face));
            if (neighbour != null && !objects.Contains(neighbour))
                objects.Add(neighbour);
        }
        return objects;
    }

    /// <summary>
    /// A robot model of the cubes now in the grid, their Slot taken as facing.
    /// </summary>
    public MachineModel GetMachine()
    {
        MachineModel machine = new MachineModel();
        foreach (Cube cube in cubes)
        {
            CubeOrientationState state = new CubeOrientationState();
            state.Id = cube.GetData().cubeType.cubeID;
            state.Position = cube.Position;
            state.Facing = (byte)cube.Slot;
            machine.GetCubeMap().Add(state);
        }
        return machine;
    }

    public void RemoveBlockAt(Int3 position)
    {
        if (IsInside(position))
            RemoveBlockAtIndex((Byte3)position);
    }

    public void RemoveBlockAtIndex(Byte3 index)
    {
        Remove(index, true);
    }

    private void Remove(Byte3 index, bool destroyed)
    {
        Cell cell = GetBlockAtIndex(index);
        if (cell == null)
            return;
        cells.Remove(index);
        if (cell.GetPosition() != index)
            return;
        Cube cube = cell.GetCube();
        for (int i = 0; i < cube.Positions.Count; i++)
        {
            Cell part = GetBlockAtIndex(cube.Positions[i]);
            if (part != null && part.GetCube() == cube && part.GetPosition() != cube.Positions[i])
                cells.Remove(cube.Positions[i]);
        }
        cubes.Remove(cube);
        onBlockRemoved(index, cell);
        if (destroyed)
            onBlockDestroyed(index, cell);
    }

    private bool IsInside(Int3 position)
    {
        return position.x >= 0 && position.y >= 0 && position.z >= 0 && position.x < size.x && position.y < size.y && position.z < size.z;
    }
}
