/*
 * How a robot's weapons of one kind take turns to fire: it watches the weapons, is processed each
 * frame with the robot's object, is told of a fire press and of the robot's owner, lets a weapon
 * fire when its turn has come, and gives the charge, the shots ready, whether it has fired (and
 * this frame), the scope's field of view, and a handler call when no weapon is left.
 */
using System;
using UnityEngine;

internal interface FireTiming {
    void StartWatching(WeaponBase weapon);
    void StopWatching(WeaponBase weapon);
    void ProcessFrame(GameObject owner);
    void TriggerFire();
    void SetOwnerId(int ownerId);
    float GetCharge();
    int GetShotCount();
    bool TryFire(WeaponBase weapon);
    bool HasFired { get; }
    bool FiredThisFrame { get; }
    float ScopeFieldOfView { get; }
    void AddEmptyHandler(Action handler);
    void RemoveEmptyHandler(Action handler);
}
