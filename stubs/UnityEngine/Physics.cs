// Stand-in for the Unity engine's Physics: ray casts and overlap tests on collider bounds, and the contact messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        // Colliders in contact stay so until they part by more than this.
        private const float CONTACT_MARGIN = 0.01f;

        private static Vector3 _gravity = new Vector3(0f, -9.81f, 0f);

        // Pairs of colliders touching since an earlier step: a pair gets its Enter message once.
        private static readonly HashSet<long> _contacts = new HashSet<long>();
        private static readonly Dictionary<long, Collider[]> _contactPairs = new Dictionary<long, Collider[]>();

        public static Vector3 gravity
        {
            get { return _gravity; }
            set { _gravity = value; }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Cast(ray, distance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            return Cast(ray, distance, layerMask).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return RaycastAll(ray, distance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
        }

        /// <summary>The colliders whose bounds come within the radius of the position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask))
                    continue;
                Vector3 min, max;
                c.GetWorldBox(out min, out max);
                Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if ((nearest - position).magnitude <= radius)
                    found.Add(c);
            }
            return found.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, AllLayers);
        }

        private static List<RaycastHit> Cast(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask))
                    continue;
                float d;
                Vector3 normal;
                if (c.RayTest(ray, distance, out d, out normal))
                    hits.Add(new RaycastHit(c, ray.origin + ray.direction * d, normal, d));
            }
            return hits;
        }

        private static bool InMask(Collider c, int layerMask)
        {
            int layer = c.gameObject.layer;
            return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
        }

        /// <summary>Whether the object takes part in the running scene: alive, active, not a prefab.</summary>
        internal static bool InScene(GameObject go)
        {
            return go != null && !go.isPrefab && go.activeInHierarchy;
        }

        internal static List<Collider> LiveColliders()
        {
            List<Collider> live = new List<Collider>();
            for (int i = Collider.all.Count - 1; i >= 0; i--)
            {
                Collider c = Collider.all[i];
                if (c == null)
                    Collider.all.RemoveAt(i);
                else if (c.IsLive)
                {
                    live.Add(c);
                }
            }
            live.Reverse();
            return live;
        }

        internal static bool BoxesMeet(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        /// <summary>Slab test of a ray against a box: distance to where it enters (0 when it starts inside) and the face normal.</summary>
        internal static bool RayBox(Ray ray, Vector3 min, Vector3 max, float maxDistance, out float distance, out Vector3 normal)
        {
            float tNear = 0f;
            float tFar = maxDistance;
            int axisNear = -1;
            float signNear = 0f;
            distance = 0f;
            normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Get(ray.origin, axis), d = Get(ray.direction, axis);
                float lo = Get(min, axis), hi = Get(max, axis);
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float sign = -1f;
                if (t1 > t2)
                {
                    float s = t1; t1 = t2; t2 = s;
                    sign = 1f;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axisNear = axis;
                    signNear = sign;
                }
                if (t2 < tFar)
                    tFar = t2;
                if (tNear > tFar)
                    return false;
            }
            distance = tNear;
            if (axisNear >= 0)
                normal = Axis(axisNear, signNear);
            else
                normal = ray.direction * -1f;
            return true;
        }

        internal static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        internal static Vector3 Axis(int axis, float sign)
        {
            return new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
        }

        internal static Vector3 MovedVelocity(Rigidbody body)
        {
            float dt = Time.fixedDeltaTime;
            return dt > 0f ? (body.transform.position - body.LastPosition) / dt : Vector3.zero;
        }

        /// <summary>The velocity an object moves with: its body's, or a character controller's.</summary>
        internal static Vector3 VelocityOf(Collider c)
        {
            CharacterController controller = c as CharacterController;
            if (controller != null)
                return controller.velocity;
            Rigidbody body = c.attachedRigidbody;
            return body != null ? body.MotionVelocity() : Vector3.zero;
        }

        private static bool IsStatic(Collider c)
        {
            return !(c is CharacterController) && c.attachedRigidbody == null;
        }

        /// <summary>
        /// A falling body that comes down onto a collider with no body of its own is put on top of it, and the
        /// contact slows it: the only support there is, so that knocked objects come to rest.
        /// </summary>
        internal static void RestOnStatic(Rigidbody body, Vector3 before)
        {
            if (body.velocity.y > 0f)
                return;
            foreach (Collider own in body.GetComponents<Collider>())
            {
                if (own.isTrigger || !own.IsLive)
                    continue;
                Vector3 min, max;
                own.GetWorldBox(out min, out max);
                float drop = before.y - body.transform.position.y;
                foreach (Collider other in LiveColliders())
                {
                    if (other == own || other.isTrigger || !IsStatic(other))
                        continue;
                    Vector3 oMin, oMax;
                    other.GetWorldBox(out oMin, out oMax);
                    // Only what came down from above: the body's centre was over the top before the step.
                    if (!BoxesMeet(min, max, oMin, oMax) || (min.y + max.y) * 0.5f + drop < oMax.y)
                        continue;
                    body.transform.position = body.transform.position + new Vector3(0f, oMax.y - min.y, 0f);
                    body.velocity = new Vector3(body.velocity.x * 0.9f, 0f, body.velocity.z * 0.9f);
                    body.angularVelocity = body.angularVelocity * 0.9f;
                    own.GetWorldBox(out min, out max);
                }
            }
        }

        /// <summary>Whether the body lies on a collider that has no body of its own.</summary>
        internal static bool IsResting(Rigidbody body)
        {
            foreach (Collider own in body.GetComponents<Collider>())
            {
                Vector3 min, max;
                own.GetWorldBox(out min, out max);
                min.y -= 0.01f;
                foreach (Collider other in LiveColliders())
                {
                    if (other == own || other.isTrigger || !IsStatic(other))
                        continue;
                    Vector3 oMin, oMax;
                    other.GetWorldBox(out oMin, out oMax);
                    if (BoxesMeet(min, max, oMin, oMax))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// After a body moved: each collider it now meets for the first time gets the Enter message on both
        /// sides (OnTriggerEnter for triggers, OnCollisionEnter otherwise); pairs that parted are forgotten.
        /// </summary>
        internal static void StepContacts(Rigidbody body)
        {
            List<Collider> live = LiveColliders();
            foreach (Collider own in body.GetComponents<Collider>())
            {
                if (!own.IsLive)
                    continue;
                foreach (Collider other in live)
                {
                    if (other == own || other.attachedRigidbody == body)
                        continue;
                    // Two kinematic or resting bodies and still colliders do not report meeting each other.
                    if (!own.isTrigger && !other.isTrigger && body.isKinematic && IsStatic(other))
                        continue;
                    Touch(own, other, StillTouching(own, other), Vector3.zero, Vector3.zero);
                }
            }
            Prune();
        }

        /// <summary>
        /// Whether two colliders meet. A pair already in contact stays so while apart by less than the margin
        /// and the step's motion: bodies moved one after the other in a step may part for that step.
        /// </summary>
        internal static bool StillTouching(Collider a, Collider b)
        {
            if (!_contacts.Contains(Key(a, b)))
                return a.Overlaps(b);
            float motion = (VelocityOf(a).magnitude + VelocityOf(b).magnitude) * Time.fixedDeltaTime;
            return a.Overlaps(b, CONTACT_MARGIN + motion);
        }

        /// <summary>
        /// Records whether two colliders touch; when they start to, sends the Enter messages. For two solid
        /// colliders the slower one, if it has a free body, takes on the other's velocity first. Returns true
        /// when the pair has just met.
        /// </summary>
        internal static bool Touch(Collider a, Collider b, bool touching, Vector3 point, Vector3 normal)
        {
            long key = Key(a, b);
            if (!touching)
            {
                if (_contacts.Remove(key))
                    _contactPairs.Remove(key);
                return false;
            }
            if (_contacts.Contains(key))
                return false;
            _contacts.Add(key);
            _contactPairs[key] = new Collider[] { a, b };
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                return true;
            }
            if (normal == Vector3.zero)
                ContactOf(a, b, out point, out normal);
            Vector3 va = VelocityOf(a), vb = VelocityOf(b);
            Vector3 relative = va - vb;
            Collision onA = new Collision(b, relative * -1f, point, normal * -1f);
            Collision onB = new Collision(a, relative, point, normal);
            Rigidbody hit = va.magnitude >= vb.magnitude ? b.attachedRigidbody : a.attachedRigidbody;
            if (hit != null && !hit.isKinematic)
            {
                hit.velocity = va.magnitude >= vb.magnitude ? va : vb;
                hit.WakeUp();
            }
            a.gameObject.SendMessage("OnCollisionEnter", onA, SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage("OnCollisionEnter", onB, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>Centre of the overlap of the two boxes, and the normal from a towards b along the shallowest axis.</summary>
        internal static void ContactOf(Collider a, Collider b, out Vector3 point, out Vector3 normal)
        {
            Vector3 aMin, aMax, bMin, bMax;
            a.GetWorldBox(out aMin, out aMax);
            b.GetWorldBox(out bMin, out bMax);
            Vector3 lo = new Vector3(Mathf.Max(aMin.x, bMin.x), Mathf.Max(aMin.y, bMin.y), Mathf.Max(aMin.z, bMin.z));
            Vector3 hi = new Vector3(Mathf.Min(aMax.x, bMax.x), Mathf.Min(aMax.y, bMax.y), Mathf.Min(aMax.z, bMax.z));
            point = (lo + hi) * 0.5f;
            Vector3 depth = hi - lo;
            Vector3 towards = (bMin + bMax) * 0.5f - (aMin + aMax) * 0.5f;
            int axis = depth.x <= depth.y && depth.x <= depth.z ? 0 : depth.y <= depth.z ? 1 : 2;
            normal = Axis(axis, Get(towards, axis) >= 0f ? 1f : -1f);
        }

        private static void Prune()
        {
            List<long> gone = new List<long>();
            foreach (KeyValuePair<long, Collider[]> pair in _contactPairs)
            {
                if (!pair.Value[0].IsLive || !pair.Value[1].IsLive)
                    gone.Add(pair.Key);
            }
            foreach (long key in gone)
            {
                _contacts.Remove(key);
                _contactPairs.Remove(key);
            }
        }

        private static long Key(Collider a, Collider b)
        {
            long ia = a.physicsId, ib = b.physicsId;
            return ia < ib ? (ia << 32) | ib : (ib << 32) | ia;
        }
    }

    // Stand-in for the Unity engine's Ray: an origin and a unit direction.
    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return _origin + _direction * distance;
        }
    }

    // Stand-in for the Unity engine's RaycastHit: what a ray cast met.
    public struct RaycastHit
    {
        private Collider _collider;
        private Vector3 _point;
        private Vector3 _normal;
        private float _distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            _collider = collider;
            _point = point;
            _normal = normal;
            _distance = distance;
        }

        public Collider collider { get { return _collider; } }
        public Vector3 point { get { return _point; } }
        public Vector3 normal { get { return _normal; } }
        public float distance { get { return _distance; } }
        public Transform transform { get { return _collider != null ? _collider.transform : null; } }
        public Rigidbody rigidbody { get { return _collider != null ? _collider.attachedRigidbody : null; } }
    }
}
