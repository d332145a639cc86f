/*
 * What a weapon's aim ray found: whether it hit something, the collider and point hit, and the
 * point aimed at.
 */
using UnityEngine;

internal sealed class RaycastState
{
    public bool HitSomething;
    public Collider TargetCollider;
    public Vector3 TargetPoint;
    public Vector3 AimPoint;
}
