/*
 * Stands in for UnityEngine.Rigidbody and ForceMode: a body moved by its velocities. Forces,
 * torques and impulses added since the last fixed step change the velocities at the next one, which
 * then applies gravity and drag and moves the transform: the centre of mass travels by the
 * velocity, the body turns about it by the angular velocity. A kinematic body is left where its
 * transform puts it. There is no contact solver: bodies pass through colliders.
 */
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2,
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// The engine's cap on turning speed, in radians per second.
        /// </summary>
        const float MaxAngularVelocity = 7f;

        Vector3 _acceleration;
        Vector3 _velocityChange;
        Vector3 _angularAcceleration;
        Vector3 _angularVelocityChange;

        static Rigidbody()
        {
            Engine.FixedStepped += () => StepAll(Time.fixedDeltaTime);
        }

        public Rigidbody()
        {
            mass = 1f;
            angularDrag = 0.05f;
            useGravity = true;
            inertiaTensor = Vector3.one;
            inertiaTensorRotation = Quaternion.identity;
        }

        public float mass { get; set; }

        public float drag { get; set; }

        public float angularDrag { get; set; }

        public bool useGravity { get; set; }

        public bool isKinematic { get; set; }

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        /// <summary>
        /// In the body's own frame, relative to its position and rotation (not scaled).
        /// </summary>
        public Vector3 centerOfMass { get; set; }

        public Vector3 inertiaTensor { get; set; }

        public Quaternion inertiaTensorRotation { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public Vector3 worldCenterOfMass
        {
            get { return transform.position + transform.rotation * centerOfMass; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _acceleration += force / mass; break;
                case ForceMode.Acceleration: _acceleration += force; break;
                case ForceMode.Impulse: _velocityChange += force / mass; break;
                case ForceMode.VelocityChange: _velocityChange += force; break;
            }
        }

        /// <summary>
        /// A force away from the centre of mass also turns the body, by the torque r × F.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        /// <summary>
        /// Torque becomes angular acceleration through the inertia tensor, which is diagonal in
        /// the frame of rotation * inertiaTensorRotation. The two mass-free modes skip it.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 change = torque;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
                change = ThroughInertia(torque);
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
                _angularAcceleration += change;
            else
                _angularVelocityChange += change;
        }

        /// <summary>
        /// The turn that a torque (or an angular impulse) gives this body.
        /// </summary>
        internal Vector3 ThroughInertia(Vector3 torque)
        {
            Quaternion principal = transform.rotation * inertiaTensorRotation;
            Vector3 local = Quaternion.Inverse(principal) * torque;
            Vector3 tensor = inertiaTensor;
            return principal * new Vector3(tensor.x == 0f ? 0f : local.x / tensor.x, tensor.y == 0f ? 0f : local.y / tensor.y, tensor.z == 0f ? 0f : local.z / tensor.z);
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        static void StepAll(float deltaTime)
        {
            foreach (Rigidbody body in FindObjectsOfType<Rigidbody>())
                body.Step(deltaTime);
        }

        void Step(float deltaTime)
        {
            Vector3 acceleration = _acceleration + (useGravity ? Physics.gravity : Vector3.zero);
            Vector3 velocityChange = _velocityChange;
            Vector3 angularAcceleration = _angularAcceleration;
            Vector3 angularVelocityChange = _angularVelocityChange;
            _acceleration = _velocityChange = _angularAcceleration = _angularVelocityChange = Vector3.zero;
            if (isKinematic)
                return;

            velocity = (velocity + acceleration * deltaTime + velocityChange) * Mathf.Clamp01(1f - drag * deltaTime);
            Vector3 spin = (angularVelocity + angularAcceleration * deltaTime + angularVelocityChange) * Mathf.Clamp01(1f - angularDrag * deltaTime);
            angularVelocity = spin.magnitude > MaxAngularVelocity ? spin.normalized * MaxAngularVelocity : spin;

            Vector3 centre = worldCenterOfMass + velocity * deltaTime;
            float angle = angularVelocity.magnitude * deltaTime * Mathf.Rad2Deg;
            if (angle > 0f)
                transform.rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * transform.rotation;
            transform.position = centre - transform.rotation * centerOfMass;
        }
    }
}
