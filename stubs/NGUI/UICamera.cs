// Stand-in for the NGUI UI plug-in's UICamera: holds the current touch, and delivers the host's and
// tests' presses, drags and clicks to the game's objects as NGUI does (SendMessage OnPress/OnDrag/OnClick).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
	}

	public static MouseOrTouch currentTouch;
	public static Vector2 lastTouchPosition;
	public static Camera currentCamera;
	static readonly MouseOrTouch touch = new MouseOrTouch();

	public void Awake()
	{
		Camera c = GetComponent<Camera>();
		if (c != null) currentCamera = c;
	}

	public static void Press(GameObject go, bool pressed, Vector2 pos = default)
	{
		if (pressed) touch.totalDelta = default;
		touch.pos = lastTouchPosition = pos;
		Send(go, "OnPress", pressed);
	}

	// A whole drag gesture: press, one OnDrag with the given total movement, release; no click.
	public static void Drag(GameObject go, Vector2 totalDelta, Vector2 pos = default)
	{
		Press(go, true, pos);
		touch.totalDelta = totalDelta;
		touch.pos = lastTouchPosition = new Vector2(pos.x + totalDelta.x, pos.y + totalDelta.y);
		Send(go, "OnDrag", totalDelta);
		Press(go, false, touch.pos);
	}

	public static void Click(GameObject go, Vector2 pos = default)
	{
		Press(go, true, pos);
		Press(go, false, pos);
		Send(go, "OnClick", null);
	}

	static void Send(GameObject go, string message, object arg)
	{
		currentTouch = touch;
		try { if (arg == null) go.SendMessage(message); else go.SendMessage(message, arg); }
		finally { currentTouch = null; }
	}
}
