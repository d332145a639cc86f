/*
 * Stands in for UnityEngine.Collider and its kinds (BoxCollider, TerrainCollider, WheelCollider)
 * with their value types (PhysicMaterial, TerrainData, WheelHit, WheelFrictionCurve, JointSpring,
 * Collision, ContactPoint). A collider is a shape for Physics queries: a BoxCollider is its box
 * (center, size) in its transform, a TerrainCollider the box of its terrain data's size from its
 * transform (heights are not kept: no height makes a flat ground), every other kind the point at
 * its transform. There is no contact solver: overlapping bounds make a Collision (see
 * Physics.SendCollisions) but push nothing apart; a WheelCollider finds its ground by a ray (see
 * there).
 */
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; }
    }

    public class Collider : Component
    {
        static Collider()
        {
            Engine.FixedStepped += Physics.SendTriggerStays;
            Engine.FixedStepped += Physics.SendCollisions;
        }

        public Collider()
        {
            enabled = true;
        }

        public bool enabled { get; set; }

        public bool isTrigger { get; set; }

        public PhysicMaterial sharedMaterial { get; set; }

        public PhysicMaterial material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        /// <summary>
        /// The axis-aligned box around the shape in world space.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>
        /// The nearest Rigidbody on this object or above it, which moves the collider.
        /// </summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 min = b.center - b.extents;
            Vector3 max = b.center + b.extents;
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }
    }

    public class BoxCollider : Collider
    {
        public BoxCollider()
        {
            size = Vector3.one;
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }

        /// <summary>
        /// The box's eight corners taken through the transform, enclosed.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 local = center + new Vector3(((corner & 1) == 0 ? -0.5f : 0.5f) * size.x, ((corner & 2) == 0 ? -0.5f : 0.5f) * size.y, ((corner & 4) == 0 ? -0.5f : 0.5f) * size.z);
                    Vector3 world = transform.TransformPoint(local);
                    min = new Vector3(Mathf.Min(min.x, world.x), Mathf.Min(min.y, world.y), Mathf.Min(min.z, world.z));
                    max = new Vector3(Mathf.Max(max.x, world.x), Mathf.Max(max.y, world.y), Mathf.Max(max.z, world.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class TerrainData : Object
    {
        public Vector3 size { get; set; }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }

        public override Bounds bounds
        {
            get { return terrainData == null ? base.bounds : new Bounds(transform.position + terrainData.size * 0.5f, terrainData.size); }
        }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip;
        public float extremumValue;
        public float asymptoteSlip;
        public float asymptoteValue;
        public float stiffness;
    }

    public struct WheelHit
    {
        public Collider collider { get; internal set; }
    }

    /// <summary>
    /// A wheel on the nearest moving (non-kinematic) Rigidbody above it; a kinematic body between
    /// them rides along with that body. Each fixed step it casts a ray down its transform over its
    /// suspension distance and radius against the colliders of other bodies. On the ground it holds
    /// the body up: the suspension spring and damper push it, and it is stopped where the wheel would
    /// sink into the ground; it pushes the body along its forward turned by the steer angle with
    /// motorTorque / radius, brakes with brakeTorque / radius against its rolling, at most to a
    /// stop, and grips: it does not slide sideways. It acts at its place level with the body's
    /// centre of mass, so it turns the body about its up but does not tip it (there is no contact
    /// solver to hold it upright); steered wheels ahead of or behind the centre turn the body. Its
    /// rpm is the body's speed along its forward at the wheel over the wheel's circumference.
    /// </summary>
    public class WheelCollider : Collider
    {
        static WheelCollider()
        {
            Engine.FixedStepped += () =>
            {
                foreach (WheelCollider wheel in FindObjectsOfType<WheelCollider>())
                    if (wheel.enabled)
                        wheel.Step(Time.fixedDeltaTime);
            };
        }

        WheelHit _groundHit;

        public WheelCollider()
        {
            radius = 0.5f;
            suspensionDistance = 0.3f;
        }

        public float radius { get; set; }

        public float suspensionDistance { get; set; }

        public float motorTorque { get; set; }

        public float brakeTorque { get; set; }

        public float steerAngle { get; set; }

        public float rpm { get; private set; }

        public WheelFrictionCurve forwardFriction { get; set; }

        public WheelFrictionCurve sidewaysFriction { get; set; }

        public JointSpring suspensionSpring { get; set; }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = _groundHit;
            return hit.collider != null;
        }

        internal static Rigidbody MovingBody(Collider collider)
        {
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null && !body.isKinematic)
                    return body;
            }
            return null;
        }

        void Step(float deltaTime)
        {
            _groundHit = new WheelHit();
            Rigidbody body = MovingBody(this);
            if (body == null)
                return;

            Vector3 up = transform.up;
            Vector3 forward = Quaternion.AngleAxis(steerAngle, up) * transform.forward;
            float forwardSpeed = Vector3.Dot(body.velocity + Vector3.Cross(body.angularVelocity, transform.position - body.worldCenterOfMass), forward);
            rpm = forwardSpeed / (2f * Mathf.PI * radius) * 60f;

            RaycastHit hit;
            if (!Physics.Raycast(transform.position, -up, out hit, suspensionDistance + radius, Physics.DefaultRaycastLayers, other => other.isTrigger || MovingBody(other) == body))
                return;
            _groundHit = new WheelHit { collider = hit.collider };

            float upSpeed = Vector3.Dot(body.velocity, up);
            float compression = suspensionDistance + radius - hit.distance;
            body.AddForce(up * (suspensionSpring.spring * compression - suspensionSpring.damper * upSpeed));
            if (hit.distance < radius)
            {
                body.position += up * (radius - hit.distance);
                if (upSpeed < 0f)
                    body.velocity -= up * upSpeed;
            }

            // The wheel acts at its place level with the centre of mass: it turns the body about
            // its up, but does not tip it (there is no ground contact to hold its pitch and roll).
            Vector3 at = transform.position - up * Vector3.Dot(transform.position - body.worldCenterOfMass, up);
            body.AddForceAtPosition(forward * (motorTorque / radius), at);
            Stop(body, at, forward, brakeTorque / radius * deltaTime);
            Stop(body, at, Vector3.Cross(up, forward), float.MaxValue);
        }

        // Stops the body's motion at a point along a direction at once, by an impulse there of at
        // most the given size: the brake, and the grip that keeps the wheel from sliding sideways.
        static void Stop(Rigidbody body, Vector3 at, Vector3 direction, float most)
        {
            Vector3 arm = at - body.worldCenterOfMass;
            float speed = Vector3.Dot(body.velocity + Vector3.Cross(body.angularVelocity, arm), direction);
            Vector3 turn = body.ThroughInertia(Vector3.Cross(arm, direction));
            float impulse = Mathf.Clamp(-speed / (1f / body.mass + Vector3.Dot(Vector3.Cross(turn, arm), direction)), -most, most);
            body.velocity += direction * (impulse / body.mass);
            body.angularVelocity += turn * impulse;
        }
    }

    public struct ContactPoint
    {
        public Collider thisCollider { get; internal set; }

        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }

        public ContactPoint[] contacts { get; internal set; }

        public Vector3 relativeVelocity { get; internal set; }
    }
}
