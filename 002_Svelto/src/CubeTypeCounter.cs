/*
 * Keeps a running count of placed cells per cube type, driven by the block storage's add and
 * remove events. OnFrameworkInitialized subscribes to both events before counting the cells
 * already stored, and GetCount reads the tally, giving 0 for types never seen.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class CubeTypeCounter : Svelto.Context.IWaitForFrameworkInitialization
{
    private Dictionary<CubeTypeID, uint> counts = new Dictionary<CubeTypeID, uint>();

    private ChunkStorage events;

    [Inject]
    public ChunkStorage Events
    {
        private get
        {
            return events;
        }
        set
        {
            events = value;
        }
    }

    public void OnFrameworkInitialized()
    {
        Events.AddBlockAddedListener(new Action<Byte3, Cell>(OnCellAdded));
        Events.AddBlockRemovedListener(new Action<Byte3, Cell>(OnCellRemoved));
        CountExistingCells();
    }

    public uint GetCount(CubeTypeID cubeType)
    {
        if (counts.ContainsKey(cubeType))
            return counts[cubeType];
        return 0U;
    }

    /// <summary>
    /// The entry is created at 0 the first time a type appears, then incremented.
    /// </summary>
    private void OnCellAdded(Byte3 position, Cell cell)
    {
        CubeTypeID cubeType = cell.GetCube().GetData().cubeType;
        if (!this.counts.ContainsKey(cubeType))
            this.counts[cubeType] = 0U;
        this.counts[cubeType]++;
    }

    private void OnCellRemoved(Byte3 position, Cell cell)
    {
        CubeTypeID cubeType = cell.GetCube().GetData().cubeType;
        this.counts[cubeType]--;
    }

    /// <summary>
    /// Cells whose GameObject is null are skipped, so only cells with a scene object count at
    /// start.
    /// </summary>
    private void CountExistingCells()
    {
        ICollection<Cell> cells = Events.GetAllBlocks();
        foreach (Cell cell in cells)
        {
            if (cell.GetGameObject() != null)
                OnCellAdded(cell.GetPosition(), cell);
        }
    }
}
