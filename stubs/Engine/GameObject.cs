// Stand-in for the Unity engine: GameObject, Component, Behaviour, written for FuguKit's headless run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal readonly bool inScene;
		internal readonly bool placeholderRoot;
		string tagField = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true, false) { }
		internal GameObject(string name, bool inScene, bool placeholder)
		{
			this.name = name;
			this.inScene = inScene;
			placeholderRoot = placeholder;
			var t = new Transform();
			t.go = this;
			components.Add(t);
			if (inScene) UnityHost.AddObject(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// This stub accepts any string as a tag, while Unity throws for a tag not defined in the
		/// project.
		/// </summary>
		public string tag { get { return tagField; } set { tagField = value; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelfField && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool IsPlaceholder { get { return placeholderRoot || (transform.parent != null && transform.parent.gameObject.IsPlaceholder); } }

		public void SetActive(bool value)
		{
			lock (UnityHost.Sync)
			{
				if (activeSelfField == value || destroyed) return;
				bool was = activeInHierarchy;
				activeSelfField = value;
				if (was && !activeInHierarchy) UnityHost.Deactivate(this);
				else if (!was && activeInHierarchy) UnityHost.Activate(this);
			}
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			// Under a placeholder, this stub creates and returns a missing concrete component,
			// where Unity's GetComponent returns null.
			if (IsPlaceholder && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
				return AddComponent(type);
			return null;
		}
		public T[] GetComponents<T>() { return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return AddComponent(type, 0); }
		internal Component AddComponent(Type type, int depth)
		{
			lock (UnityHost.Sync)
			{
				var c = (Component)Activator.CreateInstance(type, true);
				c.go = this;
				components.Add(c);
				UnityHost.AddScript(c);
				if (IsPlaceholder) Clone.Blank(c, depth);
				if (activeInHierarchy) UnityHost.Refresh(c);
				return c;
			}
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, Messages.NoArg); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value); }

		public static GameObject Find(string name)
		{
			lock (UnityHost.Sync)
			{
				if (!name.Contains("/"))
					return UnityHost.Objects().Find(g => g.name == name && g.activeInHierarchy);
				bool rooted = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject g in UnityHost.Objects())
				{
					if (g.name != parts[0] || (rooted && g.transform.parent != null)) continue;
					Transform t = g.transform;
					for (int i = 1; i < parts.Length && t != null; i++) t = t.children.Find(c => c.name == parts[i]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An unknown tag gives null in this stub, where Unity throws.
			lock (UnityHost.Sync) return UnityHost.Objects().Find(g => g.tagField == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, onEnabled;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				lock (UnityHost.Sync)
				{
					if (enabledField == value) return;
					enabledField = value;
					if (!destroyed && go != null && go.activeInHierarchy) UnityHost.Refresh(this);
				}
			}
		}
		public bool isActiveAndEnabled { get { return enabledField && go != null && go.activeInHierarchy; } }
	}
}
