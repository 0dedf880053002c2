// Stand-in for the Unity engine's Rigidbody and ForceMode: a body that integrates its velocities each fixed step, no solver.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public partial class Rigidbody : Component
    {
        // Below these speeds for this long, a body goes to sleep.
        private const float SLEEP_SPEED = 0.05f;
        private const float SLEEP_TIME = 0.5f;

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        [SerializeField] private bool _sleeping;
        [SerializeField] private float _stillTime;
        [SerializeField] private Vector3 _lastPosition;
        [SerializeField] private bool _hasLastPosition;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
                return;
            velocity += VelocityChange(force, mode);
            WakeUp();
        }

        /// <summary>Pushes the body at a world point: the part off the centre turns it (a push above the centre tips it over).</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForceAtPosition(force, position, ForceMode.Force);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            if (isKinematic)
                return;
            Vector3 dv = VelocityChange(force, mode);
            velocity += dv;
            Vector3 arm = position - CenterOfMass();
            // Angular change from the lever arm, with the inertia of a solid box of the body's bounds.
            float inertia = Mathf.Max(InertiaRadiusSqr(), 0.0001f);
            angularVelocity += Vector3.Cross(arm, dv) / inertia;
            WakeUp();
        }

        public void Sleep()
        {
            _sleeping = true;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
            _sleeping = false;
            _stillTime = 0f;
        }

        public bool IsSleeping()
        {
            return _sleeping;
        }

        private Vector3 VelocityChange(Vector3 force, ForceMode mode)
        {
            float m = Mathf.Max(mass, 0.0001f);
            switch (mode)
            {
                case ForceMode.Impulse: return force / m;
                case ForceMode.VelocityChange: return force;
                case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
                default: return force * (Time.fixedDeltaTime / m);
            }
        }

        /// <summary>The centre of the bounds of the body's own colliders, or its position.</summary>
        internal Vector3 CenterOfMass()
        {
            Collider c = GetComponent<Collider>();
            return c != null ? c.WorldCenter : transform.position;
        }

        private float InertiaRadiusSqr()
        {
            Collider c = GetComponent<Collider>();
            if (c == null)
                return 0.25f;
            Vector3 min, max;
            c.GetWorldBox(out min, out max);
            Vector3 s = max - min;
            return (s.x * s.x + s.y * s.y + s.z * s.z) / 12f;
        }

        /// <summary>The velocity the body moves with: its own, or for a kinematic one, the last step's motion.</summary>
        internal Vector3 MotionVelocity()
        {
            return isKinematic ? Physics.MovedVelocity(this) : velocity;
        }

        internal Vector3 LastPosition
        {
            get { return _hasLastPosition ? _lastPosition : transform.position; }
        }

        protected internal override void EngineFixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (!isKinematic && !_sleeping)
            {
                if (useGravity)
                    velocity += Physics.gravity * dt;
                velocity *= Mathf.Clamp01(1f - drag * dt);
                angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
                Vector3 before = transform.position;
                transform.position = before + velocity * dt;
                float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (angle > 0f)
                    transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
                Physics.RestOnStatic(this, before);
                UpdateSleep(dt);
            }
            Physics.StepContacts(this);
            _lastPosition = transform.position;
            _hasLastPosition = true;
        }

        private void UpdateSleep(float dt)
        {
            if (velocity.magnitude < SLEEP_SPEED && angularVelocity.magnitude < SLEEP_SPEED && (!useGravity || Physics.IsResting(this)))
            {
                _stillTime += dt;
                if (_stillTime >= SLEEP_TIME)
                    Sleep();
            }
            else
            {
                _stillTime = 0f;
            }
        }
    }
}
