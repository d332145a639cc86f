/*
 * For jointed cubes, looks for the transform under a cube that lies nearest another cube's
 * position. GetCorrectChildTransform returns its input as is.
 */
using UnityEngine;

public sealed class CubeTransformGet{
	public static void GetCorrectTransform (ref Transform cube1, ref Transform cube2) {
		
		var cube1Position = cube1.position;
		var cube2Position = cube2.position;
		
		if (cube1.GetComponent<Joint>() != null) {
			cube1 = GetClosestChild(cube1, cube2Position);
		}
		if (cube2.GetComponent<Joint>() != null) {
			cube2 = GetClosestChild(cube2, cube1Position);
		}
	}

	public static Transform GetCorrectChildTransform(Transform cube, Vector3 direction)
	{
		var child = cube;
		return child;
	}

	static Transform GetClosestChild(Transform cube1, Vector3 cube2Position){
		// The search starts from the parent's own distance and takes a child only when it is
		// strictly closer, so a tie keeps the parent.
		var distance = Vector3.Distance (cube1.position, cube2Position);	
		var result = cube1;
		foreach (Transform child in cube1) {
					
			var newDistance = Vector3.Distance (child.position, cube2Position );
			if (newDistance < distance) {
				distance = newDistance;
				result = child;
			}
		}
		return result;
	}
}
