/*
 * Each test drives the god slots, skills, god list and puzzle overlays through the same calls the
 * game makes, on the Menu scene that StartUp loads with its Menu component off so events stay
 * queued. The helpers share one flow. Place puts a god in a slot through Player and tells the
 * UnitLayer. Settle steps until the board allows skills. Use stores every piece's colour in the
 * static colours map before firing the skill and returning its Skill event from PuzzleEvent.queue.
 * Results are read back from the scene under the roots layers, from Player state, and from
 * Engine's log and opened-URL list.
 */
using System.Collections.Generic;
using L = Boo.Lang.List;
using System.Linq;
using Hash = Boo.Lang.Hash;
using UnityEngine;
using Xunit;

// The god slots, their skills, the god list and the puzzle overlays, driven as the game drives them.
public class GodTests : GameTest {
  /// <summary>
  /// Returns the component found last in a depth-first walk of the three root layers, in layer
  /// order, or null when none is active.
  /// </summary>
  static T Find<T>() where T : Component { return Under<T>(roots).LastOrDefault(); }

  /// <summary>
  /// Lets a component stand in for its game object when reading the UILabel text of a named child.
  /// </summary>
  static string Text(Component c, string child) { return Text(c.gameObject, child); }

  /// <summary>
  /// Runs the engine half a second after start-up before the test continues.
  /// </summary>
  static void Menu() {
    StartUp(menu: false);
    Engine.Run(0.5f);
  }

  /// <summary>
  /// Player is updated first and the UnitLayer is then handed the unit now stored in
  /// Player.units[slot], so the order of the two calls matters.
  /// </summary>
  static void Place(int slot, string god) {
    Player.PlaceUnit(slot, god);
    Slots.NotifyUnitAdded(slot, Player.units[slot]);
  }

  /// <summary>
  /// Steps one frame at a time until the puzzle controller allows skills. The cap of 600 steps
  /// means a board that never settles fails the asserts that follow instead of hanging the test.
  /// </summary>
  static void Settle() {
    for (int i = 0; i < 600 && !UnitSkill.puzzleController.canUseSkill; i++) Engine.Step();
  }

  /// <summary>
  /// Maps each piece on the board to its colour index as it was just before the latest Use; the
  /// iris and zeus checks compare against it.
  /// </summary>
  static Dictionary<Piece, int> colours;

  static List<Piece> Pieces() { return Piece.FindAll().ToList(); }

  // Places the god, waits for a playable board, uses its skill and returns the Skill event it sent.
  static Hash Use(string god) {
    // Use always places the god in slot 0, so the asserts after Use read Player.units[0].
    Place(0, god);
    Settle();
    // Clearing the queue first leaves only events sent by this skill, so the Skill event returned
    // belongs to this god.
    PuzzleEvent.Clear();
    colours = Pieces().ToDictionary(p => p, p => p.colorIndex);
    UnitSkill.Use(Player.units[0]);
    // FirstOrDefault yields null when the skill queued no event named Skill.
    return PuzzleEvent.queue.Cast<Hash>().FirstOrDefault(e => (string)e["name"] == "Skill");
  }

  [Fact]
  public void SlotShowsGodAndRoutesButtonsAndNotifications() {
    Menu();
    UnitLayer layer = Slots;
    // The three slots sit 198 units apart: -194 + 198 = 4 and 4 + 198 = 202.
    Assert.Equal(new[] { -194f, 4f, 202f }, Enumerable.Range(0, 3).Select(i => layer.cell_at(i).transform.localPosition.x));
    Assert.Equal(1, layer.index_of(layer.cell_at(1)));
    UIWidget shadow = layer.cell_at(1).GetChild("Shadow").GetComponent<UIWidget>();
    // The shadow keeps its own alpha but takes the tint at index 1 of UnitCell.COLORS, so each
    // slot is tinted by its index.
    Assert.Equal(MenuMonoBehaviour.RGBA(UnitCell.COLORS[1], shadow.alpha), shadow.color);
    UnitCell cell = layer.cell_at(0);
    // An empty slot hides its god image until a god is placed.
    Assert.False(MenuMonoBehaviour.GetChild(cell.gameObject, "UnitImage").activeSelf);
    Place(0, "iris");
    Engine.Run(1.5f);
    Assert.Equal("Lv.1", Text(cell, "Level"));
    Assert.Equal("+10%", Text(cell.GetChild("Power"), "Label"));
    Assert.Equal("character_iris", cell.GetChild("UnitImage").GetComponent<UISprite>().spriteName);
    // A UseSkill scale of 1 means the button is shown. It drops to 0 once the god is cooling down,
    // as checked further on.
    Assert.Equal(1, cell.GetChild("UseSkill").transform.localScale.x);
    Assert.Equal("x1", Text(cell.GetChild("UseSkill").GetChild("Lightning"), "Label"));

    var calls = new List<string>();
    // The replaced handlers record each click with its slot index and god name; u?.name writes an
    // empty name for an empty slot.
    layer.unitSkillClickHandler = (i, u) => calls.Add("skill " + i + " " + u.name);
    layer.unitReplaceClickHandler = (i, u) => calls.Add("replace " + i + " " + u?.name);
    // While no replace is in progress, tapping a filled slot's image goes to the skill handler.
    UICamera.Click(cell.GetChild("UnitImage"));
    Assert.Equal(new[] { "skill 0 iris" }, calls);

    // One lightning pays for the skill, and Settle waits for a board that accepts it.
    Player.AddLightning(1);
    Settle();
    UnitSkill.Use(Player.units[0]);
    // The test sends the invoked notification itself, as the game does after a skill; 0.2 seconds
    // later exactly one particle effect is active on the slot layer.
    layer.NotifyUnitInvokedSkill(0);
    Engine.Run(0.2f);
    Assert.Single(Under<UnitParticle>("UnitLayer"));
    Engine.Run(1.5f);
    // Right after the skill, the cool-down label reads 7, its fill is empty and the skill button
    // is hidden.
    Assert.Equal("7", Text(cell, "CoolDown"));
    Assert.Equal(0f, cell.GetChild("CoolDownFill").GetComponent<UISprite>().fillAmount);
    Assert.Equal(0, cell.GetChild("UseSkill").transform.localScale.x);
    // One turn brings the count from 7 to 6, and the fill reaches 1/7 of the way, checked within
    // 0.02.
    Player.units[0].AddTurn();
    Engine.Run(1.5f);
    Assert.Equal("6", Text(cell, "CoolDown"));
    Assert.InRange(cell.GetChild("CoolDownFill").GetComponent<UISprite>().fillAmount, 1 / 7f - 0.02f, 1 / 7f + 0.02f);

    // Once replace has begun, clicks go to the replace handler: the empty slot 1 reports index 1
    // with no name, and slot 0's image reports iris.
    layer.NotifyUnitReplaceBegan(true);
    Engine.Run(1.5f);
    UICamera.Click(layer.cell_at(1).GetChild("Replace"));
    UICamera.Click(cell.GetChild("UnitImage"));
    Assert.Equal(new[] { "replace 1 ", "replace 0 iris" }, calls.Skip(1));
    // After the replace ends and the god leaves both Player and the layer, slot 0 returns to the
    // empty look: no image, no Replace button and a blank level.
    layer.NotifyUnitReplaceEnd();
    Player.RemoveUnit(0);
    layer.NotifyUnitRemoved(0);
    Engine.Run(1.5f);
    Assert.False(cell.GetChild("UnitImage").activeSelf);
    Assert.False(cell.GetChild("Replace").activeSelf);
    Assert.Equal("", Text(cell, "Level"));
  }

  [Fact]
  public void SavedGodShowsOnNextStartAndFullExpMeterOpensLevelUp() {
    Menu();
    // PlaceUnit without the layer notification is enough here, because after Restart on the same
    // prefs folder the slot is built from the saved god.
    Player.PlaceUnit(1, "apollo");
    Restart();
    Menu();
    Assert.True(Slots.cell_at(1).GetChild("UnitImage").activeSelf);
    // Twelve experience opens the level-up overlay within three seconds, going from Lv.1 to Lv.2.
    Player.units[1].AddExp(12);
    Engine.Run(3);
    PuzzleUnitLevelupOverlay up = Find<PuzzleUnitLevelupOverlay>();
    Assert.Equal("Lv.1 → Lv.2", Text(up, "Level"));
    Press("OK");
    Engine.Run(2);
    Assert.Null(Find<PuzzleUnitLevelupOverlay>());
    // After OK closes the overlay, the slot's EXP meter is scaled to the unit's expScale, compared
    // to two decimal places.
    Assert.Equal(Player.units[1].expScale, Slots.cell_at(1).GetChild("EXPMeter").transform.localScale.x, 2);
  }

  [Fact]
  public void UseRefusesUnstableBoardCoolingGodAndShortLightningAndSaysWhich() {
    Menu();
    Place(0, "hermes");
    Settle();
    // Only log lines written after this point are searched, so start-up output cannot match.
    int n = Engine.log.Count;
    // Without lightning the use is refused with a log line, and the cool-down stays at 0.
    UnitSkill.Use(Player.units[0]);
    Assert.Contains("no lightning", Engine.log.Skip(n));
    Assert.Equal(0, Player.units[0].coolDownCount);
    // With two lightning the use goes through: one is spent, leaving 1, and hermes cools for 8
    // turns.
    Player.AddLightning(2);
    UnitSkill.Use(Player.units[0]);
    Assert.Equal(1, Player.totalLightning);
    Assert.Equal(8, Player.units[0].coolDownCount);
    // Straight after a use the board is unstable, so the next Use is refused for that reason. Once
    // the board has settled, the refusal names the cool-down instead, and neither refusal spends
    // lightning.
    UnitSkill.Use(Player.units[0]);
    Assert.Contains("is not stable", Engine.log.Skip(n));
    Settle();
    UnitSkill.Use(Player.units[0]);
    Assert.Contains("unit is cooling down(8)", Engine.log.Skip(n));
    Assert.Equal(1, Player.totalLightning);
  }

  [Fact]
  public void DebugMenuUsesTheGodItListsPastAnEmptySlot() {
    // The debug build adds a debug GUI. Pressing the button labelled iris.1:0 uses the god in slot
    // 1 while slot 0 stays empty, starting its cool-down after one step.
    Debug.isDebugBuild = true;
    Menu();
    Place(1, "iris");
    Player.AddLightning(1);
    Settle();
    Engine.PressGUI("iris.1:0");
    Engine.Step();
    Assert.True(Player.units[1].coolDownCount > 0);
  }

  [Fact]
  public void EachKindOfSkillWorksOnTheBoard() {
    Menu();
    // 100 lightning covers every Use below.
    Player.AddLightning(100);

    Hash ev = Use("iris");
    // Iris: the pieces in its event are exactly the pieces that had the first changed piece's old
    // colour, and they now share one new colour. Both sides are ordered by hash code so they
    // compare as sets.
    var changed = ((L)ev["pieces"]).Cast<Piece>().ToList();
    int from = colours[changed[0]];
    Assert.Equal(changed.OrderBy(p => p.GetHashCode()), colours.Keys.Where(p => colours[p] == from).OrderBy(p => p.GetHashCode()));
    Assert.Single(changed.Select(p => p.colorIndex).Distinct());
    Assert.NotEqual(from, changed[0].colorIndex);

    // Selene deletes twice MAXX pieces. After settling, each deleted piece is destroyed and the
    // board is back to MAXX * MAXY pieces.
    ev = Use("selene");
    var deleted = ((L)ev["pieces"]).Cast<Piece>().ToList();
    Assert.Equal(2 * BasicPiece.MAXX, deleted.Count);
    Settle();
    Assert.All(deleted, p => Assert.False(p));
    Assert.Equal(BasicPiece.MAXX * BasicPiece.MAXY, Pieces().Count);

    // Zeus: its event lists as many pieces as the board held before the use, and every piece that
    // had a stack of 1 is gone after settling.
    var ones = Pieces().Where(p => p.zipCount == 1).ToList();
    Use("zeus");
    Assert.Equal(colours.Count, ((L)PuzzleEvent.queue.Cast<Hash>().First(e => (string)e["name"] == "Skill")["pieces"]).Count);
    Settle();
    Assert.All(ones, p => Assert.False(p));

    // Nyx adds exactly three bombs within one second.
    int bombs = Pieces().Count(p => p.isBomb);
    Use("nyx");
    Engine.Run(1);
    Assert.Equal(bombs + 3, Pieces().Count(p => p.isBomb));

    Settle();
    // Apollo moves at least one piece but keeps the same colours in the same counts, so it only
    // changes positions.
    var at = Pieces().ToDictionary(p => p, p => p.transform.localPosition);
    Use("apollo");
    Settle();
    Assert.Contains(at, kv => kv.Key.transform.localPosition != kv.Value);
    Assert.Equal(at.Keys.Select(p => p.colorIndex).OrderBy(c => c), Pieces().Select(p => p.colorIndex).OrderBy(c => c));

    // Hermes acts on the current monster, built here from master stage index 2; after the skill
    // its turn counter reads 45.
    Player.monster = new Monster((Hash)GameEnv.masterStages[2]);
    Use("hermes");
    Assert.Equal(45, Player.monster.turn);

    // Hestia: iris in slot 1 starts a cool-down of 7. Hestia's event names only that unit, its
    // count drops by 2 to 5, and hestia itself cools for 10.
    Place(1, "iris");
    Player.units[1].DoCoolDown();
    ev = Use("hestia");
    Assert.Equal(new[] { Player.units[1] }, ((L)ev["units"]).Cast<Unit>());
    Assert.Equal(7 - 2, Player.units[1].coolDownCount);
    Assert.Equal(10, Player.units[0].coolDownCount);
  }

  [Fact]
  public void EverySkillOfTheTableRunsAndStartsItsCoolDown() {
    Menu();
    Player.AddLightning(100);
    // Hidden gods are left out, and the visible ones cover 25 distinct skills. Each god is used in
    // slot 0 in turn and must start the cool-down from its master entry. At the end no log line
    // may start with Error.
    var gods = GameEnv.masterUnits.Keys.Cast<string>().Where(g => !new UnitMaster(g).isHidden).ToList();
    Assert.Equal(25, gods.Select(g => new UnitMaster(g).skill).Distinct().Count());
    foreach (string god in gods) {
      Use(god);
      Assert.Equal(new UnitMaster(god).coolDown, Player.units[0].coolDownCount);
    }
    Settle();
    Assert.DoesNotContain(Engine.log, l => l.StartsWith("Error"));
  }

  [Fact]
  public void GodListSortsGodsOpensDetailAndComesBackWhereItWas() {
    Menu();
    Place(0, "hermes");
    UnitListOverlay list = MenuMonoBehaviour.PresentOverlay<UnitListOverlay>();
    Engine.Run(1);
    // The list has 25 cells in master-id order, and only the placed hermes has a unit attached.
    var cells = Under<UnitListCell>("OverlayLayer").ToList();
    Assert.Equal(25, cells.Count);
    Assert.Equal(cells.Select(c => c.master.id).OrderBy(i => i), cells.Select(c => c.master.id));
    Assert.Equal(new[] { "hermes" }, cells.Where(c => c.unit != null).Select(c => c.unit.name));
    // The scroll position set here must survive a trip to a detail and back.
    list.scrollAmount = 300;
    // Tapping the second cell replaces the list with artemis's detail; the detail has no unit
    // because artemis has not been deployed.
    UICamera.Click(cells[1].gameObject);
    Engine.Run(1.5f);
    Assert.Null(Find<UnitListOverlay>());
    PuzzleUnitDetailOverlay detail = Find<PuzzleUnitDetailOverlay>();
    Assert.Equal("artemis", detail.master.name);
    Assert.Null(detail.unit);
    Press("Close");
    Assert.Null(Find<PuzzleUnitDetailOverlay>());
    Assert.Equal(300, Find<UnitListOverlay>().scrollAmount);
    Press("Close");
    Assert.Null(Find<UnitListOverlay>());

    // A debug build lists 28 cells, three more than the 25 above.
    Debug.isDebugBuild = true;
    MenuMonoBehaviour.PresentOverlay<UnitListOverlay>();
    Engine.Run(1);
    Assert.Equal(28, Under<UnitListCell>("OverlayLayer").Count());
  }

  [Fact]
  public void DetailLeavesShowsOtherGodsUnlocksWithTwoConfirmsAndShares() {
    Menu();
    Place(0, "hermes");
    Engine.Run(1);
    // The detail is set up through a builder chain: the slot index, the unit and its master.
    PuzzleUnitDetailOverlay detail = MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleUnitDetailOverlay>(o => o.Index(0).Unit(Player.units[0]).Master(Player.units[0].master));
    Engine.Run(1.5f);
    // Share opens a mailto link that names Hermes.
    UICamera.Click(detail.GetChild("Share"));
    Assert.Contains(Engine.openedUrls, u => u.StartsWith("mailto:") && u.Contains("Hermes"));
    // Leave asks for confirmation. Cancel keeps the god, while the confirm button empties slot 0
    // and closes the detail.
    Press("Leave");
    Press("Cancel");
    Assert.NotNull(Player.units[0]);
    Press("Leave");
    Press("OK, Leave Hermes");
    Assert.Null(Player.units[0]);
    Assert.Null(Find<PuzzleUnitDetailOverlay>());

    // Apollo's detail leads through Other Gods to the list. With lightning unlocked and 60 in
    // hand, artemis can be deployed.
    MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleUnitDetailOverlay>(o => o.Index(0).Unit(new Unit("apollo")).Master(new UnitMaster("apollo")));
    Engine.Run(1.5f);
    Press("Other Gods");
    Player.isLightningUnlocked = true;
    Player.AddLightning(60);
    UICamera.Click(Under<UnitListCell>("OverlayLayer").First(c => c.master.name == "artemis").gameObject);
    Engine.Run(1.5f);
    Press("Deploy Now");
    // The first OK leaves lightning at 60. The second spends 50, leaving 10, makes artemis owned,
    // closes the detail and list, and opens the new-god overlay for artemis.
    Press("OK");
    Assert.Equal(60, Player.totalLightning);
    Press("OK");
    Assert.Equal(10, Player.totalLightning);
    Assert.NotNull(Player.allUnits["artemis"]);
    Assert.Null(Find<PuzzleUnitDetailOverlay>());
    Assert.Null(Find<UnitListOverlay>());
    Assert.Equal("artemis", Find<PuzzleNewUnitOverlay>().master.name);
  }

  [Fact]
  public void NewGodTakesFreeSlotOrReplacesChosenSlotAfterConfirmOrIsDeclined() {
    Menu();
    Place(0, "apollo");
    // Slot 0 is taken, so continue places hermes in slot 1, the first free one, and that cell
    // shows its sprite.
    MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleNewUnitOverlay>(o => o.Master(new UnitMaster("hermes")));
    Engine.Run(1.5f);
    Press("continue");
    Assert.Equal("hermes", Player.units[1].name);
    Assert.Equal("character_hermes", Slots.cell_at(1).GetChild("UnitImage").GetComponent<UISprite>().spriteName);
    Assert.Null(Find<PuzzleNewUnitOverlay>());

    MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleNewUnitOverlay>(o => o.Master(new UnitMaster("iris")));
    Engine.Run(1.5f);
    // Calling slot 2's replace handler directly places iris there and closes the overlay.
    Slots.cell_at(2).replace_click_handler();
    Engine.Run(1.5f);
    Assert.Equal("iris", Player.units[2].name);
    Assert.Null(Find<PuzzleNewUnitOverlay>());

    MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleNewUnitOverlay>(o => o.Master(new UnitMaster("zeus")));
    Engine.Run(1.5f);
    // With all three slots full, the overlay asks for a place. Tapping slot 2's Replace opens a
    // choice: Cancel closes it, Detail reports index 2 through unitInfoClickHandler, and Change
    // followed by OK swaps zeus in and hides Replace.
    Assert.Equal("choose a place", Text(Find<PuzzleNewUnitOverlay>().GetChild("ChooseAPlace"), "Label"));
    UICamera.Click(Slots.cell_at(2).GetChild("Replace"));
    Engine.Run(0.5f);
    Press("Cancel");
    Assert.Null(Find<UseSkillCancel>());
    int info = -1;
    Slots.unitInfoClickHandler = (i, u) => info = i;
    UICamera.Click(Slots.cell_at(2).GetChild("Replace"));
    Engine.Run(0.5f);
    Press("Detail");
    Assert.Equal(2, info);
    Assert.Null(Find<UseSkillCancel>());
    UICamera.Click(Slots.cell_at(2).GetChild("Replace"));
    Engine.Run(0.5f);
    Press("Change");
    Press("OK");
    Assert.Equal("zeus", Player.units[2].name);
    Assert.Null(Find<PuzzleNewUnitOverlay>());
    Assert.False(Slots.cell_at(2).GetChild("Replace").activeSelf);

    MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleNewUnitOverlay>(o => o.Master(new UnitMaster("nyx")));
    Engine.Run(1.5f);
    // decline followed by OK closes the overlay without placing nyx in any slot.
    Press("decline");
    Press("OK");
    Assert.Null(Find<PuzzleNewUnitOverlay>());
    Assert.DoesNotContain(Player.units, u => u.name == "nyx");
  }

  [Fact]
  public void OverlayLayerShowsBackgroundLateAndGivesTouchAndPauseBackAfterLast() {
    Menu();
    // The pause flag is cleared here because the checks below depend on it.
    Player.isPausing = false;
    PuzzleController board = MenuMonoBehaviour.GetPuzzleController();
    var detail = MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleUnitDetailOverlay>(o => o.Master(new UnitMaster("hades")));
    // The overlay's background starts inactive and switches on within 0.2 seconds.
    GameObject bg = All(detail.transform).First(t => t.name.StartsWith("OverlayBackground")).gameObject;
    Assert.False(bg.activeSelf);
    Engine.Run(0.2f);
    Assert.True(bg.activeSelf);
    // A second overlay keeps the board untouchable and the game paused. Closing the first still
    // leaves touch off, and only closing the last one gives touch and pause back.
    var story = MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleStoryOverlay>(o => o.Images(new L(new object[] { "a" }, true)));
    Assert.False(board.isTouchEnable);
    Assert.True(Player.isPausing);
    detail.Close();
    Engine.Run(1);
    Assert.False(detail);
    Assert.False(board.isTouchEnable);
    story.Close();
    Engine.Run(1);
    Assert.True(board.isTouchEnable);
    Assert.False(Player.isPausing);
  }

  [Fact]
  public void RewardDailyStoryWeaponOverlaysShowAndClose() {
    Menu();
    // The reward shows its amount as x5. receive closes it and leaves a TweenAlpha on the
    // Lightning object.
    MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleRewardOverlay>(o => o.Amount(5));
    Engine.Run(1.5f);
    Assert.Equal("x5", Text(Find<PuzzleRewardOverlay>(), "Amount"));
    Press("receive");
    Assert.Null(Find<PuzzleRewardOverlay>());
    Assert.NotNull(GameObject.Find("Lightning").GetComponent<TweenAlpha>());

    // OldValue 1 plus Amount 2 fills three marks, L_0 to L_2, and leaves L_3 and L_4 as empty
    // bases.
    var daily = MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleDailyRewardOverlay>(o => o.OldValue(1).Amount(2));
    Engine.Run(2);
    Assert.Equal(new[] { "mark_lightning_l", "mark_lightning_l", "mark_lightning_l", "mark_lightning_base_l", "mark_lightning_base_l" },
      Enumerable.Range(0, 5).Select(i => daily.GetChild("L_" + i).GetComponent<UISprite>().spriteName));
    Press("OK");
    Assert.Null(Find<PuzzleDailyRewardOverlay>());

    // A two-page story: the first OK shows the second page as one texture and keeps the overlay
    // open, and the second OK closes it.
    var story = MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleStoryOverlay>(o => o.StoryName("HOW TO PLAY").Images(new L(new object[] { "how_to_play_1", "how_to_play_2" }, true)));
    Engine.Run(1.5f);
    Press("OK");
    Assert.Single(Under<UITexture>("PuzzleOverlayLayer"));
    Assert.NotNull(Find<PuzzleStoryOverlay>());
    Press("OK");
    Assert.Null(Find<PuzzleStoryOverlay>());

    MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleNewWeaponOverlay>(o => o.WeaponName("sword").WeaponGrade(1).Master(new UnitMaster("ares")));
    Engine.Run(1.5f);
    Press("continue");
    Assert.Null(Find<PuzzleNewWeaponOverlay>());
  }

  [Fact]
  public void CongratulationsShowsRecordsHopsGodsAndOpensStageSelectOnFurthestStage() {
    Menu();
    Place(0, "apollo");
    Player.stage = Player.maxStage = 4;
    Player.highScore = 12345;
    // With stage and max stage at 4, the overlay shows the monster from master stage index 4 and
    // writes 12345 with a thousands separator.
    var c = MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleCongratulationsOverlay>(o => o.StageNumber(4).Monster(new Monster((Hash)GameEnv.masterStages[4])));
    Engine.Run(2);
    Assert.Equal("Destroyed Stage 4 : Cyclops", Text(c, "MonsterName"));
    Assert.Equal("12,345", Text(c, "HighScore"));
    Assert.Equal("1", Text(c, "TurnRecord"));
    Assert.Equal("TURN", Text(c, "TurnRecordTitle"));
    // Three god cells show, and the first one's image rises above 30 at some point during 120
    // steps.
    SimpleUnitCell god = Under<SimpleUnitCell>("PuzzleOverlayLayer").First();
    Assert.Equal(3, Under<SimpleUnitCell>("PuzzleOverlayLayer").Count());
    var ys = new List<float>();
    for (int i = 0; i < 120; i++) { Engine.Step(); ys.Add(god.GetChild("UnitImage").transform.localPosition.y); }
    Assert.True(ys.Max() > 30);
    // continue opens stage select on top while this overlay stays. After four seconds both are
    // gone.
    Press("continue");
    Assert.True(Find<StageSelectOverlay>());
    Assert.True(c);
    Engine.Run(4);
    Assert.Null(Find<StageSelectOverlay>());
    Assert.False(c);
  }
}
