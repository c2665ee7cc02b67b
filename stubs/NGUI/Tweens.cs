// Stand-in for NGUI's tweeners (UITweener, TweenPosition/Scale/Rotation/Alpha/Color), driven by Update on game time, for FuguKit's headless run.
using System.Collections.Generic;
using UnityEngine;

// Plays while enabled: each Update moves the factor by deltaTime/duration. Style Once ends at the end
// value, disables itself, then runs onFinished; Loop and PingPong keep going.
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public float tweenFactor;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float direction = 1f;

	// A blank tweener (from/to never set) takes the object's current value, so it leaves it in place.
	protected void Awake() { HoldIfBlank(); }

	protected abstract void HoldIfBlank();
	protected abstract void Sample(float factor);

	public void Play(bool forward = true)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void ResetToBeginning()
	{
		tweenFactor = direction > 0f ? 0f : 1f;
		Sample(tweenFactor);
	}

	protected void Update()
	{
		tweenFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
		if (style == Style.Loop)
		{
			tweenFactor -= Mathf.Floor(tweenFactor);
		}
		else if (style == Style.PingPong)
		{
			if (tweenFactor > 1f) { tweenFactor = 2f - tweenFactor; direction = -1f; }
			else if (tweenFactor < 0f) { tweenFactor = -tweenFactor; direction = 1f; }
		}
		else if (direction > 0f ? tweenFactor >= 1f : tweenFactor <= 0f)
		{
			tweenFactor = direction > 0f ? 1f : 0f;
			Sample(tweenFactor);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		Sample(tweenFactor);
	}

	// The widget on the object, if any (a placeholder's GetComponent would add a blank one).
	protected static UIWidget FindWidget(GameObject go)
	{
		UIWidget[] ws = go.GetComponents<UIWidget>();
		return ws.Length > 0 ? ws[0] : null;
	}

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f)
	{
		return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void HoldIfBlank() { if (from == Vector3.zero && to == Vector3.zero) from = to = transform.localPosition; }
	protected override void Sample(float f) { transform.localPosition = Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void HoldIfBlank() { if (from == Vector3.zero && to == Vector3.zero) from = to = transform.localScale; }
	protected override void Sample(float f) { transform.localScale = Lerp(from, to, f); }
}

// from/to are Euler angles in degrees.
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void HoldIfBlank() { if (from == Vector3.zero && to == Vector3.zero) from = to = transform.localRotation.eulerAngles; }
	protected override void Sample(float f)
	{
		Vector3 e = Lerp(from, to, f);
		transform.localRotation = Quaternion.Euler(e.x, e.y, e.z);
	}
}

// Drives the alpha of the widget on the same object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void HoldIfBlank()
	{
		UIWidget w = FindWidget(gameObject);
		if (from == 1f && to == 1f && w != null) from = to = w.alpha;
	}

	protected override void Sample(float f)
	{
		UIWidget w = FindWidget(gameObject);
		if (w != null) w.alpha = from + (to - from) * f;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = go.GetComponent<TweenAlpha>();
		if (t == null) t = go.AddComponent<TweenAlpha>();
		UIWidget w = FindWidget(go);
		t.from = w != null ? w.alpha : 1f;
		t.to = alpha;
		t.duration = duration;
		t.tweenFactor = 0f;
		t.Play(true);
		return t;
	}
}

// Drives the color of the widget on the same object.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void HoldIfBlank()
	{
		UIWidget w = FindWidget(gameObject);
		if (from == Color.white && to == Color.white && w != null) from = to = w.color;
	}

	protected override void Sample(float f)
	{
		UIWidget w = FindWidget(gameObject);
		if (w != null)
			w.color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f,
				from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}
}
