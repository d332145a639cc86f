using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class DrivingSeatConnectionHandler : ControllerBase, IWaitForFrameworkDestruction
{
    [Inject]
    internal CubeGroupTracker ob2 { private get; set; }

    [Inject]
    internal ChunkStorage akm2 { private get; set; }

    public void OnDependenciesInjected()
    {
        akm2.AddBlockAddedListener(OnCellAdded);
        akm2.AddBlockRemovedListener(OnCellRemoved);
    }

    void OnCellRemoved(Byte3 location, Cell cell)
    {
        if (cell.GetCube().GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
        {
            ob2.RemoveGroupMergedListener(MarkConnected);
            ob2.RemoveGroupUpdatedListener(MarkDisconnected);
            MarkConnected(ob2.GetCubeGroup());
        }
    }

    void OnCellAdded(Byte3 location, Cell cell)
    {
        if (cell.GetCube().GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
        {
            ob2.AddGroupMergedListener(MarkConnected);
            ob2.AddGroupUpdatedListener(MarkDisconnected);
            MarkDisconnected(ob2.GetCubeGroup());
        }
    }

    void MarkDisconnected(FasterList<Cube> cubes)
    {
        SetConnected(cubes, false);
    }

    void MarkConnected(FasterList<Cube> cubes)
    {
        SetConnected(cubes, true);
    }

    void SetConnected(FasterList<Cube> cubes, bool isConnected)
    {
        for (int i = 0; i < cubes.Count; i++)
        {
            GameObject cubeObject = akm2.GetObjectAtIndex(cubes[i].Position);

            if (cubeObject != null)
                cubeObject.GetComponent<CubeColorUpdater>().isConnected = isConnected;
        }
    }

    public void OnFrameworkDestroyed()
    {
        ob2.RemoveGroupMergedListener(MarkConnected);
        ob2.RemoveGroupUpdatedListener(MarkDisconnected);
        akm2.RemoveCellAddedListener(OnCellAdded);
        akm2.RemoveCellRemovedListener(OnCellRemoved);
    }
}
