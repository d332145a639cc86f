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
        Events.__n57dc0250fce40038a5693ff9(new Action<Byte3, Cell>(OnCellAdded));
        Events.__n9cad5a4e474f5d8b1912d2f3(new Action<Byte3, Cell>(OnCellRemoved));
        CountExistingCells();
    }

    public uint GetCount(CubeTypeID cubeType)
    {
        if (counts.ContainsKey(cubeType))
            return counts[cubeType];
        return 0U;
    }

    private void OnCellAdded(Byte3 position, Cell cell)
    {
        CubeTypeID cubeType = cell.nig().dql().cubeType;
        if (!this.counts.ContainsKey(cubeType))
            this.counts[cubeType] = 0U;
        this.counts[cubeType]++;
    }

    private void OnCellRemoved(Byte3 position, Cell cell)
    {
        CubeTypeID cubeType = cell.nig().dql().cubeType;
        this.counts[cubeType]--;
    }

    private void CountExistingCells()
    {
        ICollection<Cell> cells = Events.__nb4515a6015e7ae5d21d083ec();
        foreach (Cell cell in cells)
        {
            if (cell.nid() != null)
                OnCellAdded(cell.nif(), cell);
        }
    }
}
