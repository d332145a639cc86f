/*
 * A wheel cube, as its prefab sets it up: its collider and transforms (the wheel, its base and
 * the transform whose axes give its physical orientation), its input settings, whether it is
 * motorised and steerable, its torques, acceleration and top revs (light and heavy robots), its
 * suspension per carried mass, its rest travel (a share of the suspension distance) and its grip.
 * Its load is the share of its top torque that the motor gives.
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
    public float restTravel;
    public float load;

    public float restTravelMagnitude()
    {
        return restTravel;
    }

    public void UpdateLoad()
    {
        load = maxTorque > 0f ? Mathf.Abs(wheelCollider.motorTorque) / maxTorque : 0f;
    }
}
