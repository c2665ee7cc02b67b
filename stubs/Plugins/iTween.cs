// Stand-in for the iTween plug-in (Hash, MoveTo, ShakePosition, AudioTo; every ease linear), moving over game time, for FuguKit's headless run.
using System;
using System.Collections;
using UnityEngine;

// One running tween, a component on the object it moves; removed when done (loops run forever).
// A new tween of the same kind on an object replaces the running one.
public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	public string kind;
	public LoopType loopType;
	float time = 1f, factor, direction = 1f;
	bool isLocal, flip;
	Vector3 start, end;
	AudioSource audioSource;

	// Keys are matched without case ("easeType" = "easetype").
	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject go, Hashtable h)
	{
		iTween it = Launch(go, "move", h, false);
		it.end = h["position"] is Vector3 p ? p : it.start;
		if (h.ContainsKey("x")) it.end.x = Convert.ToSingle(h["x"]);
		if (h.ContainsKey("y")) it.end.y = Convert.ToSingle(h["y"]);
		if (h.ContainsKey("z")) it.end.z = Convert.ToSingle(h["z"]);
	}

	// end holds the shake amount; the object returns to its start when the shake ends.
	public static void ShakePosition(GameObject go, Hashtable h)
	{
		iTween it = Launch(go, "shake", h, false);
		it.end = h["amount"] is Vector3 a ? a : Vector3.zero;
		if (h.ContainsKey("x")) it.end.x = Convert.ToSingle(h["x"]);
		if (h.ContainsKey("y")) it.end.y = Convert.ToSingle(h["y"]);
		if (h.ContainsKey("z")) it.end.z = Convert.ToSingle(h["z"]);
	}

	// start.x/end.x: volume, start.y/end.y: pitch.
	public static void AudioTo(GameObject go, float volume, float pitch, float time)
	{
		iTween it = Launch(go, "audio", Hash("time", time), false);
		it.audioSource = go.GetComponent<AudioSource>();
		if (it.audioSource != null) it.start = new Vector3(it.audioSource.volume, it.audioSource.pitch, 0f);
		it.end = new Vector3(volume, pitch, 0f);
	}

	/// <summary>
	/// Only time, islocal and looptype are read. Keys such as delay and oncomplete, which iTween
	/// honours, are ignored here.
	/// </summary>
	static iTween Launch(GameObject go, string kind, Hashtable h, bool localByDefault)
	{
		foreach (iTween old in go.GetComponents<iTween>())
			if (old.kind == kind) { old.enabled = false; Destroy(old); }
		iTween it = go.AddComponent<iTween>();
		it.kind = kind;
		if (h.ContainsKey("time")) it.time = Convert.ToSingle(h["time"]);
		it.isLocal = h.ContainsKey("islocal") ? (bool)h["islocal"] : localByDefault;
		object loop = h["looptype"];
		if (loop is LoopType lt) it.loopType = lt;
		else if (loop is string s) it.loopType = (LoopType)Enum.Parse(typeof(LoopType), s, true);
		it.start = it.isLocal ? go.transform.localPosition : go.transform.position;
		return it;
	}

	protected void Update()
	{
		factor += (time > 0f ? Time.deltaTime / time : 1f) * direction;
		if (loopType == LoopType.pingPong)
		{
			if (factor > 1f) { factor = 2f - factor; direction = -1f; }
			else if (factor < 0f) { factor = -factor; direction = 1f; }
		}
		else if (loopType == LoopType.loop) factor -= Mathf.Floor(factor);
		bool done = loopType == LoopType.none && factor >= 1f;
		Apply(done ? 1f : factor);
		if (done) { enabled = false; Destroy(this); }
	}

	void Apply(float f)
	{
		if (kind == "audio")
		{
			if (audioSource == null) return;
			audioSource.volume = start.x + (end.x - start.x) * f;
			audioSource.pitch = start.y + (end.y - start.y) * f;
			return;
		}
		Vector3 p;
		if (kind == "move")
			p = new Vector3(start.x + (end.x - start.x) * f, start.y + (end.y - start.y) * f, start.z + (end.z - start.z) * f);
		else
		{
			// shake: an offset that alternates each frame and dies out (no Random, so the game's draws stay as they are)
			flip = !flip;
			float s = (flip ? 1f : -1f) * (1f - f);
			p = new Vector3(start.x + end.x * s, start.y + end.y * s, start.z + end.z * s);
		}
		if (isLocal) transform.localPosition = p;
		else transform.position = p;
	}
}
