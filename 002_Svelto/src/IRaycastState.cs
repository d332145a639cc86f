using UnityEngine;

/// <summary>
/// Current raycast result: the hit, validity and cube or ground flags, the locked target, and
/// enable controls.
/// </summary>
internal interface IRaycastState {
    RaycastHit GetHit();
    bool IsHitValid();
    bool IsCubeHit();
    bool IsGroundHit();
    bool IsSelectionValid();
    bool IsTargetLocked();
    Cube GetTargetCube();
    Int3 GetTargetPosition();
    bool HasTarget();
    void SetEnabled(bool enabled);
    void SetFlags(bool first, bool second);
}
