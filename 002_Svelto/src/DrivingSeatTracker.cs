using System.Collections.Generic;
using Svelto.Context;
using Svelto.IoC;
using UnityEngine;

internal sealed class DrivingSeatTracker : IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
	private List<Cube> mDrivingSeats = new List<Cube>();

	[Inject]
	internal ChunkStorage CubeService { private get; set; }

	public void OnFrameworkInitialized()
	{
		CubeService.__n57dc0250fce40038a5693ff9(OnPluggedIn);
		CubeService.__n9cad5a4e474f5d8b1912d2f3(OnPluggedOut);
		RegisterExistingCubes();
	}

	public void OnFrameworkDestroyed()
	{
		CubeService.__n98bcae4462e5f8d1fcbd8203(OnPluggedIn);
		CubeService.__n2ca529a66b7e181a5cc6a8f1(OnPluggedOut);
	}

	public Transform GetDrivingSeatTransform()
	{
		mDrivingSeats.RemoveAll(cube => cube == null);
		if (mDrivingSeats.Count > 0 && CubeService.__n691917750fa519d4fe8f5c1e(mDrivingSeats[0].dpz) != null)
		{
			return CubeService.__n691917750fa519d4fe8f5c1e(mDrivingSeats[0].dpz).transform;
		}
		return null;
	}

	private void OnPluggedIn(Byte3 coordinates, Cell cell)
	{
		CubeTypeID cubeType = cell.nig().dql().cubeType;
		if (cubeType == CubeTypeID.DrivingSeatCubeID)
		{
			mDrivingSeats.Add(cell.nig());
		}
	}

	private void OnPluggedOut(Byte3 coordinates, Cell cell)
	{
		CubeTypeID cubeType = cell.nig().dql().cubeType;
		if (cubeType == CubeTypeID.DrivingSeatCubeID && mDrivingSeats.Contains(cell.nig()))
		{
			mDrivingSeats.Remove(cell.nig());
		}
	}

	private void RegisterExistingCubes()
	{
		ICollection<Cell> cells = CubeService.__nb4515a6015e7ae5d21d083ec();
		foreach (Cell cell in cells)
		{
			if (cell.nid() != null)
			{
				OnPluggedIn(cell.nif(), cell);
			}
		}
	}
}
