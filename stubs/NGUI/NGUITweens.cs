// Stand-in for the NGUI toolkit: tweens and event delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	public bool oneShot;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute() { if (mCallback != null) mCallback(); }

	public static void Add(List<EventDelegate> list, Callback callback) { Add(list, callback, false); }

	public static void Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		foreach (EventDelegate d in list)
			if (Equals(d.mCallback, callback)) return;
		list.Add(new EventDelegate(callback) { oneShot = oneShot });
	}

	// Runs the delegates present at the call; one-shots leave the list before they run, and
	// delegates added while running wait for the next Execute.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// Unlike NGUI, which walks the live list, so that delegates added during the call run in
		// the same pass, and drops a one-shot only after it runs.
		foreach (EventDelegate d in list.ToArray())
		{
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
			foreach (EventDelegate d in list)
				if (d != null && d.mCallback != null) return true;
		return false;
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut }

	public Method method = Method.Linear;
	public AnimationCurve animationCurve;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mTime;

	protected abstract void OnUpdate(float factor);
	protected abstract void Finish();

	// The small tolerance lets a tween end no later than a WaitForSeconds of the same length begun with it.
	void Update()
	{
		mTime += Time.deltaTime;
		if (mTime >= duration - 1e-4f) End();
		else OnUpdate(Ease(mTime / duration));
	}

	float Ease(float f)
	{
		if (method == Method.EaseIn) f = 1f - (float)Math.Cos(f * Math.PI * 0.5);
		else if (method == Method.EaseOut) f = (float)Math.Sin(f * Math.PI * 0.5);
		return animationCurve != null ? animationCurve.Evaluate(f) : f;
	}

	void End()
	{
		Finish();
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected static T Prepare<T>(GameObject go, float duration) where T : UITweener
	{
		// Keeps any onFinished delegates and curve from an earlier tween on the object, unlike
		// NGUI's Begin, which clears onFinished and resets the curve.
		T t = go.GetComponent<T>();
		if (t == null) t = go.AddComponent<T>();
		t.duration = duration;
		t.mTime = 0f;
		return t;
	}

	protected T Play<T>() where T : UITweener
	{
		if (duration > 0f) enabled = true;
		else End();
		return (T)this;
	}

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		return Prepare<T>(go, duration).Play<T>();
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	UIRect rect
	{
		get
		{
			UIRect r = GetComponent<UIRect>();
			return r != null ? r : gameObject.GetComponentInChildren<UIRect>();
		}
	}

	public float value
	{
		get { UIRect r = rect; return r != null ? r.alpha : to; }
		set { UIRect r = rect; if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float f) { value = from + (to - from) * f; }
	protected override void Finish() { value = to; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = Prepare<TweenAlpha>(go, duration);
		t.from = t.value;
		t.to = alpha;
		return t.Play<TweenAlpha>();
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f) { transform.localPosition = Vector3.LerpUnclamped(from, to, f); }
	protected override void Finish() { transform.localPosition = to; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition t = Prepare<TweenPosition>(go, duration);
		t.from = go.transform.localPosition;
		t.to = pos;
		return t.Play<TweenPosition>();
	}
}

public class TweenScale : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f) { transform.localScale = Vector3.LerpUnclamped(from, to, f); }
	protected override void Finish() { transform.localScale = to; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale t = Prepare<TweenScale>(go, duration);
		t.from = go.transform.localScale;
		t.to = scale;
		return t.Play<TweenScale>();
	}
}

public class TweenWidth : UITweener
{
	public int from, to;

	UIWidget widget { get { return GetComponent<UIWidget>(); } }

	protected override void OnUpdate(float f) { widget.width = (int)Math.Round(from + (to - from) * f); }
	protected override void Finish() { widget.width = to; }

	public static TweenWidth Begin(UIWidget w, float duration, int width)
	{
		TweenWidth t = Prepare<TweenWidth>(w.gameObject, duration);
		t.from = w.width;
		t.to = width;
		return t.Play<TweenWidth>();
	}
}
