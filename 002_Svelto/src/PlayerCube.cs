/*
 * The player's building hand in the garage, a component MainLevel adds to its root. A left click
 * places the selected cube, turned to the selected rotation, in the free cell beside the aimed face
 * when the placement checks pass; a right click on an aimed cube removes it; each changes the count
 * of that cube left to place. A placed cube's parts fly in from the camera (CubeLaunchTween). The
 * rotate button turns the selected rotation to the next of the 24 orientations.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class PlayerCube : MouseButtonComponent, EditingInputComponent
{
	[Inject]
	internal CubePlacementController Placement { private get; set; }
	[Inject]
	internal IRaycastState HitState { private get; set; }
	[Inject]
	internal ICubeHolder CubeHolder { private get; set; }
	[Inject]
	internal CubeRegistry Registry { private get; set; }
	[Inject]
	internal ChunkStorage Storage { private get; set; }
	[Inject]
	internal IGarageSlotStore CubeCounter { private get; set; }

	public void HandleButton(InputMouseData data)
	{
		if (data.state != MouseButtonState.CLICK)
			return;

		if (data.button == MouseButton.LEFT && Placement.TryPlaceCube())
		{
			CubeTypeID cubeType = CubeHolder.selectedCubeID;
			GameObject cubeObject = Registry.SpawnCube(cubeType, CubeGeometry.IntGridToWorld(Storage.GetHitPosition(HitState.GetHit(), 1)), CubeOrientationState.GetOrientation(CubeHolder.currentRotation));
			CubeCounter.AddCount(cubeType);
			LaunchCube(cubeObject);
		}
		else if (data.button == MouseButton.RIGHT && HitState.IsCubeHit())
		{
			Cell cell = Storage.GetBlockAt(Storage.GetHitPosition(HitState.GetHit(), 0));
			if (cell != null)
			{
				Cube cube = cell.GetCube();
				Registry.UnregisterCube(cube);
				CubeCounter.RemoveCount(cube.GetData().cubeType);
			}
		}
	}

	public void HandleEditingInput(InputEditingData data)
	{
		if (data.data[(int)EditingInputAxis.ROTATE_CUBE] != 0)
			CubeHolder.currentRotation = (CubeHolder.currentRotation + 1) % CubeOrientationState.Orientations.Length;
	}

	void LaunchCube(GameObject cubeObject)
	{
		foreach (Transform part in cubeObject.transform)
		{
			CubeLaunchTween tween = part.gameObject.AddComponent<CubeLaunchTween>();
			tween.WorldStartPosition = Camera.main.transform.position;
			tween.WorldEndPosition = part.position;
			tween.InitialUpdate();
		}
	}
}
