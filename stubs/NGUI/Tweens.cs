// Stand-in for NGUI's tweens: UITweener moves a value from 'from' to 'to' over 'duration' seconds of
// game time, then runs its onFinished delegates and disables itself. TweenAlpha,
// TweenScale and TweenPosition drive a widget's or panel's alpha, the local scale and the local
// position.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mStart = -1f;
	bool mForward = true;

	public float tweenFactor { get; private set; }

	protected abstract void OnUpdate(float factor);

	/// <summary>
	/// Timed on Time.time with linear easing, no delay and no loop style; NGUI's tweens ignore the
	/// time scale by default and offer curves, a start delay and Loop or PingPong styles.
	/// </summary>
	void Update()
	{
		if (mStart < 0f) mStart = Time.time;
		float t = Time.time - mStart;
		float f = Mathf.Clamp01(duration > 0f ? t / duration : 1f);
		tweenFactor = mForward ? f : 1f - f;
		OnUpdate(tweenFactor);
		if (t >= duration)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public void ResetToBeginning() { mStart = -1f; tweenFactor = mForward ? 0f : 1f; OnUpdate(tweenFactor); }
	/// <summary>
	/// Restarts from the start of the chosen direction; NGUI's Play keeps the current factor and
	/// moves on from there.
	/// </summary>
	public void Play(bool forward = true) { mForward = forward; mStart = -1f; enabled = true; }

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T t = go.GetComponent<T>() ?? go.AddComponent<T>();
		t.duration = duration;
		t.mForward = true;
		t.mStart = -1f;
		t.enabled = true;
		return t;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}
	protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = Begin<TweenAlpha>(go, duration);
		t.from = t.value;
		t.to = alpha;
		if (duration <= 0f) { t.value = alpha; t.enabled = false; }
		return t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale t = Begin<TweenScale>(go, duration);
		t.from = t.value;
		t.to = scale;
		return t;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition t = Begin<TweenPosition>(go, duration);
		t.from = t.value;
		t.to = pos;
		return t;
	}
}
