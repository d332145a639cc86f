/*
 * Gives a transform a wandering goal point. A target is picked at random, and Tick picks a new one
 * when a timer runs out or the transform comes close on the horizontal plane. GetDirection gives a
 * unit vector toward the target, and ReflectTarget mirrors the offset to the target about the
 * transform's forward.
 */
using UnityEngine;

internal sealed class Wanderer {
	private Transform transform;

    private float mReflectCompletePointTime;

    private Vector3 mreflectionPoint;

	private float mMaxReflectorCompletePointTime = 10f;

    private float mMaxReflector = 50f;

    private float mMaxInitialDistance = 4f;

    public Wanderer(Transform transform, float maxReflectCompleteTime, float maxReflect, float maxResetDelta)
	{
		this.transform = transform;
		this.mMaxReflectorCompletePointTime = maxReflectCompleteTime;
		this.mMaxReflector = maxReflect;
		this.mMaxInitialDistance = maxResetDelta;
		this.PickNewTarget ();
	}

	public Vector3 GetTarget ()
	{
		return this.mreflectionPoint;
	}

	private void SetTarget (Vector3 target)
	{
		this.mreflectionPoint = target;
	}

	public Vector3 GetDirection ()
	{
		return (this.GetTarget () - this.transform.position).normalized;
	}

	public void ReflectTarget ()
	{
		Vector3 vector = this.GetTarget () - this.transform.position;
		Vector3 reflected = Vector3.Reflect (vector, this.transform.forward);
		this.SetTarget (this.transform.position + reflected);
	}

	public void DrawGizmo ()
	{
		Gizmos.DrawSphere (this.GetTarget (), this.mMaxInitialDistance);
	}

	public void Tick (float deltaTime)
	{
		Vector3 vector = this.GetTarget () - this.transform.position;
		// Height is ignored, so with mMaxInitialDistance set to 4 a new target is picked once the
		// horizontal gap is at most 4 units, which is a squared length of 16.
		vector.y = 0f;
		this.mReflectCompletePointTime -= deltaTime;
		if (this.mReflectCompletePointTime <= 0f || vector.sqrMagnitude <= this.mMaxInitialDistance * this.mMaxInitialDistance) {
			this.PickNewTarget ();
		}
	}

	private void PickNewTarget ()
	{
		// The target is a random direction scaled by a length from 0 to mMaxReflector, measured
		// from the world origin rather than from the transform; the timer then restarts.
		Vector3 vector = new Vector3 (0f, 0f, UnityEngine.Random.Range (0f, this.mMaxReflector));
		Quaternion rotation = UnityEngine.Random.rotation;
		vector = rotation * vector;
		this.SetTarget (vector);
		this.mReflectCompletePointTime = this.mMaxReflectorCompletePointTime;
	}
}
