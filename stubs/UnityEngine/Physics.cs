/*
 * Stands in for UnityEngine.Physics, RaycastHit and LayerMask: scene queries. A ray, line or
 * sphere is tested against the world bounds of every collider whose object is active, that is
 * enabled and whose layer is in the mask. A ray that starts inside a box does not hit it. After
 * each fixed step, triggers report the colliders their bounds overlap (OnTriggerStay), and solid
 * colliders the contacts their bounds start, keep or end (OnCollisionEnter, Stay, Exit). Layer
 * names are those the engine always has; any other name is given a free user layer of its own.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; internal set; }

        public Collider collider { get; internal set; }

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public struct LayerMask
    {
        static readonly string[] s_builtinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        static readonly List<string> s_userLayers = new List<string>();

        // A name the engine does not know gets the next free user layer (8 on), the same each time.
        public static int NameToLayer(string layerName)
        {
            int builtin = System.Array.IndexOf(s_builtinLayers, layerName);
            if (builtin >= 0 || string.IsNullOrEmpty(layerName)) return builtin;
            if (!s_userLayers.Contains(layerName)) s_userLayers.Add(layerName);
            return 8 + s_userLayers.IndexOf(layerName);
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Every layer but "Ignore Raycast".
        /// </summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity
        {
            get { return s_gravity; }
            set { s_gravity = value; }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, null);
        }

        /// <summary>
        /// As Raycast, passing over the colliders that skip picks.
        /// </summary>
        internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, System.Predicate<Collider> skip)
        {
            hitInfo = new RaycastHit();
            float length = direction.magnitude;
            if (length == 0f)
                return false;

            Vector3 unit = direction / length;
            bool found = false;
            foreach (Collider collider in Queried(layerMask))
            {
                float distance;
                Vector3 normal;
                if (skip != null && skip(collider))
                    continue;
                if (RayBox(origin, unit, collider.bounds, out distance, out normal) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = origin + unit * distance, normal = normal, distance = distance, collider = collider };
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hitInfo;
            return Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 line = end - start;
            return Raycast(start, line, out hitInfo, line.magnitude, layerMask);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider collider in Queried(layerMask))
                if ((collider.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius)
                    return true;
            return false;
        }

        /// <summary>
        /// Run after each fixed step: every trigger whose bounds overlap another collider's, where
        /// one of the two moves with a Rigidbody, tells both objects (and those of their bodies)
        /// OnTriggerStay with the other collider.
        /// </summary>
        internal static void SendTriggerStays()
        {
            List<Collider> colliders = new List<Collider>(Queried(~0));
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider trigger = colliders[i];
                if (!trigger.isTrigger)
                    continue;

                Bounds area = trigger.bounds;
                Rigidbody triggerBody = trigger.attachedRigidbody;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider other = colliders[j];
                    // A pair of triggers is told once, from the first of the two.
                    if (j == i || (other.isTrigger && j < i))
                        continue;

                    Rigidbody otherBody = other.attachedRigidbody;
                    if ((triggerBody == null && otherBody == null) || triggerBody == otherBody || !Overlap(area, other.bounds))
                        continue;

                    Tell(trigger, "OnTriggerStay", other);
                    Tell(other, "OnTriggerStay", trigger);
                }
            }
        }

        static HashSet<KeyValuePair<Collider, Collider>> s_contacts = new HashSet<KeyValuePair<Collider, Collider>>();

        /// <summary>
        /// Run after each fixed step: two solid colliders whose bounds overlap are in contact when
        /// they move with different bodies, one at least not kinematic (a kinematic body rides with
        /// a moving one above it, as a wheel does). Both objects (and those of their bodies) are told
        /// OnCollisionEnter at the first step of a contact, OnCollisionStay at the next ones and
        /// OnCollisionExit at the first step without it; the Collision holds the other collider's
        /// object, the pair as its one contact and the other body's velocity relative to its own.
        /// </summary>
        internal static void SendCollisions()
        {
            List<Collider> colliders = new List<Collider>(Queried(~0));
            colliders.RemoveAll(collider => collider.isTrigger);
            List<Bounds> bounds = colliders.ConvertAll(collider => collider.bounds);
            HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Rigidbody body = WheelCollider.MovingBody(colliders[i]);
                    Rigidbody otherBody = WheelCollider.MovingBody(colliders[j]);
                    if ((body == null && otherBody == null) || body == otherBody || !Overlap(bounds[i], bounds[j]))
                        continue;
                    contacts.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
                    contacts.Add(new KeyValuePair<Collider, Collider>(colliders[j], colliders[i]));
                }

            foreach (KeyValuePair<Collider, Collider> contact in contacts)
                TellCollision(contact, s_contacts.Contains(contact) ? "OnCollisionStay" : "OnCollisionEnter");
            s_contacts.ExceptWith(contacts);
            foreach (KeyValuePair<Collider, Collider> contact in s_contacts)
                TellCollision(contact, "OnCollisionExit");
            s_contacts = contacts;
        }

        static void TellCollision(KeyValuePair<Collider, Collider> contact, string message)
        {
            if (contact.Key == null || contact.Value == null)
                return;

            Rigidbody body = WheelCollider.MovingBody(contact.Key);
            Rigidbody otherBody = WheelCollider.MovingBody(contact.Value);
            Tell(contact.Key, message, new Collision
            {
                gameObject = contact.Value.gameObject,
                contacts = new[] { new ContactPoint { thisCollider = contact.Key, otherCollider = contact.Value } },
                relativeVelocity = (otherBody == null ? Vector3.zero : otherBody.velocity) - (body == null ? Vector3.zero : body.velocity),
            });
        }

        static void Tell(Collider collider, string message, object value)
        {
            if (collider == null || value == null)
                return;

            Rigidbody body = collider.attachedRigidbody;
            collider.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != collider.gameObject)
                body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            for (int axis = 0; axis < 3; axis++)
                if (Mathf.Abs(a.center[axis] - b.center[axis]) > a.extents[axis] + b.extents[axis])
                    return false;
            return true;
        }

        static IEnumerable<Collider> Queried(int layerMask)
        {
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
                if (collider.enabled && collider.gameObject.activeInHierarchy && (layerMask & (1 << collider.gameObject.layer)) != 0)
                    yield return collider;
        }

        /// <summary>
        /// Slab test: the ray enters the box where it has entered all three slabs; the normal is
        /// that of the face crossed last.
        /// </summary>
        static bool RayBox(Vector3 origin, Vector3 direction, Bounds box, out float distance, out Vector3 normal)
        {
            Vector3 min = box.center - box.extents;
            Vector3 max = box.center + box.extents;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                        return false;
                    continue;
                }
                float near = ((direction[axis] > 0f ? min[axis] : max[axis]) - origin[axis]) / direction[axis];
                float far = ((direction[axis] > 0f ? max[axis] : min[axis]) - origin[axis]) / direction[axis];
                if (near > enter)
                {
                    enter = near;
                    normal = Vector3.zero;
                    normal[axis] = direction[axis] > 0f ? -1f : 1f;
                }
                exit = Mathf.Min(exit, far);
            }
            if (enter < 0f || enter > exit)
                return false;

            distance = enter;
            return true;
        }
    }
}
