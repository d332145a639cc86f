/*
 * A rail gun as its charger, its remote state and its shot effects drive it: charge start, end,
 * reset and completion, firing, its charge state, its transform and stats, arming, impact force
 * and impact effects.
 */
using UnityEngine;

internal interface IRailgun
{
    bool IsArmed { set; }
    Transform WeaponTransform { get; }
    WeaponInfo Stats { get; }
    void StartCharging();
    void BeginCharge();
    void EndCharge();
    void MarkCharged();
    void ResetCharge();
    void Fire();
    ChargeState GetChargeState();
    void ApplyImpact(Rigidbody body, Vector3 direction, Vector3 hitPoint);
    void SpawnImpactEffects(bool isLocal, bool isHit, bool isCritical, Vector3 normal, Vector3 origin, Vector3 direction, bool hitShield, bool hitSelf, Cube hitCube);
}
