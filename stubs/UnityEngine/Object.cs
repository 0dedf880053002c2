// Stand-in for the Unity engine's Object: names, Unity's null (a destroyed object equals null), Destroy and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextInstanceId = 1;

		internal string objectName = "";
		internal bool destroyed;
		int instanceId = nextInstanceId++;

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName() { return objectName; }
		internal virtual void SetObjectName(string value) { objectName = value; }

		public int GetInstanceID() { return instanceId; }

		internal virtual bool IsAlive() { return !destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || !a.IsAlive();
			bool bNull = ReferenceEquals(b, null) || !b.IsAlive();
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.IsAlive(); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (ReferenceEquals(other, null) || !ReferenceEquals(o, null)) return this == o;
			return false;
		}

		public override int GetHashCode() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Removes the object at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.ScheduleDestroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		/// <summary>Copy of a non-scene object (an asset) for Instantiate.</summary>
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			copy.instanceId = nextInstanceId++;
			return copy;
		}
	}
}
