/*
 * A remote robot's wheel, drawn without a wheel of its own: it takes over from the wheel, its
 * graphics and its collider, which RemoteMachineSpawner then destroys; the robot's muzzle is kept
 * with them.
 */
using UnityEngine;

internal sealed class IndependentWheelGraphics : MonoBehaviour
{
    Transform _wheel;
    WheelGraphics _graphics;
    WheelCollider _collider;
    Transform _muzzle;

    public void InitialiseFromWheelGraphics(CubeWheel wheel, WheelGraphics graphics, WheelCollider collider, Transform muzzle)
    {
        _wheel = wheel.transform;
        _graphics = graphics;
        _collider = collider;
        _muzzle = muzzle;
    }
}
