/*
 * Gives the menu behaviours virtual lifecycle hooks and a set of static helpers: name lookup among
 * child objects, server calls that pass a status code to an ok or an error path and retry after a
 * second, colours built from packed hex numbers, resource loading, and overlays shown through a
 * layer object in the scene that is found by its type name or made. Tweens follow one pattern: a
 * Tween* call begins a tween from the current value, From*, Delay and the Ease* calls change that
 * tween and return it for chaining, and Animate or AnimateAndThen can jump it to its end state.
 * MenuExtensions offers the same helpers as extension methods and adds Vector3.With, which the
 * tween helpers use to change single axes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using M = UITweener.Method;

/// <summary>
/// Base of the menu behaviours: child lookup, server calls, colours, overlays and the tween helpers
/// (each Tween* starts on its own; the chainables set it up within the same frame).
/// </summary>
[Serializable]
public class MenuMonoBehaviour : MonoBehaviour {
  /// <summary>
  /// These are public and virtual so subclasses can override them. OverlayLayer.Present calls
  /// Initialize, then its init delegate, then Prepare, so a subclass's Prepare sees the values that
  /// init applied.
  /// </summary>
  public virtual void Awake() { }
  public virtual void Start() { }
  public virtual void Update() { }
  public virtual void Initialize() { }
  public virtual void Prepare() { }
  public virtual void Close() { }

  public GameObject GetChild(string name) {
    return GetChild(gameObject, name);
  }

  // Breadth-first below g, so a nearer child wins over a deeper one of the same name; null if none.
  public static GameObject GetChild(GameObject g, string name) {
    // q grows while i walks it, so the list serves as a queue and nothing is ever removed. g
    // itself is never compared. If a direct child and a grandchild both have the name, the direct
    // child is returned while q[0] is still being scanned.
    List<Transform> q = new List<Transform> { g.transform };
    for (int i = 0; i < q.Count; i++)
      foreach (Transform c in q[i]) {
        if (c.gameObject.name == name) return c.gameObject;
        q.Add(c);
      }
    return null;
  }

  public void RemoveAllChildren() {
    // Unity's Destroy is deferred to the end of the frame, so the children still count under
    // transform until then.
    foreach (Transform c in transform) Destroy(c.gameObject);
  }

  public static ServerConnection API() {
    return ServerConnection.instance;
  }

  public static Action<ServerConnection.StatusCode> APIHandler(Action ok, Action<ServerConnection.StatusCode> err) {
    // Ok calls ok; any other status goes to err, together with the code.
    return s => { if (s == ServerConnection.StatusCode.Ok) ok(); else err(s); };
  }

  public void APIDefaultErrorHandler(ServerConnection.StatusCode s, Action retry) {
    Debug.LogError("API error " + s + ", retrying");
    // The coroutine runs on this behaviour, so the retry is lost if the object is deactivated or
    // destroyed first.
    StartCoroutine(retry_later(retry));
  }

  IEnumerator retry_later(Action retry) {
    // The wait is checked once per frame. Time.time is scaled time, so a time scale of zero holds
    // the retry back.
    for (float t = Time.time + 1; Time.time < t; ) yield return null;
    retry();
  }

  public static void SendPlayLog(string event_name) {
    // The empty delegate discards the reply's status code.
    API().PostPlayerStatus(event_name, Player.status, delegate { });
  }

  // The device's share action, handed the text through a share URL.
  public void Share(string text) {
    // EscapeDataString percent-encodes the text, so "a b&c" becomes "a%20b%26c" and cannot break
    // the URL.
    Application.OpenURL("mailto:?body=" + Uri.EscapeDataString(text));
  }

  public static Button AsButton(GameObject g) {
    return g.GetComponent<Button>();
  }

  // Relative: every widget here and below, active or not, moves by delta, so paired calls cancel.
  public static void AdjustDepth(GameObject g, int delta) {
    // The widgets on g itself move too. The recursion reaches each descendant once.
    foreach (UIWidget w in g.GetComponents<UIWidget>()) w.depth += delta;
    foreach (Transform c in g.transform) AdjustDepth(c.gameObject, delta);
  }

  public static void SetWidgetActive(GameObject g, bool active) {
    g.SetActive(active);
  }

  public static Color RGB(uint c) {
    return RGBA(c, 1);
  }

  public static Color RGBA(uint c, float a) {
    // c is 0xRRGGBB, and any bits above the low 24 are ignored. For example, 0xFF8000 gives r 1, g
    // 128/255 (about 0.502) and b 0, with alpha passed in separately.
    return new Color((c >> 16 & 255) / 255f, (c >> 8 & 255) / 255f, (c & 255) / 255f, a);
  }

  // Adds n/255 to each of r, g and b.
  public static Color Brightness(Color c, int n) {
    // A negative n darkens the colour. The result is not clamped here, so n = 51 on white gives
    // 1.2 in each channel.
    return new Color(c.r + n / 255f, c.g + n / 255f, c.b + n / 255f, c.a);
  }

  public static float RandomAbs(float min, float max) {
    // The result has a magnitude in min..max and a random sign, so RandomAbs(2, 5) yields 2..5 or
    // -5..-2.
    return UnityEngine.Random.Range(min, max) * (UnityEngine.Random.Range(0f, 1f) >= 0.5f ? 1 : -1);
  }

  public static UnityEngine.Object LoadResource(string path) {
    return Resources.Load(path);
  }

  public static Texture LoadCharacterTexture(string name) {
    // Spaces become underscores, so "Red Dragon" loads menu/texture/character/Red_Dragon. The
    // result is null if the asset is missing or is not a Texture.
    return Resources.Load("menu/texture/character/" + name.Replace(" ", "_")) as Texture;
  }

  // A copy of prefab, else of menu/prefab/<name>, else a new object; put under parent at the origin.
  protected static GameObject create_under(GameObject parent, GameObject prefab, string name) {
    if (prefab == null) prefab = Resources.Load("menu/prefab/" + name) as GameObject;
    GameObject g = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(name);
    // Setting parent keeps the world transform, so the local position and scale are reset
    // afterwards to place the object at the parent's origin at unit scale.
    g.transform.parent = parent.transform;
    g.transform.localPosition = Vector3.zero;
    g.transform.localScale = Vector3.one;
    return g;
  }

  // A layer's first overlay stops the puzzle's touch and pauses the player, saying what to give back.
  protected static void pause_puzzle(out bool touch_was_enabled, out bool was_pausing) {
    PuzzleController puzzle_controller = GetPuzzleController();
    // With no PuzzleController in the scene, touch_was_enabled is false and only the pause is set.
    touch_was_enabled = puzzle_controller != null && puzzle_controller.isTouchEnable;
    if (touch_was_enabled) puzzle_controller.isTouchEnable = false;
    was_pausing = Player.isPausing;
    Player.isPausing = true;
  }

  protected static T component<T>(GameObject g) where T : Component {
    T c = g.GetComponent<T>();
    // This gets the component or adds it, so repeated calls return the same component and never
    // add a duplicate.
    return c != null ? c : g.AddComponent<T>();
  }

  // The scene object named after T, or null.
  static T find<T>() where T : Component {
    // GameObject.Find sees only active objects, so an inactive one counts as absent.
    GameObject g = GameObject.Find(typeof(T).Name);
    return g == null ? null : g.GetComponent<T>();
  }

  // The scene's layer, made when the scene has none.
  static T layer<T>() where T : Component {
    T l = find<T>();
    // The new object takes the type's name, so later finds reuse it and no second layer is made.
    return l != null ? l : new GameObject(typeof(T).Name).AddComponent<T>();
  }

  public static T PresentOverlay<T>() where T : OverlayBase {
    return PresentOverlay<T>(null);
  }

  public static T PresentOverlay<T>(Func<T, object> init) where T : OverlayBase {
    // Overlays presented here are always animated. Because init returns object, an expression
    // lambda such as o => o.Message(...) can be passed.
    return layer<OverlayLayer>().Present<T>(true, init);
  }

  public static T PresentPuzzleOverlay<T>(Func<T, object> init) where T : PuzzleOverlayBase {
    // init is wrapped in a lambda that casts the layer's overlay back to T.
    return layer<PuzzleOverlayLayer>().Present<T>(true, o => init((T)o));
  }

  public static ConfirmOverlay PresentConfirm(string message) {
    return PresentOverlay<ConfirmOverlay>(o => o.Message(message));
  }

  public static MessageOverlay PresentMessage(string message) {
    return PresentOverlay<MessageOverlay>(o => o.Message(message));
  }

  public static void PresentRanking() {
    // Unity's Social API opens the platform's own leaderboard screen.
    Social.ShowLeaderboardUI();
  }

  public static void PresentAchievements() {
    Social.ShowAchievementsUI();
  }

  public static PuzzleController GetPuzzleController() {
    // This returns null unless an active object named PuzzleController exists.
    return find<PuzzleController>();
  }

  public static InAppPurchase GetInAppPurchase() {
    return find<InAppPurchase>();
  }

  public static UITweener TweenA(GameObject g, float dur, float to) {
    // NGUI's Begin takes the current value as from. Use a From* call to override it.
    return TweenAlpha.Begin(g, dur, to);
  }

  public static UITweener TweenS(GameObject g, float dur, float to) {
    // The same factor goes to x and y, and z keeps its current scale.
    return TweenS(g, dur, to, to);
  }

  public static UITweener TweenS(GameObject g, float dur, float x, float y) {
    return TweenScale.Begin(g, dur, g.transform.localScale.With(x: x, y: y));
  }

  public static UITweener TweenSX(GameObject g, float dur, float to) {
    return TweenScale.Begin(g, dur, g.transform.localScale.With(x: to));
  }

  public static UITweener TweenSY(GameObject g, float dur, float to) {
    return TweenScale.Begin(g, dur, g.transform.localScale.With(y: to));
  }

  public static UITweener TweenX(GameObject g, float dur, float to) {
    // These tweens run in local position, and only the axes given change.
    return TweenPosition.Begin(g, dur, g.transform.localPosition.With(x: to));
  }

  public static UITweener TweenY(GameObject g, float dur, float to) {
    return TweenPosition.Begin(g, dur, g.transform.localPosition.With(y: to));
  }

  public static UITweener TweenP(GameObject g, float dur, float x, float y) {
    return TweenPosition.Begin(g, dur, g.transform.localPosition.With(x: x, y: y));
  }

  // Rotation z in degrees, started from the current angle taken within -180..180.
  public static UITweener TweenR(GameObject g, float dur, float to) {
    TweenRotation t = UITweener.Begin<TweenRotation>(g, dur);
    Vector3 e = t.value.eulerAngles;
    // For example, a current z of 350 becomes -10, so a tween to 0 turns 10 degrees instead of
    // 350.
    if (e.z > 180) e.z -= 360;
    t.from = e;
    t.to = e.With(z: to);
    return t;
  }

  // The colour without its alpha, which stays the widget's own.
  public static UITweener TweenC(GameObject g, float dur, Color to) {
    TweenColor t = TweenColor.Begin(g, dur, to);
    // A widget at alpha 0.5 tweened to white stays at 0.5.
    t.to.a = t.from.a;
    return t;
  }

  /// <summary>
  /// Each From* casts to one tween type, so applying it to a tween of another kind throws
  /// InvalidCastException.
  /// </summary>
  public static UITweener FromA(UITweener t, float a) { ((TweenAlpha)t).from = a; return t; }
  public static UITweener FromS(UITweener t, float s) { TweenScale ts = (TweenScale)t; ts.from = ts.from.With(x: s, y: s); return t; }
  public static UITweener FromSX(UITweener t, float s) { TweenScale ts = (TweenScale)t; ts.from = ts.from.With(x: s); return t; }
  public static UITweener FromX(UITweener t, float x) { TweenPosition tp = (TweenPosition)t; tp.from = tp.from.With(x: x); return t; }
  public static UITweener FromY(UITweener t, float y) { TweenPosition tp = (TweenPosition)t; tp.from = tp.from.With(y: y); return t; }
  public static UITweener FromR(UITweener t, float r) { TweenRotation tr = (TweenRotation)t; tr.from = tr.from.With(z: r); return t; }
  public static UITweener FromC(UITweener t, Color c) { ((TweenColor)t).from = c; return t; }

  /// <summary>
  /// delay is in seconds before the tween starts moving.
  /// </summary>
  public static UITweener Delay(UITweener t, float delay) { t.delay = delay; return t; }

  /// <summary>
  /// M is the alias for UITweener.Method, declared at the top of the file.
  /// </summary>
  static UITweener ease(UITweener t, M m) { t.method = m; return t; }
  public static UITweener EaseNone(UITweener t) { return ease(t, M.Linear); }
  public static UITweener EaseInSine(UITweener t) { return ease(t, M.EaseInSine); }
  public static UITweener EaseOutSine(UITweener t) { return ease(t, M.EaseOutSine); }
  public static UITweener EaseInOutSine(UITweener t) { return ease(t, M.EaseInOutSine); }
  public static UITweener EaseInCubic(UITweener t) { return ease(t, M.EaseInCubic); }
  public static UITweener EaseOutCubic(UITweener t) { return ease(t, M.EaseOutCubic); }
  public static UITweener EaseInBack(UITweener t) { return ease(t, M.EaseInBack); }
  public static UITweener EaseOutBack(UITweener t) { return ease(t, M.EaseOutBack); }
  public static UITweener EaseInExpo(UITweener t) { return ease(t, M.EaseInExpo); }
  public static UITweener EaseOutExpo(UITweener t) { return ease(t, M.EaseOutExpo); }
  public static UITweener EaseOutElastic(UITweener t) { return ease(t, M.EaseOutElastic); }
  public static UITweener EaseOutBounce(UITweener t) { return ease(t, M.EaseOutBounce); }

  // Not animated: the end state at once, and the tween stops.
  public static UITweener Animate(UITweener t, bool animated) {
    if (!animated) {
      // A factor of 1 puts the end value in place at once, and disabling the tween stops later
      // updates from moving it.
      t.tweenFactor = 1;
      t.Sample(1, true);
      t.enabled = false;
    }
    return t;
  }

  // then runs when the tween ends, or at once when not animated.
  public static UITweener AnimateAndThen(UITweener t, bool animated, CompilerGenerated.jo then) {
    // When animated, then is adapted to EventDelegate's callback form and runs on onFinished.
    // Otherwise the end state is applied first, and then runs before this method returns.
    if (animated) EventDelegate.Add(t.onFinished, CompilerGenerated.ky.Adapt(then));
    else {
      Animate(t, false);
      then();
    }
    return t;
  }

  public static UITweener AnimateAndThen(UITweener t, bool animated, CompilerGenerated.kk then) {
    // This overload converts the other delegate kind and defers to the overload above.
    return AnimateAndThen(t, animated, CompilerGenerated.lb.Adapt(then));
  }
}

/// <summary>
/// The helpers of MenuMonoBehaviour in extension form.
/// </summary>
public static class MenuExtensions {
  /// <summary>
  /// The members of MenuExtensions hold no logic of their own; each one forwards to the static
  /// helper of the same name.
  /// </summary>
  public static GameObject GetChild(this GameObject g, string name) { return MenuMonoBehaviour.GetChild(g, name); }
  public static Button AsButton(this GameObject g) { return MenuMonoBehaviour.AsButton(g); }

  public static UITweener TweenA(this GameObject g, float dur, float to) { return MenuMonoBehaviour.TweenA(g, dur, to); }
  public static UITweener TweenS(this GameObject g, float dur, float to) { return MenuMonoBehaviour.TweenS(g, dur, to); }
  // Scales x to `to` and y to `then` (a squash or a stretch).
  public static UITweener TweenS(this GameObject g, float dur, float to, float then) { return MenuMonoBehaviour.TweenS(g, dur, to, then); }
  public static UITweener TweenSY(this GameObject g, float dur, float to) { return MenuMonoBehaviour.TweenSY(g, dur, to); }
  public static UITweener TweenX(this GameObject g, float dur, float to) { return MenuMonoBehaviour.TweenX(g, dur, to); }
  public static UITweener TweenY(this GameObject g, float dur, float to) { return MenuMonoBehaviour.TweenY(g, dur, to); }
  public static UITweener TweenC(this GameObject g, float dur, Color to) { return MenuMonoBehaviour.TweenC(g, dur, to); }
  // The colour with its alpha.
  public static UITweener TweenCA(this GameObject g, float dur, Color to) { return TweenColor.Begin(g, dur, to); }

  public static UITweener FromA(this UITweener t, float a) { return MenuMonoBehaviour.FromA(t, a); }
  public static UITweener FromS(this UITweener t, float s) { return MenuMonoBehaviour.FromS(t, s); }
  public static UITweener FromX(this UITweener t, float x) { return MenuMonoBehaviour.FromX(t, x); }
  public static UITweener FromY(this UITweener t, float y) { return MenuMonoBehaviour.FromY(t, y); }
  public static UITweener Delay(this UITweener t, float delay) { return MenuMonoBehaviour.Delay(t, delay); }
  public static UITweener EaseInSine(this UITweener t) { return MenuMonoBehaviour.EaseInSine(t); }
  public static UITweener EaseOutSine(this UITweener t) { return MenuMonoBehaviour.EaseOutSine(t); }
  public static UITweener EaseInOutSine(this UITweener t) { return MenuMonoBehaviour.EaseInOutSine(t); }
  public static UITweener EaseOutCubic(this UITweener t) { return MenuMonoBehaviour.EaseOutCubic(t); }
  public static UITweener EaseInBack(this UITweener t) { return MenuMonoBehaviour.EaseInBack(t); }
  public static UITweener EaseOutBack(this UITweener t) { return MenuMonoBehaviour.EaseOutBack(t); }
  public static UITweener EaseOutExpo(this UITweener t) { return MenuMonoBehaviour.EaseOutExpo(t); }
  public static UITweener EaseOutBounce(this UITweener t) { return MenuMonoBehaviour.EaseOutBounce(t); }
  public static UITweener Animate(this UITweener t, bool animated) { return MenuMonoBehaviour.Animate(t, animated); }
  public static UITweener AnimateAndThen(this UITweener t, bool animated, CompilerGenerated.jo then) { return MenuMonoBehaviour.AnimateAndThen(t, animated, then); }

  public static Color RGB(this uint c) { return MenuMonoBehaviour.RGB(c); }
  /// <summary>
  /// A null argument keeps that component, so (1,5,3).With(y: 2) gives (1,2,3). An explicit 0 is
  /// still applied.
  /// </summary>
  public static Vector3 With(this Vector3 v, float? x = null, float? y = null, float? z = null) { return new Vector3(x ?? v.x, y ?? v.y, z ?? v.z); }
}
