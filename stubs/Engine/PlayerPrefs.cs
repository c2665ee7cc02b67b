// Stand-in for the Unity engine: PlayerPrefs, kept in memory and saved as JSON to the file the host names, written for FuguKit's headless run.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, string[]> data = new Dictionary<string, string[]>();
		static string file;

		internal static void Open(string path)
		{
			lock (gate)
			{
				file = path;
				data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) : new Dictionary<string, string[]>();
			}
		}

		/// <summary>
		/// Writes only when Open was given a file, and only on this call; Unity also saves by
		/// itself when the application quits.
		/// </summary>
		public static void Save()
		{
			lock (gate)
				if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(data));
		}

		static void Set(string key, string type, string value) { lock (gate) data[key] = new[] { type, value }; }
		static string Get(string key, string type) { lock (gate) return data.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null; }

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static bool HasKey(string key) { lock (gate) return data.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (gate) data.Remove(key); }
		public static void DeleteAll() { lock (gate) data.Clear(); }
	}
}
