/*
 * A wheel cube, as its prefab sets it up: its collider and transforms (the wheel, its base and
 * the transform whose axes give its physical orientation), its input settings, whether it is
 * motorised and steerable, its torques, acceleration and top revs (light and heavy robots), its
 * suspension per carried mass and its grip.
 */
using UnityEngine;

internal sealed class CubeWheel : MonoBehaviour
{
    public WheelCollider wheelCollider;
    public Transform wheelTransform;
    public Transform baseTransform;
    public Transform physics;
    public CubeInput wheelSettings;
    public bool motorized;
    public bool steerable;
    public float maxTorque;
    public float acceleration;
    public float motorizedBrakeTorque;
    public float freeWheelBrakeTorque;
    public float stoppingBrakeTorque;
    public int maxRPM;
    public int maxRPMHeavy;
    public float massMaxSpeed;
    public float massSpeedFactor;
    public int maxMassPerWheeel;
    public float springPerMass;
    public float damperPerSpring;
    public WheelFriction friction;
}
