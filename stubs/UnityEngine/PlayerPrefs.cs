// Stand-in for UnityEngine's PlayerPrefs: typed key/value pairs kept in <Engine.prefsFolder>/playerprefs.json,
// written on every change so the next run sees them.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
  /// <summary>
  /// Keeps one Data object loaded through D, and a key lives in at most one of its two
  /// dictionaries.
  /// </summary>
  public static class PlayerPrefs {
    internal class Data {
      public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
      public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
    }
    internal static Data data;
    static string loadedFrom;
    static string FilePath { get { return Path.Combine(Engine.prefsFolder, "playerprefs.json"); } }

    // Re-read when the folder changes or after Engine.Reset.
    static Data D {
      get {
        if (data == null || loadedFrom != FilePath) {
          loadedFrom = FilePath;
          data = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(loadedFrom)) : new Data();
        }
        return data;
      }
    }

    public static string GetString(string key, string defaultValue = "") { return D.strings.TryGetValue(key, out var v) ? v : defaultValue; }
    public static int GetInt(string key, int defaultValue = 0) { return D.ints.TryGetValue(key, out var v) ? v : defaultValue; }
    /// <summary>
    /// Unity writes to disk only on Save or on quit, not on every set.
    /// </summary>
    public static void SetString(string key, string value) { Remove(key); D.strings[key] = value; Save(); }
    public static void SetInt(string key, int value) { Remove(key); D.ints[key] = value; Save(); }
    public static bool HasKey(string key) { return D.strings.ContainsKey(key) || D.ints.ContainsKey(key); }
    static void Remove(string key) { D.strings.Remove(key); D.ints.Remove(key); }

    public static void Save() {
      Directory.CreateDirectory(Engine.prefsFolder);
      File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
    }
  }
}
