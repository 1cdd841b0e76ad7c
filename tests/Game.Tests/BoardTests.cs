/*
 * Plays the puzzle board through the game's own touch, skill and lightning calls, then checks the
 * pieces left on the grid and the event Hashtables collected in PuzzleEvent.queue. Each test
 * begins with Ready and reads results through Events, which keeps matching every event since the
 * queue was last cleared. AssertFull follows most moves, so a full grid with every column packed
 * down from row 0 must hold again once a move is done. Paint, used to set pieces up, takes a
 * color, a zipCount and then pairs of grid coordinates.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The board as the host plays it: touches where a piece is drawn (Board.Touch), frames until it is at rest.
public class BoardTests : GameTest {
  /// <summary>
  /// Starts without the menu, runs one frame, then settles the board so the first touch meets
  /// pieces at rest.
  /// </summary>
  static void Ready() { StartUp(menu: false); Engine.Step(); Board.Settle(); }
  /// <summary>
  /// Touches the cell the piece stands in; tests pass 0.5f instead of 0 where the touch should
  /// stack the group rather than collect it.
  /// </summary>
  static void Tap(Piece p) { Board.Touch(p.lineX, p.lineY, 0); }
  /// <summary>
  /// The queue is only emptied by PuzzleEvent.Clear, so counts such as Single include every earlier
  /// move of the same test.
  /// </summary>
  static Hashtable[] Events(string name) { return PuzzleEvent.queue.Cast<Hashtable>().Where(e => (string)e["name"] == name).ToArray(); }
  /// <summary>
  /// A non-sword piece whose group counts 3 or more, the size from which a touch acts; this fails
  /// if the board has no such group.
  /// </summary>
  static Piece Group() { return Piece.FindAll().First(p => !p.isSword && p.PreCollect() >= 3); }
  /// <summary>
  /// Besides the count, each cell (x, y) must hold a piece whose lineY is y, so nothing is missing
  /// or still falling.
  /// </summary>
  static void AssertFull() {
    Assert.Equal(BasicPiece.MAXX * BasicPiece.MAXY, Piece.FindAll().Length);
    for (int x = 0; x < BasicPiece.MAXX; x++) for (int y = 0; y < BasicPiece.MAXY; y++) Assert.Equal(y, Piece.Find(x, y).lineY);
  }
  /// <summary>
  /// The key lineY * 8 + lineX orders pieces row by row, e.g. (3, 1) gives 11; equal strings mean
  /// no piece changed color or stack count.
  /// </summary>
  static string Snapshot() { return string.Join(",", Piece.FindAll().OrderBy(p => p.lineY * 8 + p.lineX).Select(p => p.colorIndex + ":" + p.zipCount)); }

  [Fact]
  public void NewSaveShowsTheOpeningBoardThenTapCollectsAndHoldStacks() {
    Ready();
    AssertFull();
    Assert.True(Piece.Find(3, 0).isSword && Piece.Find(4, 0).isSword && Piece.Find(3, 1).isSword);
    Player.PlaceUnit(0, "apollo");
    // Only (6, 5) leaves column 6, so this piece drops exactly one cell.
    Piece above = Piece.Find(6, 6);
    Board.Touch(6, 5, 0);   // piece1 group (5,5) (6,5) (7,5) (5,6) feeds the god in slot 0
    Assert.Equal(4, Events("BrokePiece").Length);
    Assert.Equal(4, (int)Events("ExpAdded").Single()["exp"]);
    Assert.Equal(4, Player.units[0].exp);
    Assert.Same(above, Piece.Find(6, 5));
    AssertFull();
    Board.Touch(3, 0, 0);   // from tutorial step 3 the opening swords fell the stage-0 monster
    Assert.Single(Events("MonsterDead"));
    Assert.Equal(1, Player.stage);
    Piece g = Group();
    // Read before the touch, since the group is gone afterwards.
    int n = g.PreCollect();
    Board.Touch(g.lineX, g.lineY, 0.5f);
    Assert.Equal(n, (int)Events("Stacked").Single()["num"]);
    AssertFull();
  }

  [Fact]
  public void UnderThreeDoesNothingUntilLightningThenShotsCancelDamageAndStack() {
    Ready();
    string before = Snapshot();
    // Two cells or fewer with lightning still locked change neither the board nor the pause state.
    Board.Touch(0, 0, 0);
    Assert.Equal(before, Snapshot());
    Assert.False(Player.isPausing);
    Player.isLightningUnlocked = true;
    Player.AddLightning(3);
    // The same small touch now turns the piece into a lightning piece and opens the lightning
    // menu.
    Board.Touch(0, 0, 0);
    Assert.True(Player.isPausing && Piece.Find(0, 0).isLightning);
    Assert.Single(Events("LightningMenu"));
    // Cancel restores the piece and costs no charge; each shot below costs one, taking the count
    // from 3 to 2 to 1.
    PuzzleEvent.ShotLightning("cancel");
    Board.Settle();
    Assert.False(Piece.Find(0, 0).isLightning);
    Assert.Equal(3, Player.lightning);
    Board.Touch(0, 0, 0);
    PuzzleEvent.ShotLightning("damage");
    Board.Settle();
    Assert.Equal("lightning", Events("BrokePiece").Single()["mode"]);
    Assert.Equal(2, Player.lightning);
    AssertFull();
    // A single sword of count 1 at (0, 0) is the target of the stack shot.
    Paint(BasicPiece.SWORD_COLOR_INDEX, 1, 0, 0);
    Player.highSwordStack = 20;
    int turns = Player.monster.totalTurn;
    Board.Touch(0, 0, 0);
    PuzzleEvent.ShotLightning("stack");
    Board.Settle();
    Assert.Equal(6, Piece.Find(0, 0).zipCount);
    Assert.Equal(turns + 60, Player.monster.totalTurn);
    Assert.Equal(1, Player.lightning);
  }

  [Fact]
  public void StackSumsTheGroupAndUpgradesBoxes() {
    Ready();
    // Counts 2, 3 and 1 at (5,0), (6,0) and (7,0) sum to the 6 checked after the touch.
    Paint(2, 2, 5, 0); Paint(2, 3, 6, 0); Paint(2, 1, 7, 0);
    Board.Touch(5, 0, 0.5f);
    Assert.Equal(6, Piece.Find(5, 0).zipCount);
    // Three box0 pieces of count 3 at (0,0), (1,0) and (2,0).
    Paint(BasicPiece.BOX0_COLOR_INDEX, 3, 0, 0, 1, 0, 2, 0);
    Board.Touch(0, 0, 0.5f);
    Assert.True(Piece.Find(0, 0).IsA("box1"));
    Assert.Equal(3, Piece.Find(0, 0).zipCount);   // 9 stacked, divided by 3 on the upgrade
    Assert.Equal(new[] { 6, 9 }, Events("Stacked").Select(e => (int)e["num"]));
    AssertFull();
  }

  [Fact]
  public void BottomUpComesByItselfAfterTheFirstTouchAndFromTheDebugMenu() {
    Debug.isDebugBuild = true;
    Ready();
    Piece low = Piece.Find(0, 0);
    // Runs one second past the bottom-up interval, read from GameEnv with 0 as default.
    Engine.Run(GameEnv.const_int("bottom_up_time", 0) + 1);
    Assert.Same(low, Piece.Find(0, 0));   // the timer waits for the first touch
    Board.Touch(0, 0, 0);
    Engine.Run(GameEnv.const_int("bottom_up_time", 0) + 1); Board.Settle();
    // The new bottom row pushed the old (0, 0) piece up by one.
    Assert.Same(low, Piece.Find(0, 1));
    // Only the first bottom-up ran, and it broke one full row, MAXX pieces.
    Assert.Equal(BasicPiece.MAXX, Events("BrokePiece").Length);
    AssertFull();
    Engine.PressGUI("BOTTOM UP");
    Engine.Step(); Engine.Step(); Board.Settle();   // pressed in OnGUI, done in the next Update
    Assert.Same(low, Piece.Find(0, 2));
    AssertFull();
  }

  [Fact]
  public void PushedUpRowsRaiseThePuzzleLevelAndSaboteursDropFromItsLevel() {
    Ready();
    Player.stage = GameEnv.const_int("saboteur_unlock_stage", 0);
    PuzzleController board = MenuMonoBehaviour.GetPuzzleController();
    // Every 10 pushed rows add one level, so i / 10 gives level 3 at row 37.
    for (int i = 1; i <= 37; i++) {
      board.BottomUp();
      Engine.Step();   // taken in the board's next Update
      Board.Settle();
      Assert.Equal(i / 10, PuzzleStatus.lv);
      if (i == 30) Assert.DoesNotContain(Piece.FindAll(), p => p.IsA("saboteur"));   // below level 2 + 1 none drop
    }
    // Exactly one saboteur has dropped by row 37.
    Assert.Equal(1, (int)PuzzleStatus.data["drop:saboteur"]);
    Assert.Contains(Piece.FindAll(), p => p.IsA("saboteur"));
  }

  [Fact]
  public void FiredBombsClearTheirLines() {
    Ready();
    Player.PlaceUnit(0, "ares");   // fire_bomb
    Player.AddLightning(2);
    Paint(BasicPiece.NameToIndex("hlinebom"), 1, 2, 3);
    Paint(BasicPiece.NameToIndex("vlinebom"), 1, 5, 1);
    // Column 5 loses its six cells below the top row, so this piece falls to the bottom.
    Piece top = Piece.Find(5, 6);
    UnitSkill.Use(Player.units[0]);
    Board.Settle();
    Assert.Single(Events("HLineBom")); Assert.Single(Events("VLineBom"));
    Assert.Equal(8 + 6 - 1, Events("BrokePiece").Length);   // row 3 and column 5 below the top row
    Assert.Same(top, Piece.Find(5, 0));
    Assert.Equal(0, Player.lightning);
    AssertFull();
  }

  [Fact]
  public void TurnsCountDownAndTheMonsterEscapesWhole() {
    Ready();
    Player.ResetStage(2);
    Player.PlaceUnit(0, "apollo");
    Player.units[0].DoCoolDown();
    int cool = Player.units[0].coolDownCount;
    Monster m = Player.monster;
    // One hit point left and two turns, so the second tap ends the turns before any damage.
    m.hp = 1; m.turn = 2;
    Tap(Group());
    Assert.Equal(1, m.turn);
    Assert.Equal(cool - 1, Player.units[0].coolDownCount);
    // Clears the queue so MonsterEscaped is counted from here on.
    PuzzleEvent.Clear();
    Piece[] old = Piece.FindAll();
    Tap(Group());
    Assert.Single(Events("MonsterEscaped"));
    Assert.Equal(m.maxHp, m.hp); Assert.Equal(m.maxTurn, m.turn);
    // Every piece of the old board has been destroyed, which Unity objects report as false.
    Assert.All(old, p => Assert.False(p));
    AssertFull();
  }

  [Fact]
  public void MonsterDeathClearsTheBoardForTheNextStageAndALaterStartShowsTheSavedBoard() {
    Ready();
    Player.ResetStage(1);
    Player.monster.hp = 3;
    Board.Touch(3, 0, 0);   // the three swords score 3, times attack 1
    Assert.Equal(3, (int)Events("MonsterDamage").Single()["damage"]);
    Assert.Single(Events("MonsterDead"));
    Assert.Equal(2, Player.stage);
    Assert.Equal(2, Player.maxStage);
    Assert.Equal(Player.monster, Events("MonsterNew").Last()["monster"]);
    // All pieces but the three touched swords break in "result" mode as the stage is cleared.
    Assert.Equal(BasicPiece.MAXX * BasicPiece.MAXY - 3, Events("BrokePiece").Count(e => (string)e["mode"] == "result"));
    AssertFull();
    Assert.Contains(Piece.FindAll(), p => p.isSword);   // refilled with the drops of stage 2
    string saved = Snapshot();
    // A later start must rebuild the stage and the board from the save.
    Restart();
    Ready();
    Assert.Equal(2, Player.stage);
    Assert.Equal(saved, Snapshot());
  }

  [Fact]
  public void PieceGeneratorDropsEachBatchByTheStageCounts() {
    Ready();
    // Stage, then the swords and saboteurs each batch should hold.
    foreach (var (stage, swords, saboteurs) in new[] { (0, 0, 0), (1, 5, 0), (5, 5, 2) }) {
      PuzzleStatus.Init(stage, 4);
      // A batch has 14 plain pieces plus the stage's drops, e.g. stage 5 pops 14 + 5 + 2 = 21
      // values.
      int[] batch = Enumerable.Range(0, 14 + swords + saboteurs).Select(i => PieceGenerator.Pop()).ToArray();
      // Colors 1 to 3 come four times each, color 4 once per sword and color 5 twice: 4 + 4 + 4 +
      // 2 = 14.
      Assert.Equal(new[] { 4, 4, 4, swords, 2, saboteurs }, new[] { 1, 2, 3, 4, 5, BasicPiece.SABOTEUR_COLOR_INDEX }.Select(c => batch.Count(b => b == c)));
    }
  }
}
