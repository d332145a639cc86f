/*
 * Exposes a RaycastState through public properties that read and write its fields directly, so
 * every caller shares the one state object.
 */
using UnityEngine;

public class WeaponRaycast : MonoBehaviour
{
    internal RaycastState State = new RaycastState();

    /// <summary>
    /// Does nothing here; subclasses may override it.
    /// </summary>
    public virtual void SetMaxRange(float range)
    {
    }

    public Vector3 targetPoint
    {
		get { return State.TargetPoint; }
		set { State.TargetPoint = value; }
    }
    public Vector3 aimPoint
    {
		get { return State.AimPoint; }
		set { State.AimPoint = value; }
    }
    public bool hitSomething
    {
		get { return State.HitSomething; }
		set { State.HitSomething = value; }
    }
	public Collider targetCollider
	{
		get { return State.TargetCollider; }
		set { State.TargetCollider = value; }
	}
}
