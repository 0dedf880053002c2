// Stand-in for the Unity engine's CharacterController and CollisionFlags: an upright box that Move slides along what it meets.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public partial class CharacterController : Collider
    {
        private const float SKIN = 0.0001f;
        private const int MAX_STEPS = 64;

        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        private CollisionFlags _collisionFlags;
        private Vector3 _velocity;

        public bool isGrounded
        {
            get { return (_collisionFlags & CollisionFlags.Below) != 0; }
        }

        public CollisionFlags collisionFlags
        {
            get { return _collisionFlags; }
        }

        /// <summary>The speed of the last Move: how far it went over the frame time.</summary>
        public Vector3 velocity
        {
            get { return _velocity; }
        }

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            // Upright whatever the object's rotation, as the engine's capsule is.
            float d = radius * 2f;
            Vector3 scale = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(center, scale);
            Vector3 h = Vector3.Scale(new Vector3(d, Mathf.Max(height, d), d), new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z))) * 0.5f;
            min = c - h;
            max = c + h;
        }

        /// <summary>
        /// Moves by the motion in small steps, one axis at a time. Colliders with no body or a kinematic one stop
        /// it; free bodies are pushed (they take on its velocity) but do not stop it. Each collider met gets
        /// OnControllerColliderHit, first meetings get OnCollisionEnter, and triggers entered OnTriggerEnter.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            _collisionFlags = CollisionFlags.None;
            if (!IsLive)
                return _collisionFlags;
            Vector3 start = transform.position;
            List<Collider> others = new List<Collider>();
            foreach (Collider c in Physics.LiveColliders())
            {
                if (c != this && !IsOwn(c))
                    others.Add(c);
            }
            List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
            List<Collider> triggers = new List<Collider>();
            Vector3 dir = motion.magnitude > 0f ? motion.normalized : Vector3.zero;
            int steps = Mathf.Clamp(Mathf.CeilToInt(motion.magnitude / Mathf.Max(radius * 0.5f, 0.01f)), 1, MAX_STEPS);
            Vector3 part = motion / steps;
            for (int s = 0; s < steps; s++)
            {
                // Each step moves along y, then x, then z (the loop runs 1, 0, 2). Unity sweeps a
                // capsule along the whole motion and climbs steps up to stepOffset, which this
                // stub does not model.
                for (int axis = 1; axis != 3; axis = axis == 1 ? 0 : axis == 0 ? 2 : 3)
                {
                    float delta = Physics.Get(part, axis);
                    if (delta != 0f)
                        MoveAxis(axis, delta, others, hits, dir, motion.magnitude);
                }
                Vector3 min, max;
                GetWorldBox(out min, out max);
                foreach (Collider c in others)
                {
                    if (c.isTrigger && !triggers.Contains(c) && Overlaps(c))
                        triggers.Add(c);
                }
            }
            float dt = Time.deltaTime;
            _velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
            foreach (ControllerColliderHit hit in hits)
            {
                if (hit.collider.IsLive && IsLive)
                    Physics.Touch(this, hit.collider, true, hit.point, hit.normal * -1f);
            }
            foreach (Collider c in triggers)
            {
                if (c.IsLive && IsLive)
                    Physics.Touch(this, c, true, Vector3.zero, Vector3.zero);
            }
            foreach (ControllerColliderHit hit in hits)
            {
                if (hit.collider.IsLive && IsLive)
                    gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            }
            return _collisionFlags;
        }

        private void MoveAxis(int axis, float delta, List<Collider> others, List<ControllerColliderHit> hits, Vector3 dir, float length)
        {
            transform.position = transform.position + Physics.Axis(axis, delta);
            Vector3 min, max;
            GetWorldBox(out min, out max);
            foreach (Collider c in others)
            {
                if (c.isTrigger)
                    continue;
                Vector3 oMin, oMax;
                c.GetWorldBox(out oMin, out oMax);
                if (!Physics.BoxesMeet(min + new Vector3(SKIN, SKIN, SKIN), max - new Vector3(SKIN, SKIN, SKIN), oMin, oMax))
                    continue;
                Vector3 normal = Physics.Axis(axis, delta > 0f ? -1f : 1f);
                Vector3 point = new Vector3(Mathf.Clamp(transform.position.x, oMin.x, oMax.x), Mathf.Clamp(transform.position.y, oMin.y, oMax.y), Mathf.Clamp(transform.position.z, oMin.z, oMax.z));
                Rigidbody body = c.attachedRigidbody;
                // Only colliders with no body or a kinematic one block the controller here.
                // Unity's controller is blocked by every non-trigger collider, dynamic rigidbodies
                // included, and never pushes rigidbodies by itself.
                if (body == null || body.isKinematic)
                {
                    // Back off to the face it ran into.
                    float back = delta > 0f ? Physics.Get(oMin, axis) - Physics.Get(max, axis) : Physics.Get(oMax, axis) - Physics.Get(min, axis);
                    transform.position = transform.position + Physics.Axis(axis, back);
                    GetWorldBox(out min, out max);
                    _collisionFlags |= axis != 1 ? CollisionFlags.Sides : delta < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                }
                bool known = false;
                foreach (ControllerColliderHit h in hits)
                    known |= h.collider == c;
                if (!known)
                    hits.Add(new ControllerColliderHit(this, c, point, normal, dir, length));
            }
        }

        /// <summary>Colliders of this object, its children, or its own body.</summary>
        private bool IsOwn(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t == transform)
                    return true;
            }
            Rigidbody body = attachedRigidbody;
            return body != null && c.attachedRigidbody == body;
        }

        protected internal override void EngineFixedUpdate()
        {
            // Forget the colliders it no longer meets, so that meeting them again sends Enter again.
            foreach (Collider c in Physics.LiveColliders())
            {
                if (c != this && !Physics.StillTouching(this, c))
                    Physics.Touch(this, c, false, Vector3.zero, Vector3.zero);
            }
        }
    }
}
