/*
 * Stands in for UnityEngine.Collider and its kinds (BoxCollider, TerrainCollider, WheelCollider)
 * with their value types (PhysicMaterial, WheelHit, WheelFrictionCurve, JointSpring, Collision,
 * ContactPoint). A collider is a shape for Physics queries: a BoxCollider is its box (center, size)
 * in its transform, every other kind the point at its transform. There is no contact solver, so
 * no Collision is made and wheels touch no ground.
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

    public class TerrainCollider : Collider
    {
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
    /// Holds the values it is given; the wheel is not simulated, so it turns at 0 rpm and finds no
    /// ground.
    /// </summary>
    public class WheelCollider : Collider
    {
        public float motorTorque { get; set; }

        public float brakeTorque { get; set; }

        public float steerAngle { get; set; }

        public float rpm { get { return 0f; } }

        public WheelFrictionCurve forwardFriction { get; set; }

        public WheelFrictionCurve sidewaysFriction { get; set; }

        public JointSpring suspensionSpring { get; set; }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            return false;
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
