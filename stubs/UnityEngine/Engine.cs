// Stand-in for the Unity engine's player loop: the host-facing driver (not Unity API) that steps frames with a fixed
// delta time, runs the components' messages, coroutines and Invokes, destroys objects and loads levels through a
// callback the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
  /// <summary>
  /// Steps the player loop one frame at a time: Step or Run drains the queued touches and GUI
  /// presses, sends messages by reflection to started, active behaviours, resumes coroutines whose
  /// yielded wait has finished, and then destroys due objects and swaps levels. The static lists
  /// here (scene, behaviours, invokes, coroutines, doomed) are filled by calls on GameObject,
  /// MonoBehaviour and Object, and Reset clears them.
  /// </summary>
  public sealed class Coroutine {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;
    internal bool done;
    internal int frame;
  }

  public static class Engine {
    /// <summary>
    /// Every frame advances Time.time by exactly this amount, whereas Unity's deltaTime is the
    /// measured length of the previous frame.
    /// </summary>
    public static float deltaTime = 1 / 60f;
    public static Action<string> onLoadLevel;
    public static string language = "en", countryCode = "US";
    public static string prefsFolder = "prefs";
    public static readonly List<string> log = new List<string>();
    public static readonly List<string> openedUrls = new List<string>();
    public static bool quiet;
    static int _seed;
    public static int seed { get { return _seed; } set { _seed = value; Random.InitState(value); } }

    internal static double time;
    internal static int frame;
    internal static readonly List<GameObject> scene = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal class Invocation { internal MonoBehaviour b; internal string name; internal double due; }
    internal static readonly List<Invocation> invokes = new List<Invocation>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    class Doomed { internal Object o; internal double due; }
    static List<Doomed> doomed = new List<Doomed>();
    internal static string pendingLevel;
    internal static AsyncOperation levelOp;
    internal static UnityEngine.Touch[] touches = new UnityEngine.Touch[0];
    static readonly List<UnityEngine.Touch> nextTouches = new List<UnityEngine.Touch>();
    static Vector2 lastTouch;
    internal static List<string> presses = new List<string>(), nextPresses = new List<string>();
    static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
    const double Eps = 1e-6;

    // One frame: Start for new components, Update, due Invokes, coroutines, LateUpdate, OnGUI, then the end of the
    // frame (destroys, pending level load).
    public static void Step() {
      frame++;
      time += deltaTime;
      touches = nextTouches.ToArray(); nextTouches.Clear();
      presses = nextPresses; nextPresses = new List<string>();
      foreach (var b in behaviours.ToArray()) if (b.isOn && !b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
      Each("Update");
      foreach (var i in invokes.Where(i => i.due <= time + Eps).ToList()) {
        invokes.Remove(i);
        if (!i.b) continue;
        if (Method(i.b.GetType(), i.name, false) == null) Debug.LogError("Trying to Invoke method: " + i.b.GetType().Name + "." + i.name + " couldn't be called.");
        else Send(i.b, i.name);
      }
      foreach (var c in coroutines.ToArray()) {
        if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
        else if (!c.done && c.frame != frame && !Waiting(c.wait)) Advance(c);
      }
      coroutines.RemoveAll(c => c.done);
      Each("LateUpdate");
      // OnGUI is sent once per frame here; Unity calls it several times per frame, once for each
      // GUI event such as layout and repaint.
      Each("OnGUI");
      EndOfFrame();
    }

    public static void Run(float seconds) {
      for (int n = (int)Math.Ceiling(seconds / deltaTime - 1e-4); n > 0; n--) Step();
    }

    // Destroys every object (also the DontDestroyOnLoad ones) at once and starts the clock, queues, log and
    // PlayerPrefs afresh; the host's settings stay.
    public static void Reset() {
      foreach (var g in scene.Where(g => g.transform.p == null).ToArray()) DestroyNow(g);
      scene.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear();
      time = 0; frame = 0; pendingLevel = null; levelOp = null;
      touches = new UnityEngine.Touch[0]; nextTouches.Clear(); presses.Clear(); nextPresses.Clear();
      log.Clear(); openedUrls.Clear();
      Application.loadedLevelName = "";
      Resources.cache.Clear();
      PlayerPrefs.data = null;
      Random.InitState(_seed);
      Social.Active = new SocialPlatforms.Local();
    }

    // Queues a touch for the next frame's Input.touches.
    public static void Touch(Vector2 screenPos, TouchPhase phase) {
      Vector2 d = phase == TouchPhase.Began ? new Vector2(0, 0) : new Vector2(screenPos.x - lastTouch.x, screenPos.y - lastTouch.y);
      nextTouches.Add(new UnityEngine.Touch { position = screenPos, deltaPosition = d, phase = phase, fingerId = 0 });
      lastTouch = screenPos;
    }

    // The device sends the game to the background (true) or brings it back (false): every active behaviour hears it.
    public static void ApplicationPause(bool pause) { Each("OnApplicationPause", pause, true); }

    // Presses the GUI.Button with this label during the next frame.
    public static void PressGUI(string label) { nextPresses.Add(label); }

    // The active scene objects as an indented tree: name [components, with the state of those that describe it].
    public static string PrintScene() {
      var sb = new StringBuilder();
      foreach (var g in scene.Where(g => g.transform.p == null && g.activeInHierarchy)) Print(sb, g, 0);
      return sb.ToString();
    }
    static void Print(StringBuilder sb, GameObject g, int depth) {
      sb.Append(' ', depth * 2).Append(g.name).Append(" [").Append(string.Join(", ", g.comps.Skip(1).Select(c =>
        c.GetType().Name + (c is Behaviour b && !b.enabled ? " (off)" : "") + (c is IDescribe d ? " " + d.Describe() : "")))).Append("]\n");
      foreach (var c in g.transform.children) if (c.gameObject.activeInHierarchy) Print(sb, c.gameObject, depth + 1);
    }

    internal static void Write(string line) {
      log.Add(line);
      if (!quiet) Console.WriteLine(line);
    }

    // ---- life cycle ----
    internal static void AddToScene(GameObject root) {
      foreach (var g in root.Tree()) {
        g.inScene = true;
        scene.Add(g);
        behaviours.AddRange(g.comps.OfType<MonoBehaviour>());
      }
      Refresh(root);
    }

    // Brings the messages of a tree in line with its active state (Awake, OnEnable, OnDisable).
    internal static void Refresh(GameObject root) {
      foreach (var g in root.Tree()) foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray()) Sync(b);
    }

    internal static void Sync(MonoBehaviour b) {
      if (b.destroyed || !b.gameObject.inScene) return;
      if (b.gameObject.activeInHierarchy && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
      bool on = b.gameObject.activeInHierarchy && b.enabled && !b.destroyed;
      if (on && !b.isOn) { b.isOn = true; Send(b, "OnEnable"); }
      else if (!on && b.isOn) { b.isOn = false; Send(b, "OnDisable"); }
    }

    static void Each(string message, object arg = null, bool withArg = false) {
      foreach (var b in behaviours.ToArray()) if (b.started && b.isOn && !b.destroyed) Send(b, message, arg, withArg);
    }

    // The most-derived declaration of the name (public or not); with an argument a one-parameter overload is preferred.
    internal static MethodInfo Method(Type type, string name, bool withArg) {
      var key = (type, name, withArg);
      if (methods.TryGetValue(key, out var m)) return m;
      for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
          .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
          .OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
      return methods[key] = m;
    }

    internal static object Call(MonoBehaviour b, string name, object arg, bool withArg) {
      var m = Method(b.GetType(), name, withArg);
      if (m == null) return null;
      try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
      catch (TargetInvocationException e) { Debug.LogError("Exception: " + e.InnerException); }
      catch (ArgumentException e) { Debug.LogError("Exception: " + e); }
      return null;
    }

    // A message that returns an IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
    internal static void Send(MonoBehaviour b, string name, object arg = null, bool withArg = false) {
      if (Call(b, name, arg, withArg) is IEnumerator e) StartCoroutine(b, e);
    }

    // ---- coroutines ----
    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
      var c = new Coroutine { owner = owner, routine = routine };
      Advance(c);
      if (!c.done) coroutines.Add(c);
      return c;
    }

    static void Advance(Coroutine c) {
      c.frame = frame;
      try {
        if (!c.routine.MoveNext()) { c.done = true; return; }
      } catch (Exception e) { c.done = true; Debug.LogError("Exception: " + e); return; }
      object y = c.routine.Current;
      c.wait = y is IEnumerator inner ? StartCoroutine(c.owner, inner) : y;
    }

    /// <summary>
    /// Only these three kinds of yielded value hold a coroutine, and any other object resumes it on
    /// the next frame as null does, whereas Unity also waits on yield instructions such as
    /// WaitForSeconds.
    /// </summary>
    static bool Waiting(object w) {
      return w is Coroutine c ? !c.done : w is WWW www ? !www.isDone : w is AsyncOperation op && !op.isDone;
    }

    // ---- destruction and level loading ----
    internal static void QueueDestroy(Object o, float t) { doomed.Add(new Doomed { o = o, due = time + t }); }

    static void EndOfFrame() {
      for (;;) {
        var now = doomed.FindAll(d => d.due <= time + Eps);
        if (now.Count == 0) break;
        doomed = doomed.FindAll(d => d.due > time + Eps);
        foreach (var d in now) DestroyNow(d.o);
      }
      if (pendingLevel == null) return;
      string level = pendingLevel;
      var op = levelOp;
      pendingLevel = null; levelOp = null;
      foreach (var g in scene.Where(g => g.transform.p == null && !g.keep).ToArray()) DestroyNow(g);
      Application.loadedLevelName = level;
      onLoadLevel?.Invoke(level);
      if (op != null) op.isDone = true;
    }

    internal static void DestroyNow(Object o) {
      if (!o) return;
      if (o is GameObject go) {
        var tree = go.Tree().ToList();
        foreach (var g in tree) foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray()) if (b.isOn) { b.isOn = false; Send(b, "OnDisable"); }
        foreach (var g in tree) foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray()) if (b.awoken) Send(b, "OnDestroy");
        go.transform.p?.children.Remove(go.transform);
        foreach (var g in tree) { g.destroyed = true; g.comps.ForEach(c => c.destroyed = true); }
        scene.RemoveAll(g => g.destroyed);
        behaviours.RemoveAll(b => b.destroyed);
      } else if (o is Component c) {
        // Destroying a Transform is silently ignored here, while Unity logs an error.
        if (c is Transform) return;
        if (c is MonoBehaviour b) {
          if (b.isOn) { b.isOn = false; Send(b, "OnDisable"); }
          if (b.awoken) Send(b, "OnDestroy");
          behaviours.Remove(b);
        }
        c.gameObject.comps.Remove(c);
        c.destroyed = true;
      } else o.destroyed = true;
    }
  }
}
