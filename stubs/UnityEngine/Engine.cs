// Stand-in for the Unity engine's player loop: the scene, prefabs, messages, the frame loop, coroutines, Invoke, Destroy and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host of the stand-in: tests and the Player drive the game through it.</summary>
	public static partial class Engine
	{
		/// <summary>Seconds of game time per frame (before timeScale).</summary>
		public static float FrameStep = 0.02f;

		/// <summary>Exceptions thrown by scripts during messages, coroutines and invokes (logged, and the frame goes on, as in Unity).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Component> sceneComponents = new List<Component>();
		static readonly List<GameObject> prefabs = new List<GameObject>();
		static readonly Dictionary<string, GameObject> prefabPaths = new Dictionary<string, GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static int buildingScene;
		static bool inFrame;
		static string pendingLevel;
		static double fixedAccumulator;
		internal static float levelLoadTime;

		public static void Reset()
		{
			foreach (GameObject go in scene) MarkDestroyed(go);
			foreach (GameObject go in prefabs) MarkDestroyed(go);
			scene.Clear();
			sceneComponents.Clear();
			prefabs.Clear();
			prefabPaths.Clear();
			scenes.Clear();
			destroyQueue.Clear();
			pendingAwake.Clear();
			coroutines.Clear();
			invokes.Clear();
			Exceptions.Clear();
			buildingScene = 0;
			inFrame = false;
			pendingLevel = null;
			fixedAccumulator = 0;
			levelLoadTime = 0f;
			FrameStep = 0.02f;
			Time.ResetClock();
			Input.ResetState();
			Screen.SetResolution(1024, 768, true);
			Application.ResetState();
			PlayerPrefs.ClearCache();
			Random.seed = 0;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		// ---- scene and prefabs ----

		internal static void AddToScene(GameObject go) { scene.Add(go); }

		/// <summary>The live objects of the scene, in creation order (a copy, safe to change the scene while walking it).</summary>
		public static List<GameObject> SceneObjects() { return new List<GameObject>(scene); }

		/// <summary>A GameObject kept out of the scene: no messages, no Find. Children made with a prefab parent are prefab too.</summary>
		public static GameObject NewPrefab(string name) { return NewPrefab(name, null); }

		public static GameObject NewPrefab(string name, Transform parent)
		{
			GameObject go = new GameObject(name, true);
			prefabs.Add(go);
			if (parent != null) go.transform.SetParentRaw(parent);
			return go;
		}

		/// <summary>Makes a prefab loadable with Resources.Load(path).</summary>
		public static void RegisterPrefab(string path, GameObject prefab) { prefabPaths[path] = prefab; }

		internal static GameObject FindPrefab(string path)
		{
			GameObject go;
			return prefabPaths.TryGetValue(path, out go) ? go : null;
		}

		internal static void ParentChanged(Transform t)
		{
			Transform p = t.parent;
			if (p != null && p.gameObject.isPrefab && !t.gameObject.isPrefab) MakePrefab(t);
		}

		static void MakePrefab(Transform t)
		{
			GameObject go = t.gameObject;
			go.isPrefab = true;
			scene.Remove(go);
			prefabs.Add(go);
			foreach (Component c in go.components) { sceneComponents.Remove(c); pendingAwake.Remove(c); }
			foreach (Transform child in t.children) MakePrefab(child);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (needed != null && go.GetComponent(needed) == null) AddComponent(go, needed);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(go);
			go.components.Add(c);
			if (!go.isPrefab)
			{
				sceneComponents.Add(c);
				if (go.activeInHierarchy) Wake(c);
			}
			return c;
		}

		static void Wake(Component c)
		{
			if (buildingScene > 0) { pendingAwake.Add(c); return; }
			if (c.awoken || !c.IsAlive()) return;
			c.awoken = true;
			Send(c, "Awake", null);
			if (c.IsAlive() && c.IsEnabledForMessages() && c.gameObject.activeInHierarchy && !c.enableSent)
			{
				c.enableSent = true;
				Send(c, "OnEnable", null);
			}
		}

		internal static void SetActive(GameObject go, bool value, bool recursive)
		{
			List<GameObject> subtree = new List<GameObject>();
			Collect(go.transform, subtree);
			List<bool> before = new List<bool>();
			foreach (GameObject g in subtree) before.Add(g.activeInHierarchy);
			go.activeSelfFlag = value;
			if (recursive) foreach (GameObject g in subtree) g.activeSelfFlag = value;
			if (go.isPrefab) return;
			for (int i = 0; i < subtree.Count; i++)
			{
				GameObject g = subtree[i];
				bool now = g.activeInHierarchy;
				if (now == before[i]) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (now)
					{
						if (!c.awoken) Wake(c);
						else if (c.IsEnabledForMessages() && !c.enableSent) { c.enableSent = true; Send(c, "OnEnable", null); }
					}
					else
					{
						if (c.enableSent) { c.enableSent = false; Send(c, "OnDisable", null); }
						MonoBehaviour mb = c as MonoBehaviour;
						if (!ReferenceEquals(mb, null)) StopCoroutines(mb);
					}
				}
			}
		}

		static void Collect(Transform t, List<GameObject> into)
		{
			into.Add(t.gameObject);
			foreach (Transform child in t.children) Collect(child, into);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (ReferenceEquals(b.gameObject, null) || b.gameObject.isPrefab || !b.awoken || !b.IsAlive()) return;
			if (!b.gameObject.activeInHierarchy) return;
			if (b.enabled && !b.enableSent) { b.enableSent = true; Send(b, "OnEnable", null); }
			else if (!b.enabled && b.enableSent) { b.enableSent = false; Send(b, "OnDisable", null); }
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
			if (!ReferenceEquals(go, null)) go.transform.root.gameObject.keepOnLoad = true;
		}

		// ---- messages ----

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		/// <summary>The methods a script class has under a message name, most derived first, at any access level.</summary>
		static MethodInfo[] FindMethods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) list.Add(m);
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls the named message on a script; returns whether it has one. A coroutine-returning message starts a coroutine.</summary>
		internal static bool Send(Component c, string name, object arg)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (ReferenceEquals(mb, null)) return false;
			MethodInfo[] methods = FindMethods(c.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo chosen = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { chosen = m; break; }
				if (ps.Length == 0 && chosen == null) chosen = m;
			}
			if (chosen == null) return false;
			object result = Call(mb, chosen, chosen.GetParameters().Length == 1 ? new object[] { arg } : null);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && mb.IsAlive()) StartCoroutine(mb, routine);
			return true;
		}

		static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
				return null;
			}
		}

		static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		/// <summary>SendMessage: the named method on every enabled script of an active object.</summary>
		internal static bool SendMessage(GameObject go, string name, object arg)
		{
			if (!go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c.IsAlive() && c.IsEnabledForMessages() && Send(c, name, arg)) received = true;
			return received;
		}

		static bool Live(Component c)
		{
			return c.IsAlive() && c.awoken && c.IsEnabledForMessages() && c.gameObject.activeInHierarchy;
		}

		static void Broadcast(string name)
		{
			foreach (Component c in sceneComponents.ToArray())
				if (Live(c) && c.started) Send(c, name, null);
		}

		// ---- the frame loop ----

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
			RunFrames(Math.Max(frames, 1));
		}

		/// <summary>One frame: FixedUpdate steps, Start, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, Destroy, level load.</summary>
		public static void RunFrame()
		{
			inFrame = true;
			try
			{
				Time.BeginFrame(FrameStep);
				float delta = Time.deltaTime;
				fixedAccumulator += delta;
				while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-5)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					RunStarts();
					foreach (Component c in sceneComponents.ToArray())
					{
						if (!Live(c)) continue;
						if (c is MonoBehaviour) { if (c.started) Send(c, "FixedUpdate", null); }
						else Hook(c, true);
					}
					Time.deltaTime = delta;
				}
				RunStarts();
				foreach (Component c in sceneComponents.ToArray())
				{
					if (!Live(c)) continue;
					if (c is MonoBehaviour) { if (c.started) Send(c, "Update", null); }
					else Hook(c, false);
				}
				RunInvokes();
				RunCoroutines(false);
				Broadcast("LateUpdate");
				Broadcast("OnGUI");
				RunCoroutines(true);
				RunDestroys();
				if (pendingLevel != null)
				{
					string level = pendingLevel;
					pendingLevel = null;
					LoadLevelNow(level);
				}
			}
			finally
			{
				inFrame = false;
				Input.EndFrame();
			}
		}

		static void Hook(Component c, bool fixedStep)
		{
			try
			{
				if (fixedStep) c.EngineFixedUpdate(); else c.EngineUpdate();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		static void RunStarts()
		{
			foreach (Component c in sceneComponents.ToArray())
			{
				if (c.started || !Live(c)) continue;
				c.started = true;
				Send(c, "Start", null);
			}
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null)) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(e => e.Value <= Time.time + 1e-5f);
			destroyQueue.RemoveAll(e => e.Value <= Time.time + 1e-5f);
			foreach (KeyValuePair<Object, float> e in due) DestroyNow(e.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (!ReferenceEquals(go, null)) { DestroyObject(go); return; }
			Component c = obj as Component;
			if (!ReferenceEquals(c, null))
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				DestroyComponent(c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			Transform parent = go.transform.parent;
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
			go.destroyed = true;
			if (parent != null) parent.children.Remove(go.transform);
			scene.Remove(go);
			prefabs.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.enableSent) { c.enableSent = false; Send(c, "OnDisable", null); }
			if (c.awoken) Send(c, "OnDestroy", null);
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null)) { StopCoroutines(mb); CancelInvoke(mb, null); }
			sceneComponents.Remove(c);
			pendingAwake.Remove(c);
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		// ---- levels ----

		/// <summary>Registers the builder of a level: Application.LoadLevel(name) runs it.</summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes.RemoveAll(s => s.Key == name);
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static void LoadLevel(string name)
		{
			if (inFrame) pendingLevel = name;
			else LoadLevelNow(name);
		}

		internal static string LevelName(int index)
		{
			return index >= 0 && index < scenes.Count ? scenes[index].Key : null;
		}

		static void LoadLevelNow(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Application.BeginLoad(index, name);
			foreach (GameObject go in scene.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyObject(go);
			buildingScene++;
			try
			{
				scenes[index].Value();
			}
			finally
			{
				buildingScene--;
			}
			levelLoadTime = Time.time;
			List<Component> built = new List<Component>(pendingAwake);
			pendingAwake.Clear();
			foreach (Component c in built)
				if (c.IsAlive() && c.gameObject.activeInHierarchy) Wake(c);
			foreach (Component c in sceneComponents.ToArray())
				if (Live(c)) Send(c, "OnLevelWasLoaded", index);
			Application.EndLoad();
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || !original.IsAlive()) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (ReferenceEquals(source, null) && original is Component) source = ((Component)original).gameObject;
			if (ReferenceEquals(source, null)) return original.CloneAsset();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> copies = new List<GameObject>();
			GameObject root = CloneTree(source, null, map, copies);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) Serializer.CopyFields(pair.Key, pair.Value, map);
			root.name = source.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (GameObject go in copies)
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) Wake(c);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> copies)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.tagName = source.tagName;
			copy.layer = source.layer;
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copies.Add(copy);
			if (parent != null) copy.transform.SetParentRaw(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform || !c.IsAlive()) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.Attach(copy);
				copy.components.Add(nc);
				sceneComponents.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, copy.transform, map, copies);
			return copy;
		}
	}
}
