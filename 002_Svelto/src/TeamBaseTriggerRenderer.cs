/*
 * Draws an editor-only wire box of the trigger bounds at the centre of mass of the repository's
 * machine baseIndex, turned and placed as that machine is, so the bounds can be checked in the
 * scene view. It draws only once both the chunk repository and the bounds have been assigned.
 */
using UnityEngine;

public class TeamBaseTriggerRenderer : MonoBehaviour {

	internal ChunkRepository teamBaseLookup;
	internal int baseIndex;
	internal TeamBaseTriggerBounds bounds;

	void OnDrawGizmos() {
		if (teamBaseLookup != null && bounds != null) {
			// Size is the second corner minus the first. For example, corners (0,0,0) and (2,1,2)
			// give a 2×1×2 box.
			var boundsSize = bounds.bounds[1] - bounds.bounds[0];
			var translationMatrix = new Matrix4x4();
			translationMatrix.SetTRS(teamBaseLookup.GetIkHandOffset(baseIndex),Quaternion.identity,Vector3.one);
			var rotationMatrix = new Matrix4x4();
			rotationMatrix.SetTRS (teamBaseLookup.GetPosition (baseIndex), teamBaseLookup.GetRotation(baseIndex), Vector3.one);
			// The matrices multiply right to left, so the machine's local centre offset is applied
			// first, then the machine's rotation and translation.
			Gizmos.matrix = rotationMatrix * translationMatrix; 
			Gizmos.DrawWireCube (Vector3.zero, boundsSize);
		}
	}
}
