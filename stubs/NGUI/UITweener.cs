// Stand-in for the NGUI UI plug-in's UITweener (as patched in the game: more easings, and Penner-form
// statics easeOutBounce/easeInBack...): interpolates over game time, honours delay and easing, then
// disables itself and fires onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour, IDescribe
{
	public enum Method
	{
		Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut,
		EaseInSine, EaseOutSine, EaseInOutSine, EaseInCubic, EaseOutCubic, EaseInBack, EaseOutBack,
		EaseInExpo, EaseOutExpo, EaseOutElastic, EaseOutBounce
	}

	public Method method = Method.Linear;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float factor;
	float elapsed;
	bool started;

	public float tweenFactor { get { return factor; } set { factor = Math.Clamp(value, 0f, 1f); } }

	public void Update()
	{
		// The start value shows from the first frame, delay included.
		if (!started) { started = true; elapsed = 0f; Sample(factor, false); }
		float dt = Time.deltaTime;
		elapsed += dt;
		if (elapsed < delay) return;
		// The frame that ends the delay counts only the time past it.
		factor = duration > 0f ? factor + Math.Min(dt, elapsed - delay) / duration : 1f;
		// Within float rounding of the end counts as the end (n steps of 1/60 may sum to 0.99999).
		if (factor < 0.99999f) { Sample(factor, false); return; }
		factor = 1f;
		Sample(1f, true);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	public void Sample(float factor, bool isFinished)
	{
		// Every easing ends exactly on 1.
		OnUpdate(factor >= 1f ? 1f : Ease(method, Math.Clamp(factor, 0f, 1f)), isFinished);
	}

	protected abstract void OnUpdate(float value, bool isFinished);

	// Reuses the object's tween of that type (so a new tween replaces a running one) as a fresh one.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tw = go.GetComponent<T>();
		if (tw == null) tw = go.AddComponent<T>();
		tw.duration = duration;
		tw.delay = 0f;
		tw.method = Method.Linear;
		tw.onFinished.Clear();
		tw.factor = 0f;
		tw.started = false;
		tw.enabled = true;
		return tw;
	}

	public string Describe() { return "at " + factor.ToString("0.00") + " of " + duration + "s"; }

	static float Ease(Method m, float x)
	{
		switch (m)
		{
			case Method.EaseIn: case Method.EaseInSine: return easeInSine(x, 0f, 1f, 1f);
			case Method.EaseOut: case Method.EaseOutSine: return easeOutSine(x, 0f, 1f, 1f);
			case Method.EaseInOut: case Method.EaseInOutSine: return easeInOutSine(x, 0f, 1f, 1f);
			case Method.BounceIn: return 1f - easeOutBounce(1f - x, 0f, 1f, 1f);
			case Method.BounceOut: case Method.EaseOutBounce: return easeOutBounce(x, 0f, 1f, 1f);
			case Method.EaseInCubic: return easeInCubic(x, 0f, 1f, 1f);
			case Method.EaseOutCubic: return easeOutCubic(x, 0f, 1f, 1f);
			case Method.EaseInBack: return easeInBack(x, 0f, 1f, 1f);
			case Method.EaseOutBack: return easeOutBack(x, 0f, 1f, 1f);
			case Method.EaseInExpo: return easeInExpo(x, 0f, 1f, 1f);
			case Method.EaseOutExpo: return easeOutExpo(x, 0f, 1f, 1f);
			case Method.EaseOutElastic: return easeOutElastic(x, 0f, 1f, 1f);
			default: return x;
		}
	}

	// Penner form: t time, b begin, c change, d duration.
	const float Overshoot = 1.70158f;

	public static float easeInSine(float t, float b, float c, float d) { return c - c * (float)Math.Cos(t / d * Math.PI / 2) + b; }
	public static float easeOutSine(float t, float b, float c, float d) { return c * (float)Math.Sin(t / d * Math.PI / 2) + b; }
	public static float easeInOutSine(float t, float b, float c, float d) { return c / 2 * (1f - (float)Math.Cos(t / d * Math.PI)) + b; }
	public static float easeInCubic(float t, float b, float c, float d) { t /= d; return c * t * t * t + b; }
	public static float easeOutCubic(float t, float b, float c, float d) { t = t / d - 1f; return c * (t * t * t + 1f) + b; }
	public static float easeInBack(float t, float b, float c, float d) { t /= d; return c * t * t * ((Overshoot + 1f) * t - Overshoot) + b; }
	public static float easeOutBack(float t, float b, float c, float d) { t = t / d - 1f; return c * (t * t * ((Overshoot + 1f) * t + Overshoot) + 1f) + b; }
	public static float easeInExpo(float t, float b, float c, float d) { return t <= 0f ? b : c * (float)Math.Pow(2, 10 * (t / d - 1f)) + b; }
	public static float easeOutExpo(float t, float b, float c, float d) { return t >= d ? b + c : c * (1f - (float)Math.Pow(2, -10 * t / d)) + b; }

	public static float easeOutElastic(float t, float b, float c, float d)
	{
		t /= d;
		if (t <= 0f) return b;
		if (t >= 1f) return b + c;
		const float period = 0.3f;
		return c * (float)(Math.Pow(2, -10 * t) * Math.Sin((t - period / 4) * 2 * Math.PI / period)) + c + b;
	}

	public static float easeOutBounce(float t, float b, float c, float d)
	{
		t /= d;
		if (t < 1 / 2.75f) return c * 7.5625f * t * t + b;
		if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return c * (7.5625f * t * t + 0.75f) + b; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return c * (7.5625f * t * t + 0.9375f) + b; }
		t -= 2.625f / 2.75f;
		return c * (7.5625f * t * t + 0.984375f) + b;
	}
}
