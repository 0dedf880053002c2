// Stand-in for the Unity engine's GameObject: components, tag, layer, active state, lookup by name and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isPrefab;
		internal bool keepOnLoad;
		internal string tagName = "Untagged";
		int layerIndex;
		Transform ownTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool prefab)
		{
			objectName = name;
			isPrefab = prefab;
			ownTransform = new Transform();
			ownTransform.Attach(this);
			components.Add(ownTransform);
			if (!prefab) Engine.AddToScene(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }

		public string tag { get { return tagName; } set { tagName = value; } }
		public int layer { get { return layerIndex; } set { layerIndex = value; } }

		public bool CompareTag(string tag) { return tagName == tag; }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfFlag || destroyed) return false;
				Transform p = ownTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Unity 4's legacy flag: reads as active in the hierarchy, sets this object only.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value) { Engine.SetActive(this, value, false); }

		public void SetActiveRecursively(bool state) { Engine.SetActive(this, state, true); }

		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && c.IsAlive()) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type && c.IsAlive()) return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && c.IsAlive()) found.Add(c);
			return found.ToArray();
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in ownTransform.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents(type));
			foreach (Transform child in ownTransform.children)
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		static T[] Cast<T>(Component[] items)
		{
			T[] result = new T[items.Length];
			for (int i = 0; i < items.Length; i++) result[i] = (T)(object)items[i];
			return result;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (path.Contains("/"))
				{
					string full = go.transform.GetPath();
					if (full == path || full.EndsWith("/" + path)) return go;
				}
				else if (go.name == path) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tagName == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tagName == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		// Unity 4's shortcuts to the usual components.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
	}
}
