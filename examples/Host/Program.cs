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
    Board.WatchEffects();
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
      // First, so that its Awake drops the start-up's events before the scene's own load queues them.
      Menu menu = new GameObject("Menu").AddComponent<Menu>();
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
      SceneButton("Extra", menu.extra_click_handler);
      SceneButton("Pause", menu.pause_click_handler);
      SceneButton("Up", menu.up_click_handler);
    }
    if (level == "FetchPointBack") {
      new GameObject("TapjoyUtil").AddComponent<TapjoyUtil>();
      new GameObject("FetchPointBack").AddComponent<FetchPointBack>();
    }
  }

  // A UI object whose click is the handler, with a hint that names it.
  static void SceneButton(string name, CompilerGenerated.jo click) {
    GameObject g = new GameObject(name);
    g.AddComponent<UIWidget>();
    g.AddComponent<Button>().clickHandler = click;
    g.AddComponent<Hint>().hint = name;
  }
}

// The board from the console: a tap or hold on cell x y (x 0-7 from the left, y 0-6 from the bottom) is a touch
// where that piece is drawn, a press a touch on a UI object; after each command the frames run until the board is
// at rest, then it is printed with the screens shown.
public static class Board {
  static readonly string[] codes = { "gm", "e1", "e2", "e3", "sw", "p5", "p6", "p7", "p8", "al", "sb", "h*", "v*", "+*", "#*", "lt", "b0", "b1", "b2" };
  const string usage = "commands: tap x y | hold x y [seconds] | run seconds | press name|label [seconds] | god slot | shot damage|stack|cancel | offers points | pause | resume | gui label | quit";

  public static void Command(string line) {
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) return;
    effects.Clear();
    int x = 0, y = 0;
    float f = 0.5f;
    bool cell = w.Length > 2 && int.TryParse(w[1], out x) && int.TryParse(w[2], out y) && (w.Length < 4 || Number(w[3], out f));
    if ((w[0] == "tap" || w[0] == "hold") && cell) Touch(x, y, w[0] == "tap" ? 0 : f);
    else if (w[0] == "run" && w.Length > 1 && Number(w[1], out f)) Frames(f);
    else if (w[0] == "press" && w.Length > 1) { if (!Press(w)) return; }
    else if (w[0] == "god" && w.Length > 1 && int.TryParse(w[1], out x)) { if (!God(x)) return; }
    else if (w[0] == "shot" && w.Length > 1) { if (!Shot(w[1])) return; }
    else if (w[0] == "offers" && w.Length > 1 && int.TryParse(w[1], out x)) { if (!Offers(x)) return; }
    else if (w[0] == "pause" || w[0] == "resume") {
      Engine.ApplicationPause(w[0] == "pause");
      Program.Step();
      foreach (ELANNotification n in ELANManager.scheduled) Console.WriteLine("notification in " + n.delay + " s: " + n.message);
    }
    else if (w[0] == "gui" && w.Length > 1) { Engine.PressGUI(line.Trim().Substring(4)); Program.Step(); Program.Step(); Rest(); }
    else { Console.WriteLine(usage); return; }
    Print();
  }

  static readonly HashSet<Transform> seen = new HashSet<Transform>();
  public static readonly List<string> effects = new List<string>();

  // The Menu's new effects since the last frame: its children but the lightning menu and the banner.
  public static void WatchEffects() {
    GameObject scene = GameObject.Find("Menu");
    seen.RemoveWhere(t => !t);
    if (scene) foreach (Transform t in scene.transform)
      if (seen.Add(t) && t.name != "LightningMenu" && !t.GetComponent<AchievementBanner>()) effects.Add(t.name.Replace("(Clone)", ""));
  }

  static bool Number(string s, out float f) {
    return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
  }

  // press <name or label> [seconds]: a named object, else the button cell of the topmost screen with that label; a
  // trailing number is the hold time only when the whole text names or labels nothing ("Stage 2" is a label).
  static bool Press(string[] w) {
    float seconds = 0;
    string name = string.Join(" ", w, 1, w.Length - 1);
    GameObject g = Named(name);
    if (!g && w.Length > 2 && Number(w[w.Length - 1], out seconds)) g = Named(string.Join(" ", w, 1, w.Length - 2));
    if (!g) { Console.WriteLine("nothing named or labelled \"" + name + "\""); return false; }
    UICamera.Press(g, true);
    Frames(seconds);
    if (seconds > 0) PrintHints();
    UICamera.Press(g, false);
    g.SendMessage("OnClick");
    Frames(1);
    Rest();
    return true;
  }

  static GameObject Named(string name) {
    GameObject g = GameObject.Find(name);
    if (g) return g;
    GameObject top = Screens().LastOrDefault();
    return top ? Cells(top).LastOrDefault(c => c.GetComponent<Button>() != null && Label(c) == name) : null;
  }

  // A touch on the slot's Replace button while it shows (a new god chooses a place), else on the god's picture.
  static bool God(int slot) {
    UnitLayer layer = GameObject.Find("UnitLayer")?.GetComponent<UnitLayer>();
    if (layer == null || slot < 0 || slot >= Player.units.Length) { Console.WriteLine("no god slot " + slot); return false; }
    GameObject replace = layer.cell_at(slot).GetChild("Replace"), picture = layer.cell_at(slot).GetChild("UnitImage");
    GameObject g = replace.activeInHierarchy ? replace : picture;
    if (!g.activeInHierarchy) { Console.WriteLine("god slot " + slot + " is empty and nothing chooses a place"); return false; }
    UICamera.Click(g);
    Program.Step();
    Rest();
    return true;
  }

  // The lightning menu's own button for damage, stack or cancel.
  static bool Shot(string mode) {
    GameObject menu = GameObject.Find("LightningMenu");
    GameObject button = menu ? Buttons(menu).FirstOrDefault(b => Kind(b) == mode) : null;
    if (!button) { Console.WriteLine(menu ? "shot damage|stack|cancel" : "the lightning menu is not open"); return false; }
    UICamera.Click(button);
    Program.Step();
    Rest();
    return true;
  }

  // The player earns the points in the open offer wall and closes it; the game fetches them back.
  static bool Offers(int points) {
    if (!TapjoyPlugin.viewOpen) { Console.WriteLine("the offer wall is not open"); return false; }
    TapjoyPlugin.EarnPoints(points);
    TapjoyPlugin.CloseView();
    for (int i = 0; i < 600 && Application.loadedLevelName != "Menu"; i++) Program.Step();
    Frames(1);
    Rest();
    return true;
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
    Rest();
  }

  // Up to 30 s, until the board is playable, the game pauses (a screen or the lightning menu) or there is no board.
  public static void Settle() {
    for (int i = 0; i < 1800 && !Player.isPausing; i++) {
      GameObject g = GameObject.Find("PuzzleController");
      if (!g || g.GetComponent<PuzzleController>().pieceController.isPlayable) return;
      Program.Step();
    }
  }

  // Settles the board, then lets a screen that came up finish coming in.
  static void Rest() {
    Settle();
    if (Player.isPausing) Frames(1.5f);
  }

  static void Frames(float seconds) {
    for (float t = 0; t < seconds; t += Engine.deltaTime) Program.Step();
  }

  // The screens shown, bottom to top: the puzzle overlays under the overlays.
  static IEnumerable<GameObject> Screens() {
    return new[] { "PuzzleOverlayLayer", "OverlayLayer" }.Select(GameObject.Find).Where(l => l)
      .SelectMany(l => l.transform.Cast<Transform>()).Select(t => t.gameObject).Where(g => g.activeInHierarchy);
  }

  static IEnumerable<GameObject> Cells(GameObject screen) {
    return screen.transform.Cast<Transform>().Select(t => t.gameObject).Where(c => c.activeInHierarchy && c.transform.Find("Label") != null);
  }

  static string Label(GameObject g) { return Label(g, "Label"); }

  static string Label(GameObject g, string child) {
    return g.transform.Find(child).GetComponent<UILabel>().text.Replace('\n', ' ');
  }

  static IEnumerable<GameObject> Buttons(GameObject menu) {
    return menu.transform.Cast<Transform>().Select(t => t.gameObject).Where(b => b.GetComponent<Button>() != null);
  }

  static string Kind(GameObject b) {
    return b.GetComponent<LightningDelete>() ? "damage" : b.GetComponent<LightningStack>() ? "stack" : "cancel";
  }

  static void PrintHints() {
    GameObject layer = GameObject.Find("HintLayer");
    if (layer) foreach (Transform h in layer.transform) Console.WriteLine("hint: " + Label(h.gameObject));
  }

  public static void Print() {
    Monster m = Player.monster;
    var sb = new StringBuilder();
    sb.Append("stage ").Append(Player.stage).Append("  ").Append(m.name).Append(" hp ").Append(m.hp).Append('/').Append(m.maxHp)
      .Append("  turns ").Append(m.turn).Append('/').Append(m.maxTurn).Append("  lightning ").Append(Player.lightning)
      .Append(" + free ").Append(Player.freeLightning).Append(Player.isLightningUnlocked ? "" : " (locked)")
      .Append("  bottom-up ").Append((int)(100 * GameParam.bottomUpTimeScale)).Append("%  puzzle lv ").Append(PuzzleStatus.lv).Append('\n');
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
    foreach (GameObject screen in Screens())
      sb.Append("\nscreen ").Append(screen.name.Replace("(Clone)", "")).Append(": ").Append(string.Join(" | ", Cells(screen).Select(Label)));
    if (effects.Count > 0)
      sb.Append("\neffects: ").Append(string.Join(", ", effects.GroupBy(n => n).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key)));
    GameObject scene = GameObject.Find("Menu");
    if (scene) foreach (Transform t in scene.transform) if (t.GetComponent<AchievementBanner>()) sb.Append("\nbanner: ").Append(Label(t.gameObject)).Append(" +").Append(Label(t.gameObject, "Lightning"));
    GameObject menu = GameObject.Find("LightningMenu");
    if (menu) {
      sb.Append("\nlightning menu:");
      foreach (GameObject b in Buttons(menu)) {
        sb.Append(' ').Append(Kind(b));
        if (!b.GetComponent<Button>().touchEnabled) sb.Append(" (").Append(Label(b, "InactiveLabel")).Append(')');
      }
    }
    Console.WriteLine(sb.ToString());
    PrintHints();
  }
}
