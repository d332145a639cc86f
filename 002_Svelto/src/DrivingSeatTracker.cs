/*
 * Keeps a list of driving-seat cubes in sync with the cube storage so that callers can get the
 * transform of a seat. After framework initialisation it listens for block add and remove events
 * and registers the seats already present. Removed or destroyed seats are dropped from the list,
 * and only the first remaining seat is reported.
 */
using System.Collections.Generic;
using Svelto.Context;
using Svelto.IoC;
using UnityEngine;

internal sealed class DrivingSeatTracker : IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
	/// <summary>
	/// Only cubes whose type is DrivingSeatCubeID are kept.
	/// </summary>
	private List<Cube> mDrivingSeats = new List<Cube>();

	[Inject]
	internal ChunkStorage CubeService { private get; set; }

	public void OnFrameworkInitialized()
	{
		CubeService.AddBlockAddedListener(OnPluggedIn);
		CubeService.AddBlockRemovedListener(OnPluggedOut);
		// The listeners only see later changes, so cubes placed before initialisation are
		// registered by scanning all blocks.
		RegisterExistingCubes();
	}

	public void OnFrameworkDestroyed()
	{
		CubeService.RemoveCellAddedListener(OnPluggedIn);
		CubeService.RemoveCellRemovedListener(OnPluggedOut);
	}

	public Transform GetDrivingSeatTransform()
	{
		// Clears entries whose cube now compares equal to null, such as destroyed Unity objects,
		// before index 0 is read.
		mDrivingSeats.RemoveAll(cube => cube == null);
		// Returns null when there is no seat or no object is stored at the first seat's position.
		if (mDrivingSeats.Count > 0 && CubeService.GetObjectAtIndex(mDrivingSeats[0].Position) != null)
		{
			return CubeService.GetObjectAtIndex(mDrivingSeats[0].Position).transform;
		}
		return null;
	}

	private void OnPluggedIn(Byte3 coordinates, Cell cell)
	{
		CubeTypeID cubeType = cell.GetCube().GetData().cubeType;
		if (cubeType == CubeTypeID.DrivingSeatCubeID)
		{
			mDrivingSeats.Add(cell.GetCube());
		}
	}

	private void OnPluggedOut(Byte3 coordinates, Cell cell)
	{
		CubeTypeID cubeType = cell.GetCube().GetData().cubeType;
		// The Contains check keeps removal of an untracked seat a no-op.
		if (cubeType == CubeTypeID.DrivingSeatCubeID && mDrivingSeats.Contains(cell.GetCube()))
		{
			mDrivingSeats.Remove(cell.GetCube());
		}
	}

	private void RegisterExistingCubes()
	{
		ICollection<Cell> cells = CubeService.GetAllBlocks();
		foreach (Cell cell in cells)
		{
			// Cells without a game object are skipped in the initial scan.
			if (cell.GetGameObject() != null)
			{
				OnPluggedIn(cell.GetPosition(), cell);
			}
		}
	}
}
