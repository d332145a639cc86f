/*
 * Keeps the connected flag on each cube's CubeColorUpdater in step with the cube group, depending
 * on whether a driving seat is placed. Adding a driving seat subscribes to group merge and update
 * events and marks the current group disconnected. Removing one unsubscribes and marks the group
 * connected. While subscribed, merges mark cubes connected and updates mark them disconnected. The
 * listeners are detached when the framework is destroyed.
 */
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class DrivingSeatConnectionHandler : ControllerBase, IWaitForFrameworkDestruction
{
    [Inject]
    internal CubeGroupTracker CubeGroups { private get; set; }

    [Inject]
    internal ChunkStorage Storage { private get; set; }

    public void OnDependenciesInjected()
    {
        Storage.AddBlockAddedListener(OnCellAdded);
        Storage.AddBlockRemovedListener(OnCellRemoved);
    }

    void OnCellRemoved(Byte3 location, Cell cell)
    {
        // Only driving seat cubes change the subscriptions; every other cell is ignored.
        if (cell.GetCube().GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
        {
            CubeGroups.RemoveGroupMergedListener(MarkConnected);
            CubeGroups.RemoveGroupUpdatedListener(MarkDisconnected);
            MarkConnected(CubeGroups.GetCubeGroup());
        }
    }

    void OnCellAdded(Byte3 location, Cell cell)
    {
        if (cell.GetCube().GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
        {
            CubeGroups.AddGroupMergedListener(MarkConnected);
            CubeGroups.AddGroupUpdatedListener(MarkDisconnected);
            MarkDisconnected(CubeGroups.GetCubeGroup());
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

    /// <summary>
    /// Cubes whose position has no object in storage are skipped; any object found must carry a
    /// CubeColorUpdater.
    /// </summary>
    void SetConnected(FasterList<Cube> cubes, bool isConnected)
    {
        for (int i = 0; i < cubes.Count; i++)
        {
            GameObject cubeObject = Storage.GetObjectAtIndex(cubes[i].Position);

            if (cubeObject != null)
                cubeObject.GetComponent<CubeColorUpdater>().isConnected = isConnected;
        }
    }

    public void OnFrameworkDestroyed()
    {
        CubeGroups.RemoveGroupMergedListener(MarkConnected);
        CubeGroups.RemoveGroupUpdatedListener(MarkDisconnected);
        Storage.RemoveCellAddedListener(OnCellAdded);
        Storage.RemoveCellRemovedListener(OnCellRemoved);
    }
}
