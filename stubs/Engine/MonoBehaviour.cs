// Stand-in for the Unity engine: MonoBehaviour, coroutines, Invoke and messages found by name, written for FuguKit's headless run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, Messages.NoArg); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value);
			if (m == null) { UnityHost.Error("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = Messages.Call(this, m, value);
			return r is IEnumerator e ? Coroutines.Start(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }

		public void Invoke(string methodName, float time) { UnityHost.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { UnityHost.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { UnityHost.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return UnityHost.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return UnityHost.IsInvoking(this, methodName); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitFor;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	static class Coroutines
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			lock (UnityHost.Sync)
			{
				if (owner.destroyed || !owner.gameObject.activeInHierarchy)
				{
					UnityHost.Error("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
					return null;
				}
				var c = new Coroutine { owner = owner, routine = routine, methodName = name };
				running.Add(c);
				Advance(c);
				return c;
			}
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			lock (UnityHost.Sync)
				foreach (Coroutine c in running.ToArray())
					if (c.owner == (object)owner && which(c)) { c.done = true; running.Remove(c); }
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { UnityHost.LogException(e); more = false; }
			if (c.done) return;
			if (!more) { c.done = true; running.Remove(c); return; }
			object y = c.routine.Current;
			c.waitFor = null;
			c.resumeTime = 0;
			// Anything yielded other than WaitForSeconds, a Coroutine or an IEnumerator resumes on
			// the next frame in this stub, so a WaitForEndOfFrame or WaitForFixedUpdate waits a
			// whole frame, unlike Unity, which resumes these later in the same frame or at the
			// next physics step.
			c.resumeFrame = UnityHost.frame + 1;
			if (y is WaitForSeconds w) c.resumeTime = UnityHost.time + w.seconds;
			else if (y is Coroutine n) c.waitFor = n;
			else if (y is IEnumerator e) c.waitFor = Start(c.owner, e, null);
		}

		internal static void Step()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done || UnityHost.frame < c.resumeFrame) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (c.resumeTime > 0 && UnityHost.time < c.resumeTime - 1e-5) continue;
				Advance(c);
			}
		}
	}

	static class Messages
	{
		internal static readonly object NoArg = new object();
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();

		// The method of that name on the most derived type: with an argument, one whose parameter takes it, else the parameterless one.
		internal static MethodInfo Find(Type type, string name, object arg)
		{
			Type argType = arg == NoArg ? typeof(void) : arg?.GetType();
			lock (cache)
			{
				if (cache.TryGetValue((type, name, argType), out MethodInfo found)) return found;
				MethodInfo one = null, none = null;
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Any))
					{
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 0) none = none ?? m;
						else if (ps.Length == 1 && arg != NoArg && one == null &&
							(arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
					}
				return cache[(type, name, argType)] = one ?? none;
			}
		}

		internal static object Call(MonoBehaviour target, MethodInfo m, object arg)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (Exception e) { UnityHost.LogException(e); return null; }
		}

		// Calls a life cycle message if the script has it.
		internal static void Run(Component c, string name)
		{
			if (!(c is MonoBehaviour mb)) return;
			MethodInfo m = Find(c.GetType(), name, NoArg);
			if (m != null) Call(mb, m, null);
		}

		internal static bool Deliver(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				MethodInfo m = Find(c.GetType(), name, arg);
				if (m == null) continue;
				any = true;
				object r = Call(mb, m, arg == NoArg ? null : arg);
				if (r is IEnumerator e && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) Coroutines.Start(mb, e, null);
			}
			return any;
		}

		internal static void Send(GameObject go, string name, object arg)
		{
			lock (UnityHost.Sync)
			{
				if (go.destroyed || !go.activeInHierarchy) return;
				if (!Deliver(go, name, arg)) UnityHost.Error("SendMessage " + name + " has no receiver!");
			}
		}
	}
}
