// Stand-in for the Unity engine: Resources (blank placeholder prefabs, text files, silent audio clips), TextAsset, AudioClip, written for FuguKit's headless run.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		/// <summary>
		/// Loaded as anything but a TextAsset, a path with no asset still gives a blank prefab or a
		/// silent clip, while Unity returns null.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			lock (UnityHost.Sync)
			{
				string last = path.Substring(path.LastIndexOf('/') + 1);
				string text = type == typeof(TextAsset) || type == typeof(Object) ? ReadText(path) : null;
				string key = (text != null ? "text:" : type == typeof(AudioClip) ? "audio:" : "prefab:") + path;
				if (type == typeof(TextAsset) && text == null) return null;
				if (cache.TryGetValue(key, out Object o)) { }
				else if (text != null) o = new TextAsset(text) { name = last };
				else if (type == typeof(AudioClip)) o = new AudioClip { name = last };
				else
				{
					var go = new GameObject(last, false, true);
					if (UnityHost.prefabs.TryGetValue(path, out var p))
					{
						if (p.tag != null) go.tag = p.tag;
						foreach (Type s in p.scripts) go.AddComponent(s);
						p.data?.Invoke(go);
					}
					o = go;
				}
				if (!cache.ContainsKey(key)) cache[key] = o;
				return o is GameObject g && type != typeof(Object) && type != typeof(GameObject) ? g.GetComponent(type) : o;
			}
		}

		static string ReadText(string path)
		{
			foreach (string ext in new[] { ".csv", ".txt" })
			{
				string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(f)) return File.ReadAllText(f);
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AsyncOperation : YieldInstruction { }

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Always 0 here; Unity gives the clip's duration in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}
}
