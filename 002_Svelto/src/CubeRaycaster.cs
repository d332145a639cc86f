/*
 * Casts a ray from the screen centre each frame, up to 10 units, against two physics layers. It
 * reports the hit to the hover state: the grid cell item under the hit body, whether the hit is
 * near a cube edge, and whether the selected cube can be placed there. The hover item is cleared
 * first, so a miss leaves none.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class CubeRaycaster : MonoBehaviour{
	private int            raycastLayerMask;

	[Inject]
	internal CubeRegistry CubeSelectionService	    { private get; set; }
	
	[Inject]
	internal ChunkStorage CubeLocatorAccess	    { private get; set; }

	[Inject]
	internal ICubeHolder CubeHolder	    	{ private get; set; }

	[Inject]
	internal WeaponHitState CubeHoverState    { private get; set; }
		
	void Awake(){
		// Shift binds tighter than OR, so the mask has both layer bits set.
		this.raycastLayerMask = 1 << PhysicsLayers.LayerIndexTwo | 1 << PhysicsLayers.LayerIndexThree;
		
		cubeEdge = CubeGeometry.ScaleFloatToCell(1f);
	}

	void Start()
	{

	}
	private float cubeEdge = 1f;

	void Update(){
	    Vector3 middleScreenPoint = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);
		var ray = Camera.main.ScreenPointToRay(middleScreenPoint);

		RaycastHit raycastHit;
		
		var addStatus = false;
		var remStatus = false;
		
		this.CubeHoverState.SetItem(null);
		
		if (Physics.Raycast( ray.origin, ray.direction, out raycastHit, 10, this.raycastLayerMask)){
			
			if (raycastHit.rigidbody != null)
			{ 
				var cell = this.CubeLocatorAccess.GetBlockAt(CubeGeometry.WorldToGrid(raycastHit.rigidbody.position));
				
				if (cell != null)
					this.CubeHoverState.SetItem(cell.GetCube());
			}

		 	if (IsHitPointMuchCloseToAnyEdge(raycastHit))
			{
				addStatus = true;
				remStatus = this.CubeSelectionService.CanRemoveCube(raycastHit, this.CubeHolder.selectedCubeID);
			}
		}
		
		// On a miss, raycastHit is default and both flags are false, but the hit is still passed
		// on together with the placement check.
		this.CubeHoverState.SetHit(raycastHit,
		                                                        addStatus,
		                                                        remStatus, 
																!this.CubeSelectionService.CanPlaceCube(raycastHit, this.CubeHolder.selectedCubeID));
	}

	/// <summary>
	/// A face counts as hit when one normal component exceeds 0.995 in magnitude. Along that axis,
	/// the hit coordinate modulo cubeEdge gives its distance from the grid line.
	/// </summary>
	private bool IsHitPointMuchCloseToAnyEdge(RaycastHit raycastHit)
	{
		for (int i = 0; i < 3; i++)
		{
			var component = raycastHit.normal[i];
			
			float absComponent = Mathf.Abs(component);

			// The % operator keeps the sign of a negative coordinate, so Abs is taken before the
			// thresholds are compared.
			float offsetToEdge = Mathf.Abs(raycastHit.point[i] % cubeEdge);

			if (absComponent > 0.995f)//if it's strongly towards certain axis
			{
				if (offsetToEdge < 0.005f || //if it's too close to the edge
					offsetToEdge > 0.195f)
				{
					return true;
				}
			}
		}

		return false;
	}
}
