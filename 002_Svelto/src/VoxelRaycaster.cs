/*
 * Walks a straight line through a machine's voxel grid using integer 3D Bresenham stepping.
 * TryRaycastVoxel starts at a physics hit in the machine's local grid space and reports the first
 * occupied cell within the remaining range. CollectVoxelsInLine starts at a grid key and spends a
 * damage budget on each distinct cube it meets. Both step along the axis with the largest cell
 * delta and carry two error terms for the other two axes.
 */
using System.Collections.Generic;
using UnityEngine;

sealed class VoxelRaycaster
{
	/// <summary>
	/// Returns true with blockPosition taken from the first cell whose nig() is non-null. Without a
	/// body from cyr, machineUniqueID becomes -1 and machineGrid is left untouched; otherwise both
	/// are filled even when nothing is hit.
	/// </summary>
	public static bool TryRaycastVoxel(RaycastHit hit, Vector3 origin, Vector3 shootVector, float range, ChunkRepository cubeHolder, Byte3? currentGridCube, ref Byte3 blockPosition, ref int machineUniqueID, ref ChunkStorage machineGrid)
	{
		int dx, dy, dz, l, m, n;

		Rigidbody machineBody = TransformUtility.GetRigidbodyParent(hit.collider.transform);
		if (machineBody == null)
		{
			machineUniqueID = -1;
			return false;
		}

		var shootDirection = shootVector.normalized;
		GameObject machineObject = TransformUtility.FindRootGameObject(machineBody.transform);
		machineUniqueID = cubeHolder.GetMachineId(machineObject);

		//using this trick of the grid we can avoid querying floats, as float == float is slow and error prone
		//this way we can use only integers, if the grids coincide, the tracing hits the same cube
		var inverseRotation      = Quaternion.Inverse(machineBody.rotation);
		// The hit point is moved 0.02 units along the shot before rotating into the body's frame,
		// so it lies just past the struck surface and flooring lands inside the hit machine.
		var localHitPoint        = inverseRotation * (shootDirection * 0.02f + hit.point - machineBody.position);
		var hitPointNormalized   = CubeGeometry.ScaleToGrid(localHitPoint);
		var localDirectionForRay = inverseRotation * shootVector.normalized;
		machineGrid = cubeHolder.GetChunkStorage(machineUniqueID);
		// Only the range left after reaching the hit point is walked: with range 50 and the hit 20
		// away, 30 world units are scaled to grid cells.
		var rangeInGrid          = CubeGeometry.ScaleFloatToGrid(range - Vector3.Distance(origin, hit.point));
		var rangeEndInGridSpace  = hitPointNormalized + localDirectionForRay * rangeInGrid;

		var currentMachineGrid = new Int3(Mathf.FloorToInt(hitPointNormalized.x), Mathf.FloorToInt(hitPointNormalized.y), Mathf.FloorToInt(hitPointNormalized.z));
		var rangeEnd           = new Int3(Mathf.FloorToInt(rangeEndInGridSpace.x), Mathf.FloorToInt(rangeEndInGridSpace.y), Mathf.FloorToInt(rangeEndInGridSpace.z));

		dx = rangeEnd.x - currentMachineGrid.x;
		dy = rangeEnd.y - currentMachineGrid.y;
		dz = rangeEnd.z - currentMachineGrid.z;

		l = Mathf.Abs(dx);
		m = Mathf.Abs(dy);
		n = Mathf.Abs(dz);
		// Doubling the deltas keeps the error terms in integers: for delta (4,2,0), l=4, dx2=8,
		// dy2=4, and err1 starts at dy2 - l = 0.
		var dx2 = l << 1;
		var dy2 = m << 1;
		var dz2 = n << 1;

		var x_inc = dx >= 0 ? 1 : -1;
		var y_inc = dy >= 0 ? 1 : -1;
		var z_inc = dz >= 0 ? 1 : -1;

		if (l >= m && l >= n)
		{
			var err1 = dy2 - l;
			var err2 = dz2 - l;
			// Trace for delta (4,2,0) from (0,0,0): err1 is 0, 4, 0, 4 at the four checks, so the
			// tested cells are (0,0), (1,0), (2,1) and (3,1). The end cell is not tested, because
			// the loop runs l times. The grid size on this axis caps the step count, not the
			// coordinates reached.
			for (int i = 0; i < Mathf.Max(l, 1) && i < machineGrid.GetSize().x; i++)
			{
				Cell cell = machineGrid.GetBlockAt(currentMachineGrid);
				if (cell != null && cell.GetCube() != null)
				{
					blockPosition = cell.GetPosition();
					return true;
				}

				if (err1 > 0)
				{
					currentMachineGrid.y += y_inc;
					err1 -= dx2;
				}

				if (err2 > 0)
				{
					currentMachineGrid.z += z_inc;
					err2 -= dx2;
				}

				err1 += dy2;
				err2 += dz2;
				currentMachineGrid.x += x_inc;
			}
		}
		else if (m > l && m >= n)
		{
			var err1 = dx2 - m;
			var err2 = dz2 - m;
			// Same stepping with y as the dominant axis; err1 tracks x and err2 tracks z.
			for (int i = 0; i < m && i < machineGrid.GetSize().y; i++)
			{
				Cell cell = machineGrid.GetBlockAt(currentMachineGrid);
				if (cell != null && cell.GetCube() != null)
				{
					blockPosition = cell.GetPosition();
					return true;
				}

				if (err1 > 0)
				{
					currentMachineGrid.x += x_inc;
					err1 -= dy2;
				}

				if (err2 > 0)
				{
					currentMachineGrid.z += z_inc;
					err2 -= dy2;
				}

				err1 += dx2;
				err2 += dz2;
				currentMachineGrid.y += y_inc;
			}
		}
		else if (n > l && n > m)
		{
			var err1 = dx2 - n;
			var err2 = dy2 - n;
			// Same stepping with z dominant; err1 tracks x and err2 tracks y.
			for (int i = 0; i < n && i < machineGrid.GetSize().z; i++)
			{
				Cell cell = machineGrid.GetBlockAt(currentMachineGrid);
				if (cell != null && cell.GetCube() != null)
				{
					blockPosition = cell.GetPosition();
					return true;
				}

				if (err1 > 0)
				{
					currentMachineGrid.x += x_inc;
					err1 -= dz2;
				}

				if (err2 > 0)
				{
					currentMachineGrid.y += y_inc;
					err2 -= dz2;
				}

				err1 += dx2;
				err2 += dy2;
				currentMachineGrid.z += z_inc;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Walks from gridKey, truncated to integers, toward gridKey + direction * distance, so both
	/// values are in grid units. Cubes already in totalDamages, including ones the caller passed
	/// in, are skipped, so a cube reached again through another cell is not charged twice. The walk
	/// stops once the budget is spent.
	/// </summary>
	public static void CollectVoxelsInLine(VoxelGrid grid, int maxDamage, Vector3 direction, float distance, ref Dictionary<Cube, int> totalDamages)
	{
		int dx, dy, dz, l, m, n;
		int dealtDamage = 0;

		var rangeEndPosition   = new Vector3(grid.gridKey.x, grid.gridKey.y, grid.gridKey.z) + direction * distance;
		var rangeEnd           = new Int3(Mathf.FloorToInt(rangeEndPosition.x), Mathf.FloorToInt(rangeEndPosition.y), Mathf.FloorToInt(rangeEndPosition.z));
		var currentMachineGrid = new Int3((int) grid.gridKey.x, (int) grid.gridKey.y, (int) grid.gridKey.z);

		dx = rangeEnd.x - currentMachineGrid.x;
		dy = rangeEnd.y - currentMachineGrid.y;
		dz = rangeEnd.z - currentMachineGrid.z;

		l = Mathf.Abs(dx);
		m = Mathf.Abs(dy);
		n = Mathf.Abs(dz);
		var dx2 = l << 1;
		var dy2 = m << 1;
		var dz2 = n << 1;

		var x_inc = dx >= 0 ? 1 : -1;
		var y_inc = dy >= 0 ? 1 : -1;
		var z_inc = dz >= 0 ? 1 : -1;

		if (l >= m && l >= n)
		{
			var err1 = dy2 - l;
			var err2 = dz2 - l;

			var gridSize = grid.partProvider.GetSize();
			for (int i = 0, sizeX = gridSize.x; i < l && i < sizeX; i++)
			{
				var cell = grid.partProvider.GetBlockAt(currentMachineGrid);
				if (cell != null && cell.GetCube() != null && !totalDamages.ContainsKey(cell.GetCube()))
				{
					calculateDamage(cell.GetCube(), maxDamage, ref dealtDamage, ref totalDamages);
					// Exact equality is enough here, because calculateDamage never lets
					// dealtDamage go past maxDamage.
					if (dealtDamage == maxDamage)
						return;
				}

				if (err1 > 0)
				{
					currentMachineGrid.y += y_inc;
					err1 -= dx2;
				}

				if (err2 > 0)
				{
					currentMachineGrid.z += z_inc;
					err2 -= dx2;
				}

				err1 += dy2;
				err2 += dz2;
				currentMachineGrid.x += x_inc;
			}
		}
		else if (m > l && m >= n)
		{
			var err1 = dx2 - m;
			var err2 = dz2 - m;

			var gridSize = grid.partProvider.GetSize();
			for (int i = 0, sizeY = gridSize.y; i < m && i < sizeY; i++)
			{
				var cell = grid.partProvider.GetBlockAt(currentMachineGrid);
				if (cell != null && cell.GetCube() != null && !totalDamages.ContainsKey(cell.GetCube()))
				{
					calculateDamage(cell.GetCube(), maxDamage, ref dealtDamage, ref totalDamages);
					if (dealtDamage == maxDamage)
						return;
				}

				if (err1 > 0)
				{
					currentMachineGrid.x += x_inc;
					err1 -= dy2;
				}

				if (err2 > 0)
				{
					currentMachineGrid.z += z_inc;
					err2 -= dy2;
				}

				err1 += dx2;
				err2 += dz2;
				currentMachineGrid.y += y_inc;
			}
		}
		else if (n > l && n > m)
		{
			var err1 = dx2 - n;
			var err2 = dy2 - n;

			var gridSize = grid.partProvider.GetSize();
			for (int i = 0, sizeZ = gridSize.z; i < n && i < sizeZ; i++)
			{
				var cell = grid.partProvider.GetBlockAt(currentMachineGrid);
				if (cell != null && cell.GetCube() != null && !totalDamages.ContainsKey(cell.GetCube()))
				{
					calculateDamage(cell.GetCube(), maxDamage, ref dealtDamage, ref totalDamages);
					if (dealtDamage == maxDamage)
						return;
				}

				if (err1 > 0)
				{
					currentMachineGrid.x += x_inc;
					err1 -= dz2;
				}

				if (err2 > 0)
				{
					currentMachineGrid.y += y_inc;
					err2 -= dz2;
				}

				err1 += dx2;
				err2 += dy2;
				currentMachineGrid.z += z_inc;
			}
		}
	}
	
	/// <summary>
	/// Takes the smaller of the cube's level and the remaining budget, and stores the level the
	/// cube is left with. Example: maxDamage 100 with levels 30 then 90 stores 0 and 20, and
	/// dealtDamage reaches 100.
	/// </summary>
	static void calculateDamage(Cube currentBlock, int maxDamage, ref int dealtDamage, ref Dictionary<Cube, int> totalDamages)
	{
		int totalAmount = Mathf.Min(currentBlock.Level, maxDamage - dealtDamage);
		dealtDamage += totalAmount;
		totalDamages.Add(currentBlock, currentBlock.Level - totalAmount);
	}
}
