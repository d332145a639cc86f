/*
 * Sets a custom cursor at start, and each frame moves the object under the mouse onto the world
 * plane z = depth through the main camera.
 */
using UnityEngine;

[System.Serializable]
public partial class CursorInit : MonoBehaviour
{	
	public CursorInit ()
	{
		this.cursorMode = CursorMode.Auto;
		this.hotSpot = Vector2.zero;
	}

	public void Start ()
	{
		Cursor.SetCursor (this.cursorTexture, this.hotSpot, this.cursorMode);
	}
}

[System.Serializable]
public partial class FollowMouse : MonoBehaviour
{	
	public void Update ()
	{
		UnityEngine.Vector3 screenPoint;
		UnityEngine.Vector3 worldPoint;
		float mouseX;
		float mouseY;
		float targetDepth;
		UnityEngine.Vector3 cameraPosition;
		mouseX = UnityEngine.Input.mousePosition.x;
		mouseY = UnityEngine.Input.mousePosition.y;
		targetDepth = this.depth;
		cameraPosition = UnityEngine.Camera.main.transform.position;
		// ScreenToWorldPoint reads z as distance from the camera, so camera z -10 and depth 0 give
		// 10.
		screenPoint = new UnityEngine.Vector3 (mouseX, mouseY, targetDepth - cameraPosition.z);
		worldPoint = UnityEngine.Camera.main.ScreenToWorldPoint (screenPoint);
		// Pins z to depth even if the camera is rotated.
		worldPoint.z = this.depth;
		this.transform.position = worldPoint;
	}
}
