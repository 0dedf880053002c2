// Stand-in for the Unity engine's Collider, BoxCollider, SphereCollider and CapsuleCollider: a box of bounds in world space that the plain physics tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        // Every collider made; Physics looks through the ones still alive and in the scene.
        internal static readonly List<Collider> all = new List<Collider>();
        private static int _made;
        internal readonly int physicsId;

        [SerializeField] private bool _enabled = true;
        public bool isTrigger;

        public Collider()
        {
            all.Add(this);
            physicsId = ++_made;
        }

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>The rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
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

        /// <summary>The world-space box around the collider.</summary>
        internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position;
            min = c;
            max = c;
        }

        /// <summary>Box of a local box (centre, size) turned into world space by this object's transform.</summary>
        protected void LocalBoxToWorld(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            Vector3 h = size * 0.5f;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(center.x + ((i & 1) == 0 ? -h.x : h.x),
                                             center.y + ((i & 2) == 0 ? -h.y : h.y),
                                             center.z + ((i & 4) == 0 ? -h.z : h.z));
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }

        /// <summary>Largest absolute scale of the object, for radii.</summary>
        protected float MaxScale()
        {
            Vector3 s = transform.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        /// <summary>Alive, enabled and on an active object of the running scene.</summary>
        internal bool IsLive
        {
            get { return this != null && _enabled && Physics.InScene(gameObject); }
        }

        internal Vector3 WorldCenter
        {
            get
            {
                Vector3 min, max;
                GetWorldBox(out min, out max);
                return (min + max) * 0.5f;
            }
        }

        /// <summary>Whether the two colliders' bounds meet, or come within the margin.</summary>
        internal bool Overlaps(Collider other, float margin = 0f)
        {
            Vector3 aMin, aMax, bMin, bMax;
            GetWorldBox(out aMin, out aMax);
            other.GetWorldBox(out bMin, out bMax);
            Vector3 m = new Vector3(margin, margin, margin);
            return Physics.BoxesMeet(aMin - m, aMax + m, bMin, bMax);
        }

        /// <summary>Where a ray enters the bounds: the slab test on the world box.</summary>
        internal virtual bool RayTest(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 min, max;
            GetWorldBox(out min, out max);
            return Physics.RayBox(ray, min, max, maxDistance, out distance, out normal);
        }
    }

    // Stand-in for the Unity engine's BoxCollider: a box of the given centre and size in the object's space.
    public partial class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            LocalBoxToWorld(center, size, out min, out max);
        }
    }

    // Stand-in for the Unity engine's SphereCollider: a ball of the given centre and radius.
    public partial class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = radius * MaxScale();
            Vector3 e = new Vector3(r, r, r);
            min = c - e;
            max = c + e;
        }

        internal override bool RayTest(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = radius * MaxScale();
            Vector3 d = ray.direction;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, d);
            float q = Vector3.Dot(oc, oc) - r * r;
            distance = 0f;
            normal = Vector3.zero;
            float disc = b * b - q;
            if (disc < 0f)
                return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f)
                t = q <= 0f ? 0f : -b + Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance)
                return false;
            distance = t;
            normal = (ray.origin + d * t - c).normalized;
            return true;
        }
    }

    // Stand-in for the Unity engine's CapsuleCollider: the box around an upright capsule (radius, height, direction axis).
    public partial class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            float d = radius * 2f;
            float h = Mathf.Max(height, d);
            Vector3 size = direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d);
            LocalBoxToWorld(center, size, out min, out max);
        }
    }
}
