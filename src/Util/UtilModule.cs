/*
 * Forwards any message or error unchanged to Unity's Debug.Log and Debug.LogError.
 */
using UnityEngine;

namespace Util {
  public class UtilModule {
    public static void Log(object message) { Debug.Log(message); }
    public static void LogError(object message) { Debug.LogError(message); }
  }
}
