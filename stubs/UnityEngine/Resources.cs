// Stand-in for UnityEngine's Resources and its assets (TextAsset, AudioClip, Texture): files under
// <AppContext.BaseDirectory>/Resources, and prefab descriptions (menu/prefab/<Name>.json) built into template GameObjects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine {
  /// <summary>
  /// Load checks the cache, then either builds a prefab template or wraps a file as an asset chosen
  /// by extension; Build makes components through FindType and fills their members from JSON
  /// through Set.
  /// </summary>
  public class TextAsset : Object { public string text { get; internal set; } }
  public class AudioClip : Object { }
  public class Texture : Object { }
  public class Texture2D : Texture { }

  public static class Resources {
    internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
    static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

    // A file named `path` or `path.<ext>`; under menu/prefab/ a `path.json` is a prefab description. Missing: null.
    public static Object Load(string path) {
      if (cache.TryGetValue(path, out var o) && o) return o;
      string full = Path.Combine(Root, path), dir = Path.GetDirectoryName(full);
      if (path.StartsWith("menu/prefab/") && File.Exists(full + ".json")) {
        using (var doc = JsonDocument.Parse(File.ReadAllText(full + ".json"))) o = Build(doc.RootElement, null, Path.GetFileName(path));
      } else {
        // A path given with its extension also loads here, whereas Unity's Resources.Load expects
        // the path without one.
        string file = File.Exists(full) ? full : Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault() : null;
        o = file == null ? null : Asset(file);
      }
      if (o != null) cache[path] = o;
      return o;
    }

    public static Object[] LoadAll(string path, Type systemTypeInstance) {
      string dir = Path.Combine(Root, path);
      if (!Directory.Exists(dir)) return new Object[0];
      return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f)
        .Select(f => Load(Path.Combine(path, Path.GetRelativePath(dir, Path.ChangeExtension(f, null))).Replace('\\', '/')))
        .Where(systemTypeInstance.IsInstanceOfType).ToArray();
    }

    static Object Asset(string file) {
      string ext = Path.GetExtension(file).ToLowerInvariant();
      // Any other extension, even an unknown one, becomes a TextAsset here; Unity makes TextAssets
      // only from text and bytes files.
      Object o = ext == ".wav" || ext == ".ogg" || ext == ".mp3" ? new AudioClip()
        : ext == ".png" || ext == ".jpg" ? new Texture2D() : (Object)new TextAsset { text = File.ReadAllText(file) };
      o.name = Path.GetFileNameWithoutExtension(file);
      return o;
    }

    // {"name":"X","components":["TypeName", {"type":"TypeName","field":value}],"children":[{...}]}; a template, not in the scene.
    static GameObject Build(JsonElement e, Transform parent, string defaultName) {
      var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : defaultName, false);
      if (parent != null) { go.transform.p = parent; parent.children.Add(go.transform); }
      if (e.TryGetProperty("components", out var comps))
        foreach (var c in comps.EnumerateArray()) {
          string tn = c.ValueKind == JsonValueKind.String ? c.GetString() : c.GetProperty("type").GetString();
          Type t = FindType(tn);
          if (t == null) { Debug.LogError("prefab " + defaultName + ": no component type " + tn); continue; }
          Component comp = t == typeof(Transform) ? go.transform : go.AddComponent(t);
          if (c.ValueKind == JsonValueKind.Object)
            foreach (var p in c.EnumerateObject()) if (p.Name != "type") Set(comp, p.Name, p.Value, defaultName);
        }
      if (e.TryGetProperty("children", out var children))
        foreach (var c in children.EnumerateArray()) Build(c, go.transform, "GameObject");
      return go;
    }

    static void Set(object target, string member, JsonElement value, string prefab) {
      const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
      for (Type t = target.GetType(); t != null; t = t.BaseType) {
        var f = t.GetField(member, flags);
        if (f != null) { f.SetValue(target, JsonSerializer.Deserialize(value.GetRawText(), f.FieldType, json)); return; }
        var p = t.GetProperty(member, flags);
        if (p != null && p.CanWrite) { p.SetValue(target, JsonSerializer.Deserialize(value.GetRawText(), p.PropertyType, json)); return; }
      }
      Debug.LogWarning("prefab " + prefab + ": " + target.GetType().Name + " has no settable member " + member);
    }

    // A component type by (full) name in the loaded assemblies, loading their references once if not found.
    static Type FindType(string name) {
      if (types.TryGetValue(name, out var t)) return t;
      for (int pass = 0; t == null && pass < 2; pass++) {
        if (pass == 1)
          foreach (var a in AppDomain.CurrentDomain.GetAssemblies().ToArray())
            foreach (var r in a.GetReferencedAssemblies()) try { Assembly.Load(r); } catch (Exception) { }
        t = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Types)
          .FirstOrDefault(x => (x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x));
      }
      return types[name] = t;
    }
    static IEnumerable<Type> Types(Assembly a) {
      try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
    }
  }
}
