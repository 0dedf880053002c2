// Stand-in for the Unity engine's coroutine and Invoke scheduler (part of the Engine host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		sealed class Routine
		{
			public MonoBehaviour owner;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public Coroutine handle;
			public object wait;
			public float resumeAt;
			public int steppedFrame = -1;
		}

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		static readonly List<Routine> coroutines = new List<Routine>();
		static readonly List<Invocation> invokes = new List<Invocation>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner, handle = new Coroutine() };
			r.stack.Push(routine);
			coroutines.Add(r);
			Step(r);
			return r.handle;
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine handle)
		{
			foreach (Routine r in coroutines.FindAll(x => x.owner == owner && x.handle == handle)) Finish(r);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Routine r in coroutines.FindAll(x => ReferenceEquals(x.owner, owner))) Finish(r);
		}

		static void Finish(Routine r)
		{
			r.handle.finished = true;
			coroutines.Remove(r);
		}

		/// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
		static void Step(Routine r)
		{
			r.steppedFrame = Time.frameCount;
			r.wait = null;
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					Finish(r);
					return;
				}
				if (!more) { r.stack.Pop(); continue; }
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null) { r.stack.Push(nested); continue; }
				WaitForSeconds seconds = current as WaitForSeconds;
				if (seconds != null) r.resumeAt = Time.time + seconds.seconds;
				r.wait = current;
				return;
			}
			Finish(r);
		}

		/// <summary>Resumes the coroutines whose wait is over (the end-of-frame ones when endOfFrame is set).</summary>
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Routine r in coroutines.ToArray())
			{
				if (!coroutines.Contains(r)) continue;
				if (!r.owner.IsAlive() || !r.owner.gameObject.activeInHierarchy) { Finish(r); continue; }
				if (r.steppedFrame == Time.frameCount) continue;
				if ((r.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (Ready(r)) Step(r);
			}
		}

		static bool Ready(Routine r)
		{
			if (r.wait is WaitForSeconds) return Time.time >= r.resumeAt - 1e-5f;
			Coroutine other = r.wait as Coroutine;
			if (other != null) return other.finished;
			WWW www = r.wait as WWW;
			if (www != null) { www.WaitForCompletion(); return true; }
			return true;
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Exists(i => ReferenceEquals(i.owner, owner) && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || i.time > Time.time + 1e-5f) continue;
				if (!i.owner.IsAlive()) { invokes.Remove(i); continue; }
				if (i.repeat > 0f) i.time += i.repeat;
				else invokes.Remove(i);
				MethodInfo m = Array.Find(FindMethods(i.owner.GetType(), i.method), x => x.GetParameters().Length == 0);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
				Call(i.owner, m, null);
			}
		}
	}
}
