/*
 * Turns this object to face the highest-depth perspective camera found at Start. It can optionally
 * spin 180° about Y so its front faces the camera, and can keep only the yaw.
 */
using UnityEngine;

public sealed class LookAtCamera : MonoBehaviour
{
	Transform m_lookAtCamera;
	Transform myTransform;
	
	public bool lockY = false;
	public bool flipAroundYAxis = true;
	
	void Start()
	{
		float foundDepth = 0;
		
		foreach ( Camera c in Camera.allCameras )
		{
			if ( !c.isOrthoGraphic
				&& (m_lookAtCamera == null || c.depth > foundDepth) )
			{
				m_lookAtCamera = c.transform;
				foundDepth = c.depth;
			}
		}
		
		myTransform = transform;
	}
	
	void Update() 
	{
		myTransform.LookAt( m_lookAtCamera.position, Vector3.up );

		if (flipAroundYAxis)
			myTransform.rotation = Quaternion.Euler(0,180,0) * myTransform.rotation;

		if (lockY)
			myTransform.rotation = Quaternion.Euler(0, myTransform.rotation.eulerAngles.y, 0);
	}
}
