// Stand-in for UnityEngine's Transform: a node of the object hierarchy with local position/rotation/scale and
// world values computed through its parents.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    public Vector3 localPosition, localScale = Vector3.one;
    public Quaternion localRotation = Quaternion.identity;
    internal Transform p;
    internal readonly List<Transform> children = new List<Transform>();

    // Re-parenting keeps the world position, rotation and scale, as the engine does.
    public Transform parent {
      get { return p; }
      set {
        if (ReferenceEquals(value, p)) return;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        p?.children.Remove(this);
        p = value;
        p?.children.Add(this);
        position = wp; rotation = wr;
        Vector3 ps = p == null ? Vector3.one : p.lossyScale;
        localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        Engine.Refresh(gameObject);
      }
    }
    public Transform GetChild(int index) { return children[index]; }
    /// <summary>
    /// Enumerates a copy taken when iteration starts, so adding or removing children inside a
    /// foreach doesn't change it; Unity's enumerator reads the live child list by index.
    /// </summary>
    public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

    // A name or an "a/b" path of direct children.
    public Transform Find(string name) {
      Transform t = this;
      foreach (var part in name.Split('/')) if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
      return t;
    }

    public Vector3 position {
      get { return p == null ? localPosition : p.TransformPoint(localPosition); }
      set { localPosition = p == null ? value : p.InverseTransformPoint(value); }
    }
    public Quaternion rotation {
      get { return p == null ? localRotation : p.rotation * localRotation; }
      set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
    }
    internal Vector3 lossyScale { get { return p == null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }

    public Vector3 TransformPoint(Vector3 v) {
      v = localPosition + localRotation * Vector3.Scale(localScale, v);
      return p == null ? v : p.TransformPoint(v);
    }
    public Vector3 InverseTransformPoint(Vector3 v) {
      if (p != null) v = p.InverseTransformPoint(v);
      v = Quaternion.Inverse(localRotation) * (v - localPosition);
      return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
    }
    static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
  }
}
