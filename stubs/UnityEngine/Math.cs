// Stand-in for UnityEngine's maths and clock: Vector2, Vector3, Quaternion, Color, Rect, Mathf, LayerMask,
// a seeded Random (runs repeat) and Time (driven by Engine's fixed frame step).
using System;

namespace UnityEngine {
  /// <summary>
  /// Plain value structs with the arithmetic the game uses; Quaternion composes axis rotations in
  /// Euler and reads them back in eulerAngles, Random wraps one System.Random that Engine reseeds,
  /// and Time reads Engine's clock.
  /// </summary>
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    public override string ToString() { return $"({x:F1}, {y:F1})"; }
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
    public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
    internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    // Equal within 1e-5, as the engine compares vectors.
    public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override bool Equals(object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
    public override int GetHashCode() { return HashCode.Combine(x, y, z); }
    public override string ToString() { return $"({x:F1}, {y:F1}, {z:F1})"; }
  }

  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    // Degrees; z is applied first, then x, then y.
    public static Quaternion Euler(float x, float y, float z) { return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z); }
    static Quaternion Axis(float ax, float ay, float az, float deg) {
      double h = deg * Math.PI / 360, s = Math.Sin(h);
      return new Quaternion((float)(ax * s), (float)(ay * s), (float)(az * s), (float)Math.Cos(h));
    }
    public Vector3 eulerAngles {
      get {
        double sx = Math.Clamp(2.0 * (w * x - y * z), -1, 1);
        return new Vector3(Deg(Math.Asin(sx)), Deg(Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y))),
          Deg(Math.Atan2(2.0 * (x * y + w * z), 1 - 2.0 * (x * x + z * z))));
      }
      set { this = Euler(value.x, value.y, value.z); }
    }
    static float Deg(double rad) { double d = rad * 180 / Math.PI % 360; return (float)(d < 0 ? d + 360 : d); }
    internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

    public static Quaternion operator *(Quaternion a, Quaternion b) {
      return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }
    public static Vector3 operator *(Quaternion q, Vector3 v) {
      // v + 2w(q×v) + 2q×(q×v)
      var u = new Vector3(q.x, q.y, q.z);
      Vector3 t = Cross(u, v) * 2;
      return v + t * q.w + Cross(u, t);
    }
    static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
    public override string ToString() { return eulerAngles.ToString(); }
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b) : this(r, g, b, 1) { }
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white { get { return new Color(1, 1, 1, 1); } }
    public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
    public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
    public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
    public override string ToString() { return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"; }
  }

  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
  }

  public static class Mathf {
    public const float PI = (float)Math.PI;
    public static float Abs(float f) { return Math.Abs(f); }
    public static int Abs(int i) { return Math.Abs(i); }
    public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
    public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
    public static float Cos(float f) { return (float)Math.Cos(f); }
    public static float Sin(float f) { return (float)Math.Sin(f); }
    public static float Floor(float f) { return (float)Math.Floor(f); }
    public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
    public static float Max(float a, float b) { return a > b ? a : b; }
    public static int Max(int a, int b) { return a > b ? a : b; }
    public static float Min(float a, float b) { return a < b ? a : b; }
    public static int Min(int a, int b) { return a < b ? a : b; }
  }

  public struct LayerMask {
    /// <summary>
    /// Layer names are fixed here, unlike Unity, which reads them from the project's tag and layer
    /// settings.
    /// </summary>
    static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Piece", "BaconIgnore" };
    public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(layers, layerName); }
  }

  public static class Random {
    /// <summary>
    /// System.Random gives a different sequence from Unity's generator for the same seed, so seeded
    /// runs repeat only within this stub.
    /// </summary>
    static System.Random rng = new System.Random(0);
    public static void InitState(int seed) { rng = new System.Random(seed); }
    /// <summary>
    /// NextDouble stays below 1, so max is not drawn except through float rounding, whereas Unity's
    /// float Range includes max.
    /// </summary>
    public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    // The upper bound is excluded.
    public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    public static float value { get { return (float)rng.NextDouble(); } }
  }

  public static class Time {
    public static float deltaTime { get { return Engine.deltaTime; } }
    public static float time { get { return (float)Engine.time; } }
  }
}
