// Stand-in for UnityEngine's application services: Application (levels, URL, platform), Debug, QualitySettings,
// AndroidJNI, Screen, Input (touches the host queues with Engine.Touch), GUI.Button (Engine.PressGUI) and WWW.
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
  public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public class AsyncOperation { public bool isDone { get; internal set; } }

  public static class Application {
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
    public static bool genuine { get { return true; } }
    public static int targetFrameRate { get; set; } = -1;
    public static string loadedLevelName { get; internal set; } = "";

    // Carried out at the end of the frame (Engine.onLoadLevel builds the new scene).
    public static void LoadLevel(string name) { Engine.pendingLevel = name; Engine.levelOp = null; }
    public static AsyncOperation LoadLevelAsync(string name) {
      Engine.pendingLevel = name;
      return Engine.levelOp = new AsyncOperation();
    }
    public static void OpenURL(string url) { Engine.openedUrls.Add(url); Debug.Log("OpenURL: " + url); }
  }

  public static class Debug {
    public static bool isDebugBuild { get; set; }
    public static void Log(object message) { Engine.Write(message?.ToString() ?? "Null"); }
    public static void LogWarning(object message) { Engine.Write("Warning: " + message); }
    public static void LogError(object message) { Engine.Write("Error: " + message); }
  }

  public static class QualitySettings { public static int vSyncCount { get; set; } = 1; }

  public static class AndroidJNI { public static int AttachCurrentThread() { return 0; } }

  public static class Screen {
    public static int width { get; set; } = 640;
    public static int height { get; set; } = 1136;
  }

  public struct Touch {
    public Vector2 position, deltaPosition;
    public TouchPhase phase;
    public int fingerId;
  }

  public static class Input {
    public static Touch[] touches { get { return Engine.touches; } }
  }

  public static class GUI {
    // True once for a label the host pressed for this frame.
    public static bool Button(Rect position, string text) { return Engine.presses.Remove(text); }
  }

  // A real HTTP GET; the game reaches it only outside its local master mode.
  public class WWW {
    static readonly HttpClient http = new HttpClient();
    readonly Task<string> task;
    public WWW(string url) { task = http.GetStringAsync(url); }
    public bool isDone { get { return task.IsCompleted; } }
    public string text { get { return task.IsCompletedSuccessfully ? task.Result : ""; } }
    public string error { get { return task.IsFaulted ? task.Exception.InnerException.Message : task.IsCanceled ? "canceled" : null; } }
  }
}
