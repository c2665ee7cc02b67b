// Stand-in for the Unity engine: the player loop, scene and life cycle, driven by the host (UnityHost), written for FuguKit's headless run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityHost
	{
		public static float FrameTime = 1f / 30f;
		internal static readonly object Sync = new object();
		internal static int frame;
		internal static double time, realtime;
		static bool inFrame;
		static string pendingScene;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<(Object obj, double due)> delayed = new List<(Object, double)>();
		class Invocation { public MonoBehaviour owner; public string name; public double due; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, (float length, string message)> clips = new Dictionary<string, (float, string)>();
		static readonly List<(Animation anim, string message, double due)> clipEnds = new List<(Animation, string, double)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, (string tag, Type[] scripts, Action<GameObject> data)> prefabs = new Dictionary<string, (string, Type[], Action<GameObject>)>();
		static readonly List<Exception> exceptions = new List<Exception>();

		public static List<Exception> Exceptions { get { return exceptions; } }
		public static List<string> OpenedUrls { get; } = new List<string>();

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string path, string tag, params Type[] scripts) { prefabs[path] = (tag, scripts, null); }
		// The prefab's inspector data, written on the loaded prefab.
		public static void RegisterPrefab(string path, Action<GameObject> data) { prefabs[path] = (null, new Type[0], data); }
		// An animation clip: its length, and the message its end event sends to the playing object.
		public static void RegisterClip(string name, float length, string endMessage) { clips[name] = (length, endMessage); }
		public static void SetPrefsPath(string path) { PlayerPrefs.Open(path); }

		// A blank placeholder object in the scene (children and components appear when the code asks for them).
		public static GameObject Placeholder(string name, Transform parent = null)
		{
			var go = new GameObject(name, true, true);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		public static void LoadScene(string name)
		{
			lock (Sync)
			{
				if (inFrame) pendingScene = name;
				else Load(name);
			}
		}
		internal static void RequestScene(string name) { lock (Sync) pendingScene = name; }

		static void Load(string name)
		{
			pendingScene = null;
			// Every root object is destroyed here, with no exception for objects that Unity keeps
			// across scene loads through DontDestroyOnLoad.
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			toDestroy.Clear();
			if (scenes.TryGetValue(name, out Action build))
			{
				try { build(); } catch (Exception e) { LogException(e); }
			}
			else Error("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		public static void Reset()
		{
			lock (Sync)
			{
				foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
				objects.Clear(); scripts.Clear(); toDestroy.Clear(); delayed.Clear(); invokes.Clear(); clipEnds.Clear();
				Coroutines.running.Clear();
				pendingScene = null;
				frame = 0; time = 0; realtime = 0;
				lock (exceptions) exceptions.Clear();
				OpenedUrls.Clear();
				Resources.cache.Clear();
				Input.mousePosition = Vector3.zero;
				AudioListener.volume = 1f;
			}
		}

		public static void Step()
		{
			lock (Sync)
			{
				inFrame = true;
				try
				{
					Flush();
					frame++;
					// Both clocks move by the fixed FrameTime on each step, so realtime follows
					// frames rather than the wall clock that Unity's real time reads.
					time += FrameTime;
					realtime += FrameTime;
					MonoBehaviour[] now = scripts.ToArray();
					// Only Start, Update and LateUpdate run in each frame; FixedUpdate, which
					// Unity calls at every physics step, is never called in this stub.
					foreach (MonoBehaviour s in now)
						if (!s.destroyed && s.onEnabled && !s.started) { s.started = true; Messages.Run(s, "Start"); }
					foreach (MonoBehaviour s in now)
						if (!s.destroyed && s.onEnabled && s.started) Messages.Run(s, "Update");
					Coroutines.Step();
					foreach (MonoBehaviour s in now)
						if (!s.destroyed && s.onEnabled && s.started) Messages.Run(s, "LateUpdate");
					foreach (Invocation i in invokes.ToArray())
					{
						if (i.owner.destroyed) { invokes.Remove(i); continue; }
						if (time < i.due - 1e-5 || !invokes.Contains(i)) continue;
						invokes.Remove(i);
						MethodInfo m = Messages.Find(i.owner.GetType(), i.name, Messages.NoArg);
						if (m == null) Error("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
						else Messages.Call(i.owner, m, null);
					}
					foreach (var e in clipEnds.ToArray())
					{
						if (e.anim.destroyed) { clipEnds.Remove(e); continue; }
						if (time < e.due - 1e-5) continue;
						clipEnds.Remove(e);
						e.anim.End();
						e.anim.gameObject.SendMessage(e.message);
					}
					foreach (var d in delayed.ToArray())
						if (time >= d.due - 1e-5) { delayed.Remove(d); toDestroy.Add(d.obj); }
					Flush();
				}
				finally { inFrame = false; }
			}
		}

		public static void Wait(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < n; i++) Step();
		}

		static void Flush()
		{
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (pendingScene != null) Load(pendingScene);
		}

		public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void ApplicationQuit() { Broadcast("OnApplicationQuit", Messages.NoArg); PlayerPrefs.Save(); }
		static void Broadcast(string name, object arg)
		{
			lock (Sync)
				foreach (MonoBehaviour s in scripts.ToArray())
				{
					if (s.destroyed || !s.gameObject.activeInHierarchy) continue;
					MethodInfo m = Messages.Find(s.GetType(), name, arg);
					if (m != null) Messages.Call(s, m, arg);
				}
		}

		// Life cycle
		internal static void AddObject(GameObject go) { lock (Sync) objects.Add(go); }
		internal static List<GameObject> Objects() { return objects; }
		internal static void AddScript(Component c) { if (c is MonoBehaviour m && c.gameObject.inScene) scripts.Add(m); }

		internal static void Refresh(Component c)
		{
			if (c.destroyed || !(c is MonoBehaviour) || !c.go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Messages.Run(c, "Awake"); }
			if (c.destroyed || !c.go.activeInHierarchy) return;
			bool en = ((Behaviour)c).enabledField;
			if (en && !c.onEnabled) { c.onEnabled = true; Messages.Run(c, "OnEnable"); }
			else if (!en && c.onEnabled) { c.onEnabled = false; Messages.Run(c, "OnDisable"); }
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (go.activeInHierarchy) Refresh(c);
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf && go.activeInHierarchy) Activate(t.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour m)) continue;
				Coroutines.Stop(m, x => true);
				if (c.onEnabled) { c.onEnabled = false; Messages.Run(c, "OnDisable"); }
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf) Deactivate(t.gameObject);
		}

		// Destroy
		internal static void QueueDestroy(Object obj, float t)
		{
			lock (Sync)
			{
				if (t > 0) delayed.Add((obj, time + t));
				else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			// Destroying a Transform has no effect and logs nothing, unlike Unity, which refuses
			// it with a logged error.
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) Deactivate(g);
				DestroyTree(g);
				g.transform.parentField?.children.Remove(g.transform);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c.onEnabled) { c.onEnabled = false; Messages.Run(c, "OnDisable"); }
				Kill(c);
				c.go.components.Remove(c);
			}
			else if (!(o is Transform)) o.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) Kill(c);
			foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
			g.destroyed = true;
			objects.Remove(g);
		}

		static void Kill(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour m)
			{
				Coroutines.Stop(m, x => true);
				invokes.RemoveAll(i => i.owner == (object)m);
				if (c.awoken) Messages.Run(c, "OnDestroy");
				scripts.Remove(m);
			}
			c.destroyed = true;
		}

		// Invoke
		internal static void AddInvoke(MonoBehaviour owner, string name, float t)
		{
			lock (Sync) invokes.Add(new Invocation { owner = owner, name = name, due = time + t });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			lock (Sync) invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			lock (Sync) return invokes.Exists(i => i.owner == (object)owner && (name == null || i.name == name));
		}

		// Animation clips: a play replaces the object's clip before its end event; null stops it
		internal static void PlayClip(Animation anim, string name)
		{
			lock (Sync)
			{
				clipEnds.RemoveAll(e => e.anim == (object)anim);
				if (name != null && clips.TryGetValue(name, out var clip)) clipEnds.Add((anim, clip.message, time + clip.length));
			}
		}

		// Logged script errors
		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			lock (exceptions) exceptions.Add(e);
		}
		internal static void Error(string message)
		{
			Debug.LogError(message);
			lock (exceptions) exceptions.Add(new InvalidOperationException(message));
		}
	}
}
