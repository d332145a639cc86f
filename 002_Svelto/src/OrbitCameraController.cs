/*
 * Orbits the main camera around a focus point using distance, yaw and pitch, bounded by limits on
 * the assigned CameraPreviewView. Every change recomputes the position, clamps the distance
 * between raycast-derived limits, and aims the camera at the focus. A view must be set before
 * SetTarget, Rotate or Zoom, because each one reads its fields.
 */
using UnityEngine;

internal sealed class OrbitCameraController
{
	public CameraPreviewView cameraView;

	private float distance = 8f;

	private float rotation = 45f;

	private float pitch = 30f;

	private Vector3 focusPoint = Vector3.zero;

	public void SetTarget(Vector3 fPoint)
	{
		focusPoint = fPoint;
		ValidateDistance();
		UpdatePosition();
	}

	public void SetCameraView(CameraPreviewView preview)
	{
		cameraView = preview;
		ValidateDistance();
		UpdatePosition();
	}

	private void ValidateDistance()
	{
		if (distance < cameraView.distanceMin)
		{
			// A distance below the minimum jumps a quarter of the way into the range: with min 2
			// and max 10 it becomes 4.
			distance = cameraView.distanceMin + (cameraView.distanceMax - cameraView.distanceMin) * 0.25f;
		}
	}

	public void Rotate(Vector2 rotationValues)
	{
		// Non-negative input moves pitch toward pitchMin and negative input toward pitchMax, at a
		// rate proportional to the input's size.
		pitch = Mathf.MoveTowards(pitch, (!(rotationValues.y < 0f)) ? cameraView.pitchMin : cameraView.pitchMax, Mathf.Abs(rotationValues.y) * Time.deltaTime * cameraView.rotationSpeed);
		rotation += rotationValues.x * Time.deltaTime * cameraView.rotationSpeed;
		// Wraps yaw back into the range 0 to 360.
		while (360f < rotation)
		{
			rotation -= 360f;
		}
		while (rotation < 0f)
		{
			rotation += 360f;
		}
		UpdatePosition();
	}

	public void Zoom(float zoom)
	{
		// Non-negative zoom moves toward the minimum distance and negative zoom toward the
		// maximum, at zoomSpeed per second whatever the input's size.
		distance = Mathf.MoveTowards(distance, (!(zoom < 0f)) ? cameraView.distanceMin : cameraView.distanceMax, Time.deltaTime * cameraView.zoomSpeed);
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		Vector3 direction = Vector3.forward;
		direction = Quaternion.AngleAxis(0f - pitch, Vector3.right) * direction;
		direction = Quaternion.AngleAxis(rotation, Vector3.up) * direction;
		direction.Normalize();
		float maxDistance = cameraView.distanceMax;
		RaycastHit hitInfo;
		// A hit on mask 1 along the view direction caps the distance at the hit.
		if (Physics.Raycast(focusPoint, direction, out hitInfo, cameraView.distanceMax, 1))
		{
			maxDistance = Mathf.Min(maxDistance, hitInfo.distance);
		}
		float minDistance = cameraView.distanceMin;
		// This ray is cast back from the far end toward the focus. With max 10 and a mask-1024 hit
		// at 6, the minimum becomes 0.5 + 10 - 6 = 4.5.
		if (Physics.Raycast(focusPoint + cameraView.distanceMax * direction, -direction, out hitInfo, cameraView.distanceMax, 1024))
		{
			minDistance = Mathf.Max(minDistance, 0.5f + cameraView.distanceMax - hitInfo.distance);
		}
		distance = Mathf.Max(minDistance, distance);
		distance = Mathf.Min(maxDistance, distance);
		Camera.main.transform.position = distance * direction + focusPoint;
		Camera.main.transform.LookAt(focusPoint);
	}
}
