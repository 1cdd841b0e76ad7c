// The engine's part, as a console program: builds the scenes the game loads, runs frames, and passes the player's
// input from standard input to the engine stand-in, printing what changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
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
    for (int frame = 0; frame < 120; frame++) Step();
    Console.Write(Engine.PrintScene());
    Board.Print();
    for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";) Board.Command(line);
  }

  static int printed;

  // One frame, then the game's log lines of that frame.
  public static void Step() {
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
    if (level == "Menu") {
      GameObject camera = new GameObject("PieceCamera");
      camera.AddComponent<Camera>();
      camera.transform.localPosition = new Vector3(0, 0, -10);
      // The UI camera: one world unit per screen pixel, the screen centre at the origin.
      GameObject ui = new GameObject("UICamera");
      ui.AddComponent<Camera>().orthographicSize = Screen.height / 2;
      ui.AddComponent<UICamera>();
      new GameObject("BgmEffector").AddComponent<AudioSource>().gameObject.AddComponent<BgmEffector>();
      new GameObject("InAppPurchase").AddComponent<InAppPurchase>();
      new GameObject("TapjoyUtil").AddComponent<TapjoyUtil>();
      new GameObject("DailyAlert").AddComponent<DailyAlert>();
      new GameObject("HintLayer").AddComponent<HintLayer>();
      new GameObject("Lightning").AddComponent<UIWidget>().gameObject.AddComponent<Lightning>();
      // Under a UI root: a god cell places its level-up overlay from its position in the root.
      new GameObject("UnitLayer").AddComponent<UIRoot>().gameObject.AddComponent<UnitLayer>();
      new GameObject("Puzzle").AddComponent<Puzzle>();
      new GameObject("PuzzleOverlayLayer").AddComponent<PuzzleOverlayLayer>();
      new GameObject("OverlayLayer").AddComponent<OverlayLayer>();
    }
  }
}

// The board from the console: a tap or hold on cell x y (x 0-7 from the left, y 0-6 from the bottom) is a touch
// where that piece is drawn; after each command the frames run until the board is at rest, then it is printed.
public static class Board {
  static readonly string[] codes = { "gm", "e1", "e2", "e3", "sw", "p5", "p6", "p7", "p8", "al", "sb", "h*", "v*", "+*", "#*", "lt", "b0", "b1", "b2" };
  static int events;

  public static void Command(string line) {
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) return;
    float f = w.Length > 3 ? float.Parse(w[3], CultureInfo.InvariantCulture) : 0.5f;
    if ((w[0] == "tap" || w[0] == "hold") && w.Length > 2) Touch(int.Parse(w[1]), int.Parse(w[2]), w[0] == "tap" ? 0 : f);
    else if (w[0] == "run" && w.Length > 1) Frames(float.Parse(w[1], CultureInfo.InvariantCulture));
    else if (w[0] == "gui" && w.Length > 1) { Engine.PressGUI(line.Trim().Substring(4)); Program.Step(); Program.Step(); Settle(); }
    else if (w[0] == "shot" && w.Length > 1) { PuzzleEvent.ShotLightning(w[1]); Settle(); }
    else if (w[0] == "press" && w.Length > 1 && GameObject.Find(w[1])) { UICamera.Click(GameObject.Find(w[1])); Frames(1); }
    else { Console.WriteLine("commands: tap x y | hold x y [seconds] | run seconds | shot damage|stack|cancel | gui label | press name | quit"); return; }
    Print();
  }

  // Began, held (stationary) for the given time, ended; then frames until the board is playable again.
  public static void Touch(int x, int y, float seconds) {
    Piece piece = Piece.Find(x, y);
    if (!piece) { Console.WriteLine("no piece at " + x + " " + y); return; }
    Vector3 s = GameObject.Find("PieceCamera").camera.WorldToScreenPoint(piece.transform.position);
    Vector2 at = new Vector2(s.x, s.y);
    Engine.Touch(at, TouchPhase.Began);
    Program.Step();
    for (int n = seconds > 0 ? (int)(seconds / Engine.deltaTime + 1) : 0; n > 0; n--) { Engine.Touch(at, TouchPhase.Stationary); Program.Step(); }
    Engine.Touch(at, TouchPhase.Ended);
    Program.Step();
    Settle();
  }

  // Up to 30 s, until the board is playable, the game pauses (the lightning menu) or there is no board.
  public static void Settle() {
    for (int i = 0; i < 1800 && !Player.isPausing; i++) {
      GameObject g = GameObject.Find("PuzzleController");
      if (!g || g.GetComponent<PuzzleController>().pieceController.isPlayable) return;
      Program.Step();
    }
  }

  static void Frames(float seconds) {
    for (float t = 0; t < seconds; t += Engine.deltaTime) Program.Step();
  }

  public static void Print() {
    Monster m = Player.monster;
    var sb = new StringBuilder();
    sb.Append("stage ").Append(Player.stage).Append("  ").Append(m.name).Append(" hp ").Append(m.hp).Append('/').Append(m.maxHp)
      .Append("  turns ").Append(m.turn).Append('/').Append(m.maxTurn).Append("  lightning ").Append(Player.lightning)
      .Append(" + free ").Append(Player.freeLightning).Append(Player.isLightningUnlocked ? "" : " (locked)")
      .Append("  bottom-up ").Append((int)(100 * GameParam.bottomUpTimeScale)).Append("%\n");
    foreach (Unit u in Player.units) if (u != null) sb.Append("god ").Append(u.name).Append('.').Append(u.lv).Append(':').Append(u.expScale).Append(" exp ").Append(u.exp).Append(" cool-down ").Append(u.coolDownCount).Append('\n');
    for (int y = BasicPiece.MAXY - 1; y >= 0; y--) {
      sb.Append(y).Append(" |");
      for (int x = 0; x < BasicPiece.MAXX; x++) {
        Piece p = Piece.Find(x, y);
        string c = !p ? "." : (p.isLightning ? "lt" : codes[p.colorIndex]) + (p.zipCount > 1 ? p.zipCount.ToString() : "");
        sb.Append(c.PadLeft(6));
      }
      sb.Append('\n');
    }
    sb.Append("   ");
    for (int x = 0; x < BasicPiece.MAXX; x++) sb.Append(x.ToString().PadLeft(6));
    var names = new List<string>();
    if (PuzzleEvent.queue.Count < events) events = 0;
    for (; events < PuzzleEvent.queue.Count; events++) names.Add((string)((Hashtable)PuzzleEvent.queue[events])["name"]);
    sb.Append("\nevents:");
    foreach (var g in names.GroupBy(n => n)) sb.Append(' ').Append(g.Key).Append(g.Count() > 1 ? " x" + g.Count() : "");
    Console.WriteLine(sb.ToString());
  }
}
