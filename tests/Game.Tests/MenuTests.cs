/*
 * The menu screens are put on the Menu scene's OverlayLayer and pressed the way the game does.
 * Each test starts one second after a start-up whose Menu component is off. Present and Click run
 * the engine after acting, so slides and fades finish before the asserts. Cells finds an overlay's
 * direct children that carry a Label child, and Labels, Cell and Click by label index into that
 * same list. Screens and Top read the layer's children bottom to top.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu screens, presented as the game presents them (MenuMonoBehaviour on the Menu scene's OverlayLayer)
// and pressed through UICamera.Click.
public class MenuTests : GameTest {
  /// <summary>
  /// Each test starts after one second on the Menu scene.
  /// </summary>
  public MenuTests() { StartUp(menu: false); Engine.Run(1); }

  /// <summary>
  /// init configures the overlay before the one-second run that lets its cells slide in.
  /// </summary>
  static T Present<T>(System.Func<T, object> init = null) where T : OverlayBase {
    T o = MenuMonoBehaviour.PresentOverlay<T>(init);
    Engine.Run(1);
    return o;
  }

  /// <summary>
  /// Only direct children with a Label child count as cells, kept in child order, so Labels and
  /// Cell line up index for index.
  /// </summary>
  static GameObject[] Cells(OverlayBase o) {
    return o.transform.Cast<Transform>().Where(t => t.Find("Label") != null).Select(t => t.gameObject).ToArray();
  }

  static string[] Labels(OverlayBase o) { return Cells(o).Select(c => Text(c, "Label")).ToArray(); }
  /// <summary>
  /// A label that is missing gives index -1, and the array access then throws, failing the test.
  /// </summary>
  static GameObject Cell(OverlayBase o, string label) { return Cells(o)[System.Array.IndexOf(Labels(o), label)]; }
  static string Sprite(GameObject g, string child) { return g.transform.Find(child).GetComponent<UISprite>().spriteName; }
  static float Y(GameObject g) { return g.transform.localPosition.y; }

  static void Click(GameObject cell, float wait = 1) {
    UICamera.Click(cell);
    Engine.Run(wait);
  }
  static void Click(OverlayBase o, string label, float wait = 1) { Click(Cell(o, label), wait); }

  // The screens on the layer, bottom to top.
  static string[] Screens() { return GameObject.Find("OverlayLayer").transform.Cast<Transform>().Select(t => t.name).ToArray(); }
  /// <summary>
  /// The top screen is the layer's last child; GetComponent yields null if it is not a T.
  /// </summary>
  static T Top<T>() where T : OverlayBase { return GameObject.Find("OverlayLayer").transform.Cast<Transform>().Last().GetComponent<T>(); }

  [Fact]
  public void ExtraOverlayButtonsAct() {
    ExtraOverlay x = Present<ExtraOverlay>();
    // The first label ends with the client version. Outside a debug build, Help is listed and Log
    // Out is not.
    Assert.EndsWith(" v" + App.clientVersion, Labels(x)[0]);
    Assert.Contains("Help", Labels(x));
    Assert.DoesNotContain("Log Out", Labels(x));
    // SE flips voice mute and BGM flips music mute. Each ON label then sits at 0.5 alpha when
    // muted and at 1 when unmuted.
    bool mute = Player.isVoiceMute, bgm = Player.isBgmMute;
    Click(x, "SE");
    Click(x, "BGM");
    Assert.Equal(!mute, Player.isVoiceMute);
    Assert.Equal(!bgm, Player.isBgmMute);
    Assert.Equal(mute ? 1f : 0.5f, Cell(x, "SE").transform.Find("ON").GetComponent<UILabel>().alpha);
    Assert.Equal(bgm ? 1f : 0.5f, Cell(x, "BGM").transform.Find("ON").GetComponent<UILabel>().alpha);
    Click(x, "Google Play - Leaderboard");
    Click(x, "Google Play - Achievements");
    Assert.Contains("Social.ShowLeaderboardUI", Engine.log);
    Assert.Contains("Social.ShowAchievementsUI", Engine.log);
    // Credits opens on top of this overlay. Each entry in screens instead replaces it, leaving
    // only the target screen, so a fresh overlay is presented for the next entry.
    Click(x, "Credits");
    Assert.Equal(new[] { "ExtraOverlay", "CreditsOverlay" }, Screens());
    Top<CreditsOverlay>().Close();
    Engine.Run(1);
    var screens = new Dictionary<string, string> {
      { "Stage Select", "StageSelectOverlay" }, { "God List", "UnitListOverlay" },
      { "Achievements", "AchievementListOverlay" }, { "Get More Lightning", "LightningStoreOverlay" } };
    foreach (var s in screens) {
      Click(x, s.Key);
      Assert.False(x);
      Assert.Equal(new[] { s.Value }, Screens());
      Top<OverlayBase>().Close();
      x = Present<ExtraOverlay>();
    }
  }

  [Fact]
  public void ExtraOverlayHelpOnlyWithAStoryAndDebugButtonsOnlyInDebugBuild() {
    ((Boo.Lang.Hash)GameEnv.masterStages[0]).Remove("story");
    Debug.isDebugBuild = true;
    ExtraOverlay x = Present<ExtraOverlay>();
    Assert.DoesNotContain("Help", Labels(x));
    Assert.Contains("tapjoy: tapPoints: 0pt", Labels(x));
    Assert.Contains("Log Out", Labels(x));
  }

  [Fact]
  public void StageSelectShowsStagesAndActsOnTaps() {
    Player.maxStage = 12;
    Player.stage = 10;
    StageSelectOverlay s = Present<StageSelectOverlay>();
    GameObject[] cells = Cells(s).Where(c => c.GetComponent<StageSelectCell>() != null).ToArray();
    // There is one cell per master stage except index 0.
    Assert.Equal(GameEnv.masterStages.Count - 1, cells.Length);
    Assert.Equal("Stage 1", Text(cells[0], "Label"));
    Assert.Contains("Close", Labels(s));
    Assert.Equal(15493239u, cells[9].GetComponent<StageSelectCell>().color);
    Assert.Equal(4890791u, cells[12].GetComponent<StageSelectCell>().color);
    Assert.Equal("mark_stage_checked", Sprite(cells[10], "Check"));
    Assert.NotEqual("mark_stage_checked", Sprite(cells[11], "Check"));
    Assert.Equal("Nemean Lion", Text(cells[10], "Name"));
    // Opened scrolled so the current stage is on screen.
    Assert.InRange(Y(cells[9]), -440, 440);
    Assert.True(Y(cells[0]) > 568);
    // Tapping the current stage or a locked one only shows a message. Stage 2 asks for
    // confirmation, and OK reloads through AutoLogin back to Menu, where the overlay is gone and
    // the stage is 2.
    Click(cells[9]);
    Assert.Equal("You are here.", Labels(Top<MessageOverlay>())[0]);
    Top<MessageOverlay>().Close();
    Click(cells[12]);
    Assert.Equal("Stage 13 is locked.", Labels(Top<MessageOverlay>())[0]);
    Top<MessageOverlay>().Close();
    Click(cells[1]);
    // A wait of 0 lets the single step that follows see the AutoLogin load before the loop runs on
    // to Menu.
    Click(Top<ConfirmOverlay>(), "OK", 0);
    Engine.Step();
    Assert.Equal("AutoLogin", Application.loadedLevelName);
    for (int i = 0; i < 600 && Application.loadedLevelName != "Menu"; i++) Engine.Step();
    Assert.False(s);
    Assert.Equal(2, Player.stage);
  }

  [Fact]
  public void StageSelectProgressModePlaysEffectsAndClosesItself() {
    Player.maxStage = 4;
    Player.stage = 4;
    bool closed = false;
    StageSelectOverlay s = Present<StageSelectOverlay>(o => o.ProgressMode());
    s.closeHandler = delegate { closed = true; };
    GameObject[] cells = Cells(s).Where(c => c.GetComponent<StageSelectCell>() != null).ToArray();
    // Progress mode has no Close entry.
    Assert.DoesNotContain("Close", Labels(s));
    // Tapping stage 4 checks it and lights stage 5's line and colour. About a second later the
    // overlay closes itself through closeHandler and leaves no screens.
    Click(cells[3], 1.5f);
    Assert.Equal(new[] { "StageSelectOverlay" }, Screens());
    Assert.Equal("mark_stage_checked", Sprite(cells[3], "Check"));
    Assert.True(cells[4].transform.Find("Line").gameObject.activeSelf);
    Assert.Equal(MenuMonoBehaviour.RGB(15658734).ToString(), cells[4].GetComponent<UIWidget>().color.ToString());
    Assert.False(closed);
    Engine.Run(1);
    Assert.True(closed);
    Assert.Empty(Screens());
  }

  [Fact]
  public void AchievementListCountsAndSortsById() {
    Player.AddAchievement("destroyed_soldier");
    Player.AddAchievement("chained_3_bombs");
    AchievementListOverlay a = Present<AchievementListOverlay>();
    GameObject[] cells = Cells(a).Where(c => c.GetComponent<AchievementListCell>() != null).ToArray();
    int total = GameEnv.masterAchievement.Count;
    // The percentage uses integer division: with 40 achievements the label would read 2/40 (5%).
    Assert.Equal("2/" + total + " (" + 200 / total + "%)", Labels(a)[1]);
    // Cells run by id from 1 to total, so cells[30] is id 31, the chained-bombs achievement, shown
    // complete with its own icon.
    Assert.Equal(Enumerable.Range(1, total), cells.Select(c => System.Convert.ToInt32(c.GetComponent<AchievementListCell>().achievement["id"])));
    Assert.Equal("complete", Text(cells[30], "Status"));
    Assert.Equal("chained_3_bombs", Sprite(cells[30], "Icon"));
    Assert.Equal("unachieved", Text(cells[0], "Status"));
    Assert.Equal("unachieve", Sprite(cells[0], "Icon"));
  }

  [Fact]
  public void CreditsLinksOpenTheirUrl() {
    CreditsOverlay c = Present<CreditsOverlay>();
    Click(c, "Design\nTaro Yamada");
    Click(c, "Sound Design\nSaburo Ito");
    // Of the two credits clicked, only the first opens a URL.
    Assert.Equal(new[] { "https://designer.example/" }, Engine.openedUrls);
  }

  [Fact]
  public void ConfirmReportsOkAndCancel() {
    var answers = new List<bool>();
    // PositiveIsDanger gives OK a danger colour. The handler is called with true for OK and false
    // for Cancel, and it closes the overlay only on Cancel.
    ConfirmOverlay c = MenuMonoBehaviour.PresentConfirm("Sure?").PositiveIsDanger()
      .ConfirmHandler((o, yes) => { answers.Add(yes); if (!yes) o.Close(); });
    Engine.Run(1);
    Assert.Equal(new[] { "Sure?", "OK", "Cancel" }, Labels(c));
    Assert.Equal(MenuMonoBehaviour.RGB(14833484), Cell(c, "OK").GetComponent<UIWidget>().color);
    Click(c, "OK");
    Click(c, "Cancel", 0);
    // Closing turns the buttons off.
    Click(c, "OK");
    Assert.Equal(new[] { true, false }, answers);
    Assert.Empty(Screens());
  }

  [Fact]
  public void ClosingHidesThenDestroysAndRunsClosedCallbacks() {
    PuzzleController puzzle = MenuMonoBehaviour.GetPuzzleController();
    Assert.True(puzzle.isTouchEnable);
    Player.isPausing = false;
    int closed = 0;
    MessageOverlay m = MenuMonoBehaviour.PresentMessage("Hello").CloseHandler(delegate { closed++; });
    m.call_when_closed(delegate { closed += 10; });
    Engine.Run(1);
    // A shown message turns board touch off and pauses the game.
    Assert.False(puzzle.isTouchEnable);
    Assert.True(Player.isPausing);
    Assert.Equal(new[] { "Hello", "Close" }, Labels(m));
    GameObject background = m.transform.Find("OverlayBackground(Clone)").gameObject;
    // A tenth of a second into closing, the background is fading and no callback has run yet.
    Click(m, "Close", 0.1f);
    Assert.True(background.GetComponent<UIWidget>().alpha < 1);
    Assert.Equal(0, closed);
    Engine.Run(0.2f);
    // Both callbacks run together, 1 + 10 = 11, while the object still exists; 0.2 seconds later
    // it and its background are destroyed and touch and pause come back.
    Assert.Equal(11, closed);
    Assert.True(m);
    Engine.Run(0.2f);
    Assert.False(m);
    Assert.False(background);
    Assert.True(puzzle.isTouchEnable);
    Assert.False(Player.isPausing);
    // Closing just after presenting still runs the close handler exactly once, taking the count to
    // 12.
    m = MenuMonoBehaviour.PresentMessage("Hello").CloseHandler(delegate { closed++; });
    Engine.Run(0.02f);
    Click(m, "Close");   // before any cell has slid in
    Assert.Equal(12, closed);
    Assert.False(m);
  }

  [Fact]
  public void PauseSlowsFrameRateUntilResumed() {
    PauseOverlay p = Present<PauseOverlay>();
    // While paused the frame rate drops to 10, and resuming restores 60, even when resumed only
    // 0.2 seconds after presenting.
    Assert.Equal(10, Application.targetFrameRate);
    Click(p, "Tap to resume");
    Assert.Equal(60, Application.targetFrameRate);
    Assert.Empty(Screens());
    p = MenuMonoBehaviour.PresentOverlay<PauseOverlay>();
    Engine.Run(0.2f);
    Click(p, "Tap to resume");
    Assert.Equal(60, Application.targetFrameRate);
  }

  [Fact]
  public void ReviewRecordsOnRateAndNoThanksOnly() {
    // Later records nothing, while Rate and No thanks both store the client version. Rate also
    // opens one store link.
    Click(Present<ReviewOverlay>(), "Later");
    Assert.NotEqual(App.clientVersion, Player.reviewVersion);
    Assert.Empty(Screens());
    ReviewOverlay r = Present<ReviewOverlay>();
    Click(Cells(r).First(c => Text(c, "Label").StartsWith("Rate ")));
    Assert.Equal(App.clientVersion, Player.reviewVersion);
    Assert.Contains("details?id=", Assert.Single(Engine.openedUrls));
    Player.reviewVersion = "0";
    Click(Present<ReviewOverlay>(), "No thanks");
    Assert.Equal(App.clientVersion, Player.reviewVersion);
    Assert.Empty(Screens());
  }

  [Fact]
  public void LightningRequiredShowsHaveAndNeedAndBuyOpensTheStore() {
    // Adding the difference sets the total to exactly 1234, and both numbers get thousands
    // separators.
    Player.AddLightning(1234 - Player.totalLightning);
    LightningRequiredOverlay l = Present<LightningRequiredOverlay>(o => o.Lightning(12345));
    Assert.Equal("Lightning Required!\n\nHave:1,234\nNeed:12,345", Labels(l)[0]);
    Click(l, "Buy");
    Assert.Equal(new[] { "LightningStoreOverlay" }, Screens());
  }

  [Fact]
  public void LayoutStacksCellsByHeightAboveTheFooter() {
    GameObject[] cells = Cells(Present<LightningRequiredOverlay>());
    // A body of 2 + 1 units centred in the space the 1-unit footer leaves; the footer at the bottom edge.
    Assert.Equal(new[] { 128f, -64f, -504f }, cells.Select(Y));
    Assert.All(cells, c => Assert.Equal(0f, c.transform.localRotation.eulerAngles.z));
  }

  [Fact]
  public void ScrollingFollowsTheDragAndBouncesBackWithinBounds() {
    AchievementListOverlay a = Present<AchievementListOverlay>();
    GameObject[] cells = Cells(a);
    GameObject header = cells[0], first = cells[1], last = cells[cells.Length - 2];
    // The header sits 128 above the first cell, and the last cell starts culled at alpha 0.
    Assert.Equal(504f, Y(header));
    Assert.Equal(376f, Y(first));
    Assert.Equal(0f, last.GetComponent<UIWidget>().alpha);
    // The drag moves the content by exactly 300 at once, 376 - 300 = 76. After a second the scroll
    // springs back to about 0.
    UICamera.Drag(first, new Vector2(0, -300));
    Assert.Equal(76f, Y(first));
    Engine.Run(1);
    Assert.InRange(a.scrollAmount, -1f, 0f);
    // A very large upward drag overshoots the lower bound and bounces back.
    UICamera.Drag(first, new Vector2(0, 1e5f));
    Engine.Run(1);
    // The last cell comes to rest just above the footer; the first is culled.
    Assert.InRange(Y(last), -377f, -375f);
    Assert.Equal(1f, last.GetComponent<UIWidget>().alpha);
    Assert.Equal(0f, first.GetComponent<UIWidget>().alpha);
  }
}
