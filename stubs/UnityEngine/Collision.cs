// Stand-in for the Unity engine's Collision, ContactPoint and ControllerColliderHit: what a contact message tells.
namespace UnityEngine
{
    public class Collision
    {
        private readonly Collider _collider;
        private readonly Vector3 _relativeVelocity;
        private readonly ContactPoint[] _contacts;

        internal Collision(Collider other, Vector3 relativeVelocity, Vector3 point, Vector3 normal)
        {
            _collider = other;
            _relativeVelocity = relativeVelocity;
            // There is always exactly one contact point here. Unity can report several contacts
            // for one collision, and its ContactPoint also carries thisCollider and separation,
            // which this stub lacks.
            _contacts = new ContactPoint[] { new ContactPoint(point, normal, other) };
        }

        public Collider collider { get { return _collider; } }
        public GameObject gameObject { get { return _collider.gameObject; } }
        public Transform transform { get { return _collider.transform; } }
        public Rigidbody rigidbody { get { return _collider.attachedRigidbody; } }
        public Vector3 relativeVelocity { get { return _relativeVelocity; } }
        public ContactPoint[] contacts { get { return _contacts; } }
    }

    public struct ContactPoint
    {
        private Vector3 _point;
        private Vector3 _normal;
        private Collider _otherCollider;

        internal ContactPoint(Vector3 point, Vector3 normal, Collider other)
        {
            _point = point;
            _normal = normal;
            _otherCollider = other;
        }

        public Vector3 point { get { return _point; } }
        public Vector3 normal { get { return _normal; } }
        public Collider otherCollider { get { return _otherCollider; } }
    }

    public class ControllerColliderHit
    {
        private readonly CharacterController _controller;
        private readonly Collider _collider;
        private readonly Vector3 _point;
        private readonly Vector3 _normal;
        private readonly Vector3 _moveDirection;
        private readonly float _moveLength;

        internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal, Vector3 moveDirection, float moveLength)
        {
            _controller = controller;
            _collider = collider;
            _point = point;
            _normal = normal;
            _moveDirection = moveDirection;
            _moveLength = moveLength;
        }

        public CharacterController controller { get { return _controller; } }
        public Collider collider { get { return _collider; } }
        public GameObject gameObject { get { return _collider.gameObject; } }
        public Transform transform { get { return _collider.transform; } }
        public Rigidbody rigidbody { get { return _collider.attachedRigidbody; } }
        public Vector3 point { get { return _point; } }
        public Vector3 normal { get { return _normal; } }
        public Vector3 moveDirection { get { return _moveDirection; } }
        public float moveLength { get { return _moveLength; } }
    }
}
