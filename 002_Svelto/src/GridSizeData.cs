/*
 * On Start, pushes the inspector grid dimensions into the injected chunk storage, if one was
 * injected.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class GridSizeData : MonoBehaviour {
	public int GridSize_X = 33;
	public int GridSize_Y = 33;
	public int GridSize_Z = 33;

	[Inject] internal ChunkStorage GridBuilder { private get; set; }

	private void Start() {
		if( GridBuilder != null ) {
			// Byte casts keep the low eight bits, so 300 becomes 44.
			GridBuilder.SetCoordinates( ( byte )GridSize_X, ( byte )GridSize_Y, ( byte )GridSize_Z );
		}
	}
}
