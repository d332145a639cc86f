/*
 * Decides on each update whether an AI has a target to follow. It uses the target's root position,
 * a follow range, a view cone and an optional line-of-sight raycast. Once acquired, the target is
 * kept while it stays in range, and leaving range drops it. MarkSeen lets the next update acquire
 * the target without the cone and raycast checks.
 */
using UnityEngine;

internal sealed class TargetTracker
{
    Transform _transform;
    CubeBoundsCalculator _target;
    AIShootingInfo _shootingInfo;
    bool _hasTarget;
    bool _seen;
    int _layerMask;
    FireTiming _fireTiming;
    Vector3 _targetPosition;
    float _acquisitionCosine = Mathf.PI;

    public TargetTracker(Transform transform, CubeBoundsCalculator target, AIShootingInfo shootingInfo)
    {
        _transform = transform;
        _target = target;
        _shootingInfo = shootingInfo;
        // The angle becomes a cosine once, so updates compare dot products instead of angles. At
        // 60 degrees the cosine is 0.5, and a target 45 degrees off forward (dot about 0.71)
        // passes.
        _acquisitionCosine = Mathf.Cos(_shootingInfo.TargetAcquisitionAngle * Mathf.Deg2Rad);

        FireTimingMonoBehaviour fireTimingBehaviour = transform.GetComponent<FireTimingMonoBehaviour>();
        if (fireTimingBehaviour != null)
            _fireTiming = fireTimingBehaviour.fireTiming;

        _layerMask = 1 << PhysicsLayers.LayerIndexFourteen | 1 << PhysicsLayers.LayerIndexTwelve;
    }

    public Vector3 GetTargetPosition()
    {
        return _targetPosition;
    }

    void SetTargetPosition(Vector3 position)
    {
        _targetPosition = position;
    }

    public void MarkSeen()
    {
        _seen = true;
    }

    public bool UpdateTargetAcquisition()
    {
        // These early returns leave _hasTarget and _seen unchanged, so an earlier acquisition
        // survives an update without a root or fire timing.
        if (_target.root == null)
            return false;

        if (_fireTiming == null)
            return false;

        SetTargetPosition(_target.root.position);

        float range = _shootingInfo.FollowTargetWithinRanges;
        float sqrDistance = (GetTargetPosition() - _transform.position).sqrMagnitude;

        if (sqrDistance < range * range)
        {
            if (!_hasTarget)
            {
                if (_seen)
                {
                    _hasTarget = true;
                }
                else
                {
                    Vector3 direction = (GetTargetPosition() - _transform.position).normalized;
                    float dot = Vector3.Dot(direction, _transform.forward);

                    if (dot > _acquisitionCosine)
                    {
                        if (!_shootingInfo.RequireLineOfSightToFindTarget)
                            _hasTarget = true;
                        else
                            _hasTarget = Physics.Raycast(_transform.position, direction, range, _layerMask);
                    }
                }
            }
        }
        else
        {
            _hasTarget = false;
        }

        // _seen lasts for one update only, so MarkSeen must be called again before each update it
        // should affect.
        _seen = false;

        return _hasTarget;
    }
}
