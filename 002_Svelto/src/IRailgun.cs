/*
 * A rail gun's view as its charger, its remote state and its shot effects drive it: a remote gun's
 * charge start, this robot's charge start, end, reset and completion, a remote gun's firing, its
 * charge state and its shot's effects. Arming, its transform, stats and impact force are the
 * WeaponBase's. The program's rail gun view is RailGunController.
 */
using UnityEngine;

internal abstract class IRailgun : WeaponBase
{
    protected IRailgun(BaseWeapon container) : base(container)
    {
    }

    internal abstract void StartCharging();
    internal abstract void BeginCharge();
    internal abstract void EndCharge();
    internal abstract void MarkCharged();
    internal abstract void ResetCharge();
    internal abstract void Fire();
    internal abstract ChargeState GetChargeState();
    internal abstract void SpawnImpactEffects(bool hitCube, bool didHit, bool impactIsSelf, Vector3 hitNormal, Vector3 fireOrigin, Vector3 direction, bool applyRecoil, bool shakeCamera, Cube hitBrick);
}
