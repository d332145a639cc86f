/*
 * A remote robot's movement at one time: the physics state of each of its rigid parts (made with
 * a part count and the weapon's state, its aim point). A physics
 * state holds a body's position, rotation, velocity and angular velocity, read from the body or
 * filled from the network.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class MovementSnapshot : PlayerHistoryFrame
{
    public List<PhysicsState> stateList = new List<PhysicsState>();
    public WeaponState weaponState;

    public MovementSnapshot()
    {
    }

    public MovementSnapshot(int partCount, WeaponState weapon)
    {
        weaponState = weapon;
        for (int i = 0; i < partCount; i++)
            stateList.Add(new PhysicsState());
    }

    public sealed class WeaponState
    {
        public Vector3 aimPoint;
    }

    public sealed class PhysicsState
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public PhysicsState()
        {
        }

        public PhysicsState(Rigidbody body)
        {
            position = body.position;
            rotation = body.rotation;
            velocity = body.velocity;
            angularVelocity = body.angularVelocity;
        }
    }
}
