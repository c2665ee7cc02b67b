// Stand-in for the Unity engine: Object (fake null, Destroy, Instantiate), written for FuguKit's headless run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objName;
		internal bool destroyed;
		static int nextId;
		readonly int id = ++nextId;

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			UnityHost.QueueDestroy(obj, t);
		}

		public static Object Instantiate(Object original) { return Clone.Make(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone.Make(original, t => { t.position = position; t.rotation = rotation; });
		}
	}

	// Instantiate: copies a hierarchy, its components' serialized fields, remapping references inside it.
	static class Clone
	{
		internal static Object Make(Object original, Action<Transform> place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only a GameObject or a Component can be cloned in this stub; any other Object fails
			// this cast with an InvalidCastException, whereas Unity's Instantiate copies any
			// Object, such as a ScriptableObject or a material.
			GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
			lock (UnityHost.Sync)
			{
				var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				GameObject copy = CopyTree(srcGo, null, map);
				copy.name = srcGo.name + "(Clone)";
				foreach (var pair in map)
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				place?.Invoke(copy.transform);
				if (copy.activeSelf) UnityHost.Activate(copy);
				return original is GameObject ? copy : map[original];
			}
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true, src.IsPlaceholder);
			go.tag = src.tag;
			go.activeSelfField = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, st = src.transform;
			if (parent != null) { t.parentField = parent; parent.children.Add(t); }
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
				n.go = go;
				go.components.Add(n);
				UnityHost.AddScript(n);
				map[c] = n;
			}
			foreach (Transform child in st.children.ToArray()) CopyTree(child.gameObject, t, map);
			return go;
		}

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
			return t.IsValueType || t.IsDefined(typeof(SerializableAttribute));
		}

		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 8) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			if (v.GetType().IsValueType)
			{
				object boxed = v;
				foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(boxed, CopyValue(f.GetValue(boxed), map, depth + 1));
				return boxed;
			}
			// An instance of a serializable class is returned as the same reference, so the clone
			// and the original share it in this stub, unlike Unity, which copies such fields by
			// value.
			return v;
		}

		// Blank inspector data of a component that a placeholder gets, as Unity deserializes an empty prefab.
		internal static void Blank(Component c, int depth)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				if (!Serialized(f)) continue;
				Type t = f.FieldType;
				object v = f.GetValue(c);
				if (t == typeof(string) && v == null) f.SetValue(c, "");
				else if (t.IsArray && (v == null || ((Array)v).Length == 0))
				{
					Type e = t.GetElementType();
					bool objects = e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e);
					if (objects && (depth >= 2 || e.IsAbstract)) continue;
					// An empty or null serialized array gets five blank elements in this stub,
					// with new child objects for object arrays, unlike Unity, which deserializes
					// an unset array as a zero-length array.
					Array a = Array.CreateInstance(e, 5);
					for (int i = 0; i < 5; i++)
					{
						if (e == typeof(string)) a.SetValue("", i);
						else if (objects)
						{
							var child = new GameObject(f.Name + i, c.gameObject.inScene, true);
							child.transform.SetParent(c.transform, false);
							a.SetValue(e == typeof(GameObject) ? child : e == typeof(Transform) ? child.transform : (object)child.AddComponent(e, depth + 1), i);
						}
					}
					f.SetValue(c, a);
				}
			}
		}
	}
}
