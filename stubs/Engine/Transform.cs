// Stand-in for the Unity engine: Transform (hierarchy, local and world placement), written for FuguKit's headless run.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return parentField; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			lock (UnityHost.Sync)
			{
				if (p == parentField) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool was = gameObject.activeInHierarchy;
				parentField?.children.Remove(this);
				parentField = p;
				p?.children.Add(this);
				if (worldPositionStays)
				{
					position = pos;
					rotation = rot;
					Vector3 ps = p == null ? Vector3.one : p.lossyScale;
					localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				}
				bool now = gameObject.activeInHierarchy;
				if (was && !now) UnityHost.Deactivate(gameObject);
				else if (!was && now) UnityHost.Activate(gameObject);
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 position
		{
			get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
			set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
			set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentField == null ? v : parentField.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentField != null) p = parentField.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform FindChild(string path) { return Find(path); }
		public Transform Find(string path)
		{
			lock (UnityHost.Sync)
			{
				Transform t = this;
				foreach (string part in path.Split('/'))
				{
					Transform next = t.children.Find(c => c.name == part);
					// A missing child returns null only when the parent is not a placeholder;
					// under a placeholder it is created on the spot, unlike Unity, whose Find
					// always gives null for a missing child.
					if (next == null)
					{
						if (!t.gameObject.IsPlaceholder || t.destroyed) return null;
						next = new GameObject(part, gameObject.inScene, true).transform;
						next.SetParent(t, false);
					}
					t = next;
				}
				return t;
			}
		}
	}
}
