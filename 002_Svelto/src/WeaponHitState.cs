/*
 * Holds the latest aiming raycast and its related flags for a weapon. The state is filled through
 * SetHit, SetFlags, SetGridPosition, SetItem and SetEnabled, and read through the query methods.
 * Several getters return fields with different names: IsGroundHit returns the aiming flag,
 * IsSelectionValid the crouching flag, IsCubeHit the on-target flag, and HasTarget the value set
 * by SetEnabled.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Svelto.DataStructures;
using UnityEngine;

internal sealed class WeaponHitState : IWeaponHitState, IRaycastState
{
    /// <summary>
    /// Stored as an anti-cheat ObscuredFloat and only ever set to 0 or 1 by SetFlags, where 0 means
    /// not exposed.
    /// </summary>
    public ObscuredFloat exposure = 0f;

    private bool hasHit;

    private RaycastHit lastRaycastHit;

    private bool isAiming;

    private bool isCrouching;

    private bool isOnTarget;

    private Int3 gridPosition;

    private bool isOccupied;

    private Cube currentItem;

    public WeaponHitState()
    {
    }

    public RaycastHit GetHit()
    {
        return this.lastRaycastHit;
    }

    private void SetLastRaycastHit(RaycastHit hit)
    {
        this.lastRaycastHit = hit;
    }

    public bool IsHitValid()
    {
        // A hit counts only if the raycast hit and the state is not exposed, so SetFlags(true,
        // ...) makes this false whatever the raycast found.
        return ( this.hasHit && (float)this.exposure == 0f );
    }

    public bool IsTargetLocked()
    {
        // This depends on the aiming flag through IsGroundHit, not on the raycast.
        return ( !this.IsGroundHit() && (float)this.exposure == 0f );
    }

    public bool IsGroundHit()
    {
        return this.isAiming;
    }

    private void SetAiming(bool aiming)
    {
        this.isAiming = aiming;
    }

    public bool IsSelectionValid()
    {
        return this.isCrouching;
    }

    private void SetCrouching(bool crouching)
    {
        this.isCrouching = crouching;
    }

    public bool IsCubeHit()
    {
        return this.isOnTarget;
    }

    private void SetOnTarget(bool onTarget)
    {
        this.isOnTarget = onTarget;
    }

    public Int3 GetTargetPosition()
    {
        return this.gridPosition;
    }

    private void StoreGridPosition(Int3 position)
    {
        this.gridPosition = position;
    }

    public bool HasTarget()
    {
        return this.isOccupied;
    }

    public void SetEnabled(bool occupied)
    {
        this.isOccupied = occupied;
    }

    public Cube GetTargetCube()
    {
        return this.currentItem;
    }

    public void SetItem(Cube item)
    {
        this.currentItem = item;
    }

    public void SetHit(RaycastHit hit, bool hasHit, bool onTarget, bool crouching)
    {
        this.SetLastRaycastHit(hit);
        this.hasHit = hasHit;
        this.SetOnTarget(onTarget);
        this.SetCrouching(crouching);
    }

    public void SetFlags(bool exposed, bool aiming)
    {
        this.exposure = ( !exposed ? 0f : 1f );
        this.SetAiming(aiming);
    }

    public void SetGridPosition(Int3 position)
    {
        this.StoreGridPosition(position);
    }
}
