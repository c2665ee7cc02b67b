// Stand-in for the Unity engine: Time, Debug, Application, Screen, Input, Camera, audio, Animation, ParticleSystem, colliders, attributes, written for FuguKit's headless run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return UnityHost.FrameTime; } }
		public static float time { get { return (float)UnityHost.time; } }
		public static float realtimeSinceStartup { get { return (float)UnityHost.realtime; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			UnityHost.OpenedUrls.Add(url);
			Console.Error.WriteLine("OpenURL: " + url);
		}
		public static void LoadLevel(string name) { UnityHost.RequestScene(name); }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		/// <summary>
		/// Returns the first active, enabled Camera whatever its tag, unlike Unity, which requires
		/// the MainCamera tag.
		/// </summary>
		public static Camera main
		{
			get
			{
				lock (UnityHost.Sync)
					foreach (GameObject g in UnityHost.Objects())
						foreach (Component c in g.components)
							if (c is Camera cam && cam.isActiveAndEnabled) return cam;
				return null;
			}
		}
		// The screen's height spans 2 * orthographicSize world units, centred on the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, while in Unity it turns false when a non-looping clip
		/// ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class Animation : Behaviour
	{
		public readonly List<string> played = new List<string>();
		string playing;
		public bool isPlaying { get { return playing != null; } }
		/// <summary>
		/// Always returns true, unlike Unity, which returns false for a clip the Animation does not
		/// have.
		/// </summary>
		public bool Play(string animation) { played.Add(animation); playing = animation; UnityHost.PlayClip(this, animation); return true; }
		public void Stop(string name) { if (playing == name) { playing = null; UnityHost.PlayClip(this, null); } }
		internal void End() { playing = null; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.UI { static class Namespace { } }
