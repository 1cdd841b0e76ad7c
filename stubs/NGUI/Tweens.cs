// Stand-in for the NGUI UI plug-in's tweens TweenPosition, TweenScale, TweenRotation, TweenAlpha and
// TweenColor: each eases its value from `from` to `to` (see UITweener).
using System.Collections.Generic;
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float v, bool isFinished) { value = from + (to - from) * v; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tw = Begin<TweenPosition>(go, duration);
		tw.from = tw.value;
		tw.to = pos;
		return tw;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from, to;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float v, bool isFinished) { value = from + (to - from) * v; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tw = Begin<TweenScale>(go, duration);
		tw.from = tw.value;
		tw.to = scale;
		return tw;
	}
}

// from/to are Euler angles in degrees, interpolated per axis (so 0 to 360 is a full turn).
public class TweenRotation : UITweener
{
	public Vector3 from, to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void OnUpdate(float v, bool isFinished)
	{
		Vector3 e = from + (to - from) * v;
		value = Quaternion.Euler(e.x, e.y, e.z);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation tw = Begin<TweenRotation>(go, duration);
		tw.from = tw.value.eulerAngles;
		tw.to = rot.eulerAngles;
		return tw;
	}
}

// Works on the object's widget or, when it has none, on the topmost widgets below it.
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	internal static List<UIWidget> WidgetsOf(Transform t, List<UIWidget> found = null)
	{
		if (found == null) found = new List<UIWidget>();
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null) found.Add(w);
		else foreach (Transform c in t) WidgetsOf(c, found);
		return found;
	}

	public float value
	{
		get { List<UIWidget> ws = WidgetsOf(transform); return ws.Count > 0 ? ws[0].alpha : 1f; }
		set { foreach (UIWidget w in WidgetsOf(transform)) w.alpha = value; }
	}

	protected override void OnUpdate(float v, bool isFinished) { value = from + (to - from) * v; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tw = Begin<TweenAlpha>(go, duration);
		tw.from = tw.value;
		tw.to = alpha;
		return tw;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	public Color value
	{
		// Only UI widgets are read and tinted here; NGUI's TweenColor also drives a Light or a
		// renderer's material colour when there is no widget.
		get { List<UIWidget> ws = TweenAlpha.WidgetsOf(transform); return ws.Count > 0 ? ws[0].color : Color.white; }
		set { foreach (UIWidget w in TweenAlpha.WidgetsOf(transform)) w.color = value; }
	}

	protected override void OnUpdate(float v, bool isFinished) { value = from + (to - from) * v; }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tw = Begin<TweenColor>(go, duration);
		tw.from = tw.value;
		tw.to = color;
		return tw;
	}
}
