/*
 * On a remote robot's part: the part stays kinematic, moved by its updater, until it collides,
 * and from then on its rigidbody is simulated.
 */
using UnityEngine;

internal sealed class EnablePhysicsOnCollision : MonoBehaviour
{
    void OnCollisionEnter(Collision collision)
    {
        GetComponent<Rigidbody>().isKinematic = false;
    }
}
