using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts each test on a fresh engine, with its own player-prefs folder, through the host's scenes.
public abstract class GameTest {
  protected GameTest() {
    Engine.quiet = true;
    Debug.isDebugBuild = false;
    Engine.language = "en";
    Engine.prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    Engine.Reset();
    Engine.onLoadLevel = Scenes.Build;
    PuzzleEvent.Clear();
    Player.isPausing = false;   // a new run starts unpaused; the engine's reset keeps the game's statics
  }

  // The start-up from the "AutoLogin" scene until the game has loaded "Menu". Without menu, the scene's Menu
  // component is off before it starts: the events stay queued for the test to read, and no screen shows them.
  protected static void StartUp(bool menu = true) {
    Application.LoadLevel("AutoLogin");
    for (int i = 0; i < 600 && Application.loadedLevelName != "Menu"; i++) Engine.Step();
    Assert.Equal("Menu", Application.loadedLevelName);
    GameObject.Find("Menu").GetComponent<Menu>().enabled = menu;
  }

  // The god slots and the two overlay layers of the Menu scene.
  protected static readonly string[] roots = { "UnitLayer", "PuzzleOverlayLayer", "OverlayLayer" };

  protected static IEnumerable<Transform> All(Transform t) {
    yield return t;
    foreach (Transform c in t) foreach (Transform d in All(c)) yield return d;
  }

  protected static IEnumerable<T> Under<T>(params string[] names) where T : Component {
    return names.SelectMany(n => All(GameObject.Find(n).transform)).Select(t => t.GetComponent<T>()).Where(c => c != null && c.gameObject.activeInHierarchy);
  }

  protected static string Text(GameObject g, string child) { return MenuMonoBehaviour.GetChild(g, child).GetComponent<UILabel>().text; }

  // Clicks the newest touchable button whose label reads text, then lets the screen settle.
  protected static void Press(string text) {
    Button b = Under<Button>(roots).Last(x => x.touchEnabled && MenuMonoBehaviour.GetChild(x.gameObject, "Label")?.GetComponent<UILabel>().text == text);
    UICamera.Click(b.gameObject);
    Engine.Run(1.5f);
  }

  // The tiles at cells x y, x y, ... take the colour and the stack.
  protected static void Paint(int color, int count, params int[] xy) {
    for (int i = 0; i < xy.Length; i += 2) { Piece p = Piece.Find(xy[i], xy[i + 1]); p.ChangeColor(color); p.zipCount = count; }
  }

  protected static UnitLayer Slots { get { return GameObject.Find("UnitLayer").GetComponent<UnitLayer>(); } }

  // Restarts the engine on the same prefs folder, as a second run of the game would.
  protected static void Restart() {
    Engine.Reset();
    PuzzleEvent.Clear();
  }
}
