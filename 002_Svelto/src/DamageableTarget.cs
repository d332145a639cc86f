/*
 * The view of a plasma weapon: it shows its shot's impact (hit point, local hit, normal, whether
 * it hit and was critical, the cube hit) and takes the server's report of a hit. The program's
 * plasma view is PlasmaCannonController.
 */
using UnityEngine;

internal abstract class DamageableTarget : WeaponBase
{
    protected DamageableTarget(BaseWeapon container) : base(container)
    {
    }

    internal abstract void SpawnImpactEffects(Vector3 hitPoint, Vector3 localHit, Vector3 normal, bool isHit, bool isCritical, Cube hitCube);

    internal abstract void TakeHit(bool isHit, Vector3 origin, Vector3 targetPosition, bool weaponExists, bool applyEffects);
}
