// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour): plain C# objects
// whose life cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) is driven by Engine; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  /// <summary>
  /// Each GameObject owns its components in comps, with its Transform first, and hands life-cycle
  /// changes (entering the scene, SetActive, enabled, AddComponent, destruction) to Engine, which
  /// sends the messages. Instantiate rebuilds a tree node by node, then copies eligible fields
  /// through a map from originals to copies, so references inside the tree point at the copies.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

  // Components that implement this give their one-line state to Engine.PrintScene.
  public interface IDescribe { string Describe(); }

  public class Object {
    string _name = "";
    internal bool destroyed;

    public string name {
      get { return this is Component c ? c.gameObject._name : _name; }
      set { if (this is Component c) c.gameObject._name = value; else _name = value; }
    }
    public override string ToString() { return name + " (" + GetType().Name + ")"; }

    // A destroyed object is false and equals null, as the engine's own objects do.
    public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
    public static bool operator ==(Object a, Object b) { bool x = a, y = b; return x || y ? ReferenceEquals(a, b) : true; }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public override bool Equals(object o) { return o is Object u ? this == u : o == null && !this; }
    public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t) { if (obj) Engine.QueueDestroy(obj, t); }
    public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
    public static void DontDestroyOnLoad(Object obj) {
      GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
      if (go) go.keep = true;
    }

    // Copies a GameObject tree: serialized fields are copied, references into the tree point at the copies.
    public static Object Instantiate(Object original) {
      if (original is Component oc) {
        var g = (GameObject)Instantiate(oc.gameObject);
        return g.comps[oc.gameObject.comps.IndexOf(oc)];
      }
      // Any other object is copied field by field in memory and shares the objects it references,
      // rather than being copied through serialization as Unity does.
      if (!(original is GameObject og)) { var o = (Object)original.MemberwiseClone(); o.destroyed = false; return o; }
      var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      GameObject root = Clone(og, null, map);
      foreach (var kv in map.ToList())
        if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
      root.name = og.name + "(Clone)";
      Engine.AddToScene(root);
      return root;
    }

    static GameObject Clone(GameObject g, Transform parent, Dictionary<Object, Object> map) {
      var c = new GameObject(g.name, false) { layer = g.layer, tag = g.tag, active = g.active };
      Transform t = c.transform, s = g.transform;
      map[g] = c; map[s] = t;
      t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
      if (parent != null) { t.p = parent; parent.children.Add(t); }
      foreach (var oc in g.comps.Skip(1)) {
        var nc = (Component)Activator.CreateInstance(oc.GetType(), true);
        nc.gameObject = c; c.comps.Add(nc); map[oc] = nc;
      }
      foreach (var ch in s.children) Clone(ch.gameObject, t, map);
      return c;
    }

    static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
      for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
          if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Copyable(f.FieldType))
            f.SetValue(to, Remap(f.GetValue(from), map));
    }

    // Values, strings, engine objects and arrays/lists of them are serialized; delegates and other classes are not.
    static bool Copyable(Type t) {
      // Unity also serializes fields whose type is a custom class marked [Serializable]; here such
      // fields keep the copy's own initial values.
      if (t.IsArray) return Copyable(t.GetElementType());
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
      return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
    }

    static object Remap(object v, Dictionary<Object, Object> map) {
      if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
      if (v is Array a) {
        var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
        for (int i = 0; i < a.Length; i++) r.SetValue(Remap(a.GetValue(i), map), i);
        return r;
      }
      if (v is IList l && !(v is string)) {
        var r = (IList)Activator.CreateInstance(v.GetType());
        foreach (var e in l) r.Add(Remap(e, map));
        return r;
      }
      return v;
    }
  }

  public sealed class GameObject : Object {
    internal readonly List<Component> comps = new List<Component>();
    internal bool inScene, keep, active = true;
    public int layer;
    public string tag = "Untagged";
    public Transform transform { get; private set; }

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, true) { }
    internal GameObject(string name, bool scene) {
      this.name = name;
      transform = new Transform { gameObject = this };
      comps.Add(transform);
      if (scene) Engine.AddToScene(this);
    }

    public GameObject gameObject { get { return this; } }
    public bool activeSelf { get { return active; } }
    public bool activeInHierarchy {
      get { return inScene && active && !destroyed && (transform.p == null || transform.p.gameObject.activeInHierarchy); }
    }
    public void SetActive(bool value) { if (active != value) { active = value; Engine.Refresh(this); } }

    public Component AddComponent(Type type) {
      var c = (Component)Activator.CreateInstance(type, true);
      c.gameObject = this;
      comps.Add(c);
      if (inScene && c is MonoBehaviour b) { Engine.behaviours.Add(b); Engine.Sync(b); }
      return c;
    }
    public T AddComponent<T>() { return (T)(object)AddComponent(typeof(T)); }
    public Component GetComponent(Type type) { return comps.FirstOrDefault(type.IsInstanceOfType); }
    public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
    public Component GetComponent(string type) { return comps.FirstOrDefault(c => c.GetType().Name == type); }
    public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }
    public Camera camera { get { return GetComponent<Camera>(); } }

    /// <summary>
    /// Only a plain name matches here; Unity also accepts a slash-separated hierarchy path.
    /// </summary>
    public static GameObject Find(string name) { return Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
    /// <summary>
    /// A tag that is not defined gives an empty array here, while Unity throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

    // Calls the named method on every MonoBehaviour here (with the argument if the method takes one).
    public void SendMessage(string methodName) { foreach (var b in comps.OfType<MonoBehaviour>().ToArray()) Engine.Send(b, methodName, null, false); }
    public void SendMessage(string methodName, object value) { foreach (var b in comps.OfType<MonoBehaviour>().ToArray()) Engine.Send(b, methodName, value, true); }

    internal IEnumerable<GameObject> Tree() {
      yield return this;
      foreach (var c in transform.children.ToArray()) foreach (var g in c.gameObject.Tree()) yield return g;
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
    public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
    public Camera camera { get { return gameObject.GetComponent<Camera>(); } }
  }

  public class Behaviour : Component {
    [SerializeField] bool _enabled = true;
    public bool enabled {
      get { return _enabled; }
      set { if (_enabled != value) { _enabled = value; if (this is MonoBehaviour b && gameObject.inScene) Engine.Sync(b); } }
    }
  }

  // The game declares Awake/Start/Update etc.; Engine finds them by reflection, so none is declared here.
  public class MonoBehaviour : Behaviour {
    internal bool awoken, started, isOn;

    public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { b = this, name = methodName, due = Engine.time + time }); }
    public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.b, this)); }
    public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    public Coroutine StartCoroutine(string methodName, object value) {
      return Engine.Call(this, methodName, value, true) is IEnumerator e ? StartCoroutine(e) : null;
    }
    public static void print(object message) { Debug.Log(message); }
  }
}
