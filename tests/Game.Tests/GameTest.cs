using System;
using System.IO;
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

  // Restarts the engine on the same prefs folder, as a second run of the game would.
  protected static void Restart() {
    Engine.Reset();
    PuzzleEvent.Clear();
  }
}
