/*
 * The local player's aim: each frame a ray from the main camera through the middle of its view,
 * out to the weapons' range, gives the point aimed at and what it hits (when nothing, the target
 * point is the ray's end).
 */
using UnityEngine;

public sealed class PlayerWeaponRaycast : WeaponRaycast
{
    float _maxRange = 1000f;

    public override void SetMaxRange(float range)
    {
        _maxRange = range;
    }

    void Update()
    {
        Camera camera = Camera.main;
        if (camera == null)
            return;
        Ray ray = new Ray(camera.transform.position, camera.transform.forward);
        RaycastHit hit;
        hitSomething = Physics.Raycast(ray, out hit, _maxRange);
        targetCollider = hitSomething ? hit.collider : null;
        targetPoint = hitSomething ? hit.point : ray.origin + ray.direction * _maxRange;
        aimPoint = targetPoint;
    }
}
