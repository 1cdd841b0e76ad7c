// The engine's part, as a console program: builds the scenes the game loads, runs frames, and passes the player's
// input from standard input to the engine stand-in, printing what changes.
using System;
using System.IO;
using UnityEngine;

public static class Program {
  public static void Main(string[] args) {
    Engine.quiet = true;
    for (int i = 0; i < args.Length; i++) {
      switch (args[i]) {
        case "--lang": Engine.language = args[++i]; break;
        case "--debug": Debug.isDebugBuild = true; break;
        case "--prefs": Engine.prefsFolder = args[++i]; break;
        case "--seed": Engine.seed = int.Parse(args[++i]); break;
      }
    }
    Engine.onLoadLevel = Scenes.Build;
    Application.LoadLevel("AutoLogin");
    // Start-up: frames run until the game loads its next level.
    for (int frame = 0; frame < 600 && Application.loadedLevelName != "Menu"; frame++) Step();
    Console.WriteLine("level: " + Application.loadedLevelName);
  }

  static int printed;

  // One frame, then the game's log lines of that frame.
  static void Step() {
    Engine.Step();
    PrintLog();
  }

  public static void PrintLog() {
    for (; printed < Engine.log.Count; printed++) Console.WriteLine("log: " + Engine.log[printed]);
  }
}

// Prints the start-up label whenever it changes, before the frame ends.
public class LabelWatcher : MonoBehaviour {
  string shown;
  void LateUpdate() {
    string text = GetComponent<UILabel>().text;
    Program.PrintLog();
    if (text != shown) Console.WriteLine("label: " + (shown = text));
  }
}

// The scenes of the game, with the objects the game finds by name or looks up.
public static class Scenes {
  public static void Build(string level) {
    if (level == "AutoLogin") {
      new GameObject("App").AddComponent<App>();
      new GameObject("ServerConnection").AddComponent<ServerConnection>();
      GameObject login = new GameObject("AutoLogin");
      GameObject label = new GameObject("Label");
      label.AddComponent<UILabel>();
      label.AddComponent<LabelWatcher>();
      label.transform.parent = login.transform;
      login.AddComponent<AutoLogin>();
    }
  }
}
