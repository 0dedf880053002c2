// Stand-in for the Unity engine's Component and Behaviour: a part of a GameObject, with Unity 4's shortcuts and the engine's frame hooks.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool started;
		internal bool enableSent;

		internal void Attach(GameObject go) { owner = go; }

		internal override bool IsAlive() { return !destroyed && !ReferenceEquals(owner, null) && !owner.destroyed; }

		internal override string GetObjectName() { return ReferenceEquals(owner, null) ? objectName : owner.name; }
		internal override void SetObjectName(string value) { if (ReferenceEquals(owner, null)) objectName = value; else owner.name = value; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string tag) { return owner.CompareTag(tag); }

		/// <summary>Called by the engine each fixed step for components of active objects (enabled ones when a Behaviour).</summary>
		protected internal virtual void EngineFixedUpdate() { }

		/// <summary>Called by the engine each frame for components of active objects (enabled ones when a Behaviour).</summary>
		protected internal virtual void EngineUpdate() { }

		internal virtual bool IsEnabledForMessages() { return true; }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return owner.GetComponentsInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }

		// Unity 4's shortcuts to the usual components.
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
	}

	public partial class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		internal override bool IsEnabledForMessages() { return m_Enabled; }
	}
}
