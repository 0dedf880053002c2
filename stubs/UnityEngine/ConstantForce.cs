// Stand-in for the Unity engine's ConstantForce: pushes the object's rigidbody by a fixed force every fixed step.
namespace UnityEngine
{
    public partial class ConstantForce : Behaviour
    {
        public Vector3 force;
        public Vector3 relativeForce;

        protected internal override void EngineFixedUpdate()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null)
                body.AddForce(force + transform.rotation * relativeForce);
        }
    }
}
