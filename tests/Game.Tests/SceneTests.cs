/*
 * Plays the Menu and FetchPointBack scenes through the GameTest host. Each fact starts the game
 * and feeds it touches, clicks and engine frames. It then checks the overlays stacked under the
 * two layer objects, the player's state, the engine log and the effect names the board recorded.
 * The constructor zeroes the shared offer-wall balance and effect list so counts from one fact do
 * not carry into the next. Ready gives a fact a settled board with no queued story, and Screens,
 * In and Button find overlays and components by name and type.
 */
using System.Collections.Generic;
using System.Linq;
using Boo.Lang;
using UnityEngine;
using Xunit;

// The Menu and FetchPointBack scenes' own components, in the scenes as the host builds them.
public class SceneTests : GameTest {
  public SceneTests() { TapjoyPlugin.balance = 0; Board.effects.Clear(); }

  // The screens up, bottom to top.
  static string[] Screens() {
    // Children of PuzzleOverlayLayer are listed before those of OverlayLayer, each in sibling
    // order, and "(Clone)" is stripped so the names compare with overlay type names.
    return new[] { "PuzzleOverlayLayer", "OverlayLayer" }.SelectMany(l => GameObject.Find(l).transform.Cast<Transform>())
      .Select(t => t.name.Replace("(Clone)", "")).ToArray();
  }

  /// <summary>
  /// Returns the first non-null T among the transforms All yields for g. First throws when none has
  /// one, which fails the fact.
  /// </summary>
  static T In<T>(GameObject g) where T : Component { return All(g.transform).Select(t => t.GetComponent<T>()).First(c => c != null); }
  /// <summary>
  /// Takes the Button on the object of menu's first T, so Button&lt;LightningDelete&gt;(menu) is
  /// the delete choice.
  /// </summary>
  static Button Button<T>(GameObject menu) where T : Component { return In<T>(menu).GetComponent<Button>(); }

  // A save past its prologue: the story the scene's load queued is dropped before the first frame.
  static void Ready() {
    StartUp();
    PuzzleEvent.Clear();
    // With the queue already cleared, the first frame presents nothing, and Settle lets the board
    // finish before the fact touches it.
    Engine.Step();
    Board.Settle();
  }

  [Fact]
  public void PrologueShowsOnceThenFellingShowsCongratulationsAndTheGodItDropped() {
    StartUp();
    // 1.5 seconds lets the queued prologue present its overlay, three OK presses page through it,
    // and one more second lets it close.
    Engine.Run(1.5f);
    Assert.Equal(new[] { "PuzzleStoryOverlay" }, Screens());
    for (int i = 0; i < 3; i++) Press("OK");
    Engine.Run(1);
    Assert.Empty(Screens());
    Board.Touch(6, 5, 0);
    Board.Touch(3, 0, 0);   // the opening swords fell the stage-0 monster, which drops apollo
    Assert.Equal(new[] { "PuzzleCongratulationsOverlay" }, Screens());
    Assert.Equal("The Beginning of Adventure", Text(GameObject.Find("PuzzleCongratulationsOverlay(Clone)"), "MonsterName"));
    Press("continue");
    Assert.Equal(new[] { "PuzzleNewUnitOverlay" }, Screens());
    // The second continue takes the dropped god into slot 0 and closes the last screen.
    Press("continue");
    Assert.Equal("apollo", Player.units[0].name);
    Assert.Empty(Screens());
    // The stage only reads 1 once the board has settled after the felling.
    Board.Settle();
    Assert.Equal(1, Player.stage);
  }

  [Fact]
  public void GodPictureUsesItsSkillAndDetailLeaveEmptiesTheSlot() {
    Ready();
    // PlaceUnit fills the player's slot, and NotifyUnitAdded puts the unit in the Slots cell whose
    // picture is clicked below.
    Player.PlaceUnit(0, "iris");
    Slots.NotifyUnitAdded(0, Player.units[0]);
    // One lightning pays for the skill, so the count falls to 0 after the click.
    Player.AddLightning(1);
    Engine.Run(1.5f);
    GameObject picture = Slots.cell_at(0).GetChild("UnitImage");
    UICamera.Click(picture);
    Engine.Run(0.2f);
    Assert.Equal(0, Player.lightning);
    Assert.True(Player.units[0].coolDownCount > 0);
    Assert.Single(All(Slots.transform), t => t.GetComponent<UnitParticle>() != null);   // the Skill event shows on its cell
    Board.Settle();
    // A second click while coolDownCount is above 0 only logs the refusal.
    UICamera.Click(picture);
    Assert.Contains(Engine.log, l => l.Contains("unit is cooling down"));

    // Calling the cell's info handler opens the detail screen, and Leave followed by its
    // confirmation empties both the player's slot and the cell.
    Slots.cell_info_click_handler(Slots.cell_at(0));
    Engine.Run(1.5f);
    Assert.Equal(new[] { "PuzzleUnitDetailOverlay" }, Screens());
    Press("Leave");
    Press("OK, Leave Iris");
    Assert.Null(Player.units[0]);
    Assert.Null(Slots.cell_at(0).unit);
    Assert.Empty(Screens());
  }

  [Fact]
  public void LightningMenuAnswersWithItsButtonsAndShowsWhatCantBeShot() {
    Ready();
    Player.isLightningUnlocked = true;
    Player.AddLightning(1);
    Board.Touch(0, 0, 0);   // a lone tile
    GameObject menu = GameObject.Find("LightningMenu");
    // On a lone non-sword tile, delete answers and stack is disabled, with its InactiveLabel
    // saying why.
    Assert.True(Button<LightningDelete>(menu).touchEnabled);
    Assert.False(Button<LightningStack>(menu).touchEnabled);
    Assert.Equal("Can upgrade only\nSwords", Text(In<LightningStack>(menu).gameObject, "InactiveLabel"));
    UICamera.Click(Button<LightningStack>(menu).gameObject);
    Engine.Step();
    // Unity's bool conversion of menu is false once it is destroyed, so the disabled stack click
    // left the menu up.
    Assert.True(menu);
    UICamera.Click(Button<LightningDelete>(menu).gameObject);
    Board.Settle();
    Assert.False(menu);
    Assert.Equal(0, Player.totalLightning);

    Piece.Find(0, 0).ChangeColor(6);   // a colour no stage-0 tile has, so it stands alone
    Board.Touch(0, 0, 0);
    menu = GameObject.Find("LightningMenu");
    Assert.False(Button<LightningDelete>(menu).touchEnabled);   // no lightning left: only cancel answers
    // Child 0 of the menu is clicked as the cancel choice, leaving the tile unchanged and spending
    // nothing.
    UICamera.Click(menu.transform.GetChild(0).gameObject);
    Board.Settle();
    Assert.False(Piece.Find(0, 0).isLightning);
    Assert.Equal(0, Player.totalLightning);

    Player.AddLightning(3);
    Player.highSwordStack = 20;
    // The order matters: at 6 the stack is disabled with the "enough" label and cancel is clicked,
    // then at 1 stack is clicked and upgrades the sword to 6.
    foreach (int zip in new[] { 6, 1 }) {   // a sword upgrades to 20 * 0.3 = 6, so one at 6 has enough
      Piece p = Piece.Find(0, 0);
      p.ChangeColor(BasicPiece.SWORD_COLOR_INDEX);
      p.zipCount = zip;
      Board.Touch(0, 0, 0);
      menu = GameObject.Find("LightningMenu");
      Assert.False(Button<LightningDelete>(menu).touchEnabled);
      Assert.Equal("Can not collect\nSwords", Text(In<LightningDelete>(menu).gameObject, "InactiveLabel"));
      Assert.Equal(zip < 6, Button<LightningStack>(menu).touchEnabled);
      Assert.Equal(zip < 6 ? "Can upgrade only\nSwords" : "You have enough\nstacked sword", Text(In<LightningStack>(menu).gameObject, "InactiveLabel"));
      UICamera.Click(zip < 6 ? Button<LightningStack>(menu).gameObject : menu.transform.GetChild(0).gameObject);
      Board.Settle();
    }
    Assert.Equal(6, Piece.Find(0, 0).zipCount);
  }

  [Fact]
  public void DailyRewardOnceADayAndSpecialRewardOnceASaveFromTheirStage() {
    Ready();
    Engine.Run(1.5f);
    Assert.Empty(Screens());   // lightning is still locked
    // Jumping to the special-reward stage, saving and restarting makes the next load check rewards
    // from that stage.
    Player.stage = GameEnv.const_int("special_reward_lightning_stage", -1);
    Player.Save();
    Restart();
    Ready();
    Engine.Run(1.5f);
    Assert.Equal(new[] { "PuzzleRewardOverlay" }, Screens());
    // The special reward shows first, and receiving it presents the daily reward next.
    Assert.Equal("x5", Text(GameObject.Find("PuzzleRewardOverlay(Clone)"), "Amount"));
    Press("receive");
    Assert.Equal(new[] { "PuzzleDailyRewardOverlay" }, Screens());
    Press("OK");
    Assert.Equal(5, Player.freeLightning);
    // After another save and restart, both rewards are already taken, so nothing shows.
    Player.Save();
    Restart();
    Ready();
    Engine.Run(1.5f);
    Assert.Empty(Screens());
  }

  [Fact]
  public void AchievementBannerDoesNotHoldTheQueueAndSceneButtonsPresentTheirScreens() {
    Ready();
    // At the review stage, RequestReview queues the review screen.
    Player.stage = GameEnv.const_int("review_stage", 11);
    Player.AddAchievement("destroyed_soldier");
    Player.RequestReview();
    Engine.Run(1);
    // The banner already shows its lightning while the review screen is up, so it did not wait its
    // turn in the queue.
    Assert.Equal("1", Text(In<AchievementBanner>(GameObject.Find("Menu")).gameObject, "Lightning"));
    Assert.Equal(new[] { "ReviewOverlay" }, Screens());
    Press("Later");
    UICamera.Click(GameObject.Find("Extra"));
    Assert.Equal(new[] { "ExtraOverlay" }, Screens());
    // The second of running lets the closed overlay leave before Pause presents its screen.
    GameObject.Find("ExtraOverlay").GetComponent<ExtraOverlay>().Close();
    Engine.Run(1);
    UICamera.Click(GameObject.Find("Pause"));
    Assert.Equal(new[] { "PauseOverlay" }, Screens());
  }

  [Fact]
  public void OfferWallPointsComeBackAsLightningThroughFetchPointBack() {
    Debug.isDebugBuild = true;   // 2 points a lightning
    StartUp();
    Player.isLightningUnlocked = true;
    Player.Save();
    TapjoyPlugin.ShowOffers();
    TapjoyPlugin.EarnPoints(5);
    TapjoyPlugin.CloseView();
    // Closing the offer view loads FetchPointBack on the next frame.
    Engine.Step();
    Assert.Equal("FetchPointBack", Application.loadedLevelName);
    // Waits at most ten frames for Menu, so a stuck scene fails the next assert instead of
    // hanging.
    for (int i = 0; i < 10 && Application.loadedLevelName != "Menu"; i++) Engine.Step();
    Assert.Equal("Menu", Application.loadedLevelName);
    // Five points at two a lightning give 2 lightning and leave 1 point.
    Assert.Equal(1, SaveData.tapPoints);
    PuzzleEvent.Clear();   // the Menu scene's own load queued its story again
    Engine.Run(1.5f);
    Assert.Equal(2, Player.lightning);
    Assert.Equal("x2", Text(GameObject.Find("PuzzleRewardOverlay(Clone)"), "Amount"));
  }

  /// <summary>
  /// Counts how many times the board recorded the named effect.
  /// </summary>
  static int Count(string effect) { return Board.effects.Count(n => n == effect); }
  /// <summary>
  /// SingleOrDefault throws if two fingers are under Menu and gives null when there is none.
  /// </summary>
  static GameObject Finger() { return Under<AttentionFinger>("Menu").SingleOrDefault()?.gameObject; }
  /// <summary>
  /// Passes when g is within 10 units of (x, y) and prints its position otherwise.
  /// </summary>
  static void Near(float x, float y, GameObject g) { Assert.True((g.transform.localPosition - new Vector3(x, y, 0)).magnitude < 10, g.transform.localPosition.ToString()); }

  [Fact]
  public void BoardEventsPlayTheirEffectsAsTheyCome() {
    Ready();
    Player.PlaceUnit(0, "apollo");
    Slots.NotifyUnitAdded(0, Player.units[0]);
    Player.isLightningUnlocked = true;
    Player.AddLightning(1);
    Piece.Find(0, 0).ChangeColor(6);   // a lone tile
    Board.Touch(0, 0, 0);
    UICamera.Click(In<LightningDelete>(GameObject.Find("LightningMenu")).gameObject);
    Board.Settle();
    // The delete on the lone tile records its effects in this order.
    Assert.Equal(new[] { "Thunderbolt", "LightningSmoke", "BrokenPiece", "BrokenPiece", "BrokenPiece", "BrokenSmoke" }, Board.effects);
    Board.effects.Clear();
    Board.Touch(6, 5, 0);   // the piece1 group of four feeds the god in slot 0
    Assert.Equal(4, Count("PieceParticle"));
    Paint(2, 1, 5, 0, 6, 0, 7, 0);
    Board.Touch(5, 0, 0.5f);
    Assert.Equal(2, Count("PieceSlime"));
    // The second collect's result shows "x3" in the score detail.
    Assert.Equal("x3", Text(In<ScoreDisplay>(GameObject.Find("Menu")).gameObject, "ScoreDetail"));
    Board.Touch(3, 0, 0);   // the opening swords fell the monster: their effects play under its screen
    Assert.Equal(new[] { "PuzzleCongratulationsOverlay" }, Screens());
    // Each name's count is paired by position, with Menu.SHARDS broken monster pieces expected.
    Assert.Equal(new[] { 1, 1, Menu.SHARDS, 1, 3 }, new[] { "AttackSmoke", "KillerSmoke", "BrokenMonsterPiece", "BrokenMonsterSmoke", "SwordParticle" }.Select(Count));
  }

  [Fact]
  public void OneFingerAtATimeAndOnlyThePlayersNextCollectRemovesIt() {
    Ready();
    // The same stage-0 touches and continues as in the prologue fact bring the save to stage 1.
    Board.Touch(6, 5, 0);
    Board.Touch(3, 0, 0);
    Press("continue");
    Press("continue");
    Board.Settle();
    Piece.Find(0, 0).ChangeColor(6);   // a lone tile in stage 1
    Board.Touch(0, 0, 0);
    GameObject finger = Finger();
    // Touching a lone tile brings the finger, near (-280, -200).
    Near(-280, -200, finger);
    Board.Touch(0, 0, 0);
    // The next touch is a collect, which destroys the finger, and the destroyed object reads
    // false.
    Assert.False(finger);
    finger = Finger();
    Player.stage = 5;   // every third small sword attack suggests a hold
    for (int i = 0; i < 3; i++) {
      Paint(BasicPiece.SWORD_COLOR_INDEX, 1, 5, 6, 6, 6, 7, 6);
      // finger holds the earlier lookup, which stays false through all three collects.
      Board.Touch(7, 6, 0);
      Assert.False(finger);
    }
    finger = Finger();   // it came with that collect, which does not remove it
    Assert.True(finger.GetComponent<AttentionFinger>().isPress);
    Near(280, 280, finger);
    Paint(BasicPiece.SWORD_COLOR_INDEX, 1, 5, 6, 6, 6, 7, 6);
    Board.Touch(7, 6, 0);
    Assert.False(finger);
  }

  [Fact]
  public void UpBringsARowInAndFlashesWhenNoGroupIsLeft() {
    Ready();
    Piece bottom = Piece.Find(0, 0);
    UICamera.Click(GameObject.Find("Up"));
    Engine.Step();
    Board.Settle();
    // After Up, the old bottom piece sits one row higher.
    Assert.Same(bottom, Piece.Find(0, 1));
    // Pushing FlashUpButton directly makes the Up button scale past 1 within 0.1 s.
    PuzzleEvent.Push(new Hash { { "name", "FlashUpButton" } });
    Engine.Run(0.1f);
    Assert.True(GameObject.Find("Up").transform.localScale.x > 1);
  }
}
