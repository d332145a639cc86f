/*
 * Rotates its object in local space about Axis at DegreesPerSecondRotation, scaled by the frame
 * time so that the speed does not depend on the frame rate.
 */
using UnityEngine;

public sealed class ContinuousRotation : MonoBehaviour
{
    Transform t;

    public Vector3 Axis = Vector3.up;
    public float DegreesPerSecondRotation = 30.0f;

    void Awake()
    {
        t = transform;
    }

    // Update is called once per frame
    void Update()
    {
        t.Rotate(Axis, DegreesPerSecondRotation * Time.deltaTime);
    }
}
