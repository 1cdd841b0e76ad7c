using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// The Menu scene's own component: hands on the rewards due at its start, routes the god slots'
/// taps, plays the effects the board's events name as they come, and shows their screens one at a
/// time.
/// </summary>
[Serializable]
public class Menu : MenuMonoBehaviour {
  // The shards a broken piece or the felled monster scatters.
  [NonSerialized]
  public static int SHARDS = 3;
  protected UnitLayer unit_layer;
  protected GameObject lightning_menu;
  protected List held = new List();
  protected GameObject finger;
  // Until the board is playable again after the finger showed: a collect under way is not the
  // player's next one.
  protected bool finger_waits;
  // The origin of the collect whose pieces are breaking, and how many of them have broken.
  protected object group;
  protected int group_size;

  public override void Awake() {
    // The start-up load (AutoLogin) queued the prologue already; this scene's own load queues it
    // again, after this Awake.
    PuzzleEvent.Clear();
  }

  public override void Start() {
    unit_layer = GameObject.Find("UnitLayer").GetComponent<UnitLayer>();
    unit_layer.unitSkillClickHandler = unit_skill_click_handler;
    unit_layer.unitInfoClickHandler = unit_info_click_handler;

    API().GetReward(delegate {
      Player.PushSpecialLightningReward();
      Player.PushReward();
    });
  }

  /// <summary>
  /// Plays each event's effects as it comes, and shows the held events while no screen is up; an
  /// event that shows a screen holds the rest.
  /// </summary>
  public override void Update() {
    for (Hash e; (e = PuzzleEvent.Shift()) != null; held.Add(e)) play(e);
    while (held.Count > 0 && lightning_menu == null && !is_up("OverlayLayer") && !is_up("PuzzleOverlayLayer")) show((Hash)held.Pop(0));
    if (finger_waits) finger_waits = !GetPuzzleController().pieceController.isPlayable;
  }

  static bool is_up(string layer) {
    GameObject g = GameObject.Find(layer);
    if (g != null) foreach (Transform overlay in g.transform) return true;
    return false;
  }

  public void show(Hash e) {
    switch ((string)e["name"]) {
      case "PictureStory":
      case "PictureCutin":
        PresentPuzzleOverlay<PuzzleStoryOverlay>(o => o.Images((List)e["images"]));
        break;
      case "MonsterDead":
        PresentPuzzleOverlay<PuzzleCongratulationsOverlay>(o => o.StageNumber((int)e["stage"]).Monster((Monster)e["monster"]))
          .closeHandler = o => show_result((Hash)e["result"]);
        break;
      case "BoxOpened":
        show_result((Hash)e["result"]);
        break;
      case "Reward":
      case "AdReward":
      case "TapReward":
        // Only the daily reward has a date.
        if (e.ContainsKey("date")) PresentPuzzleOverlay<PuzzleDailyRewardOverlay>(o => o.OldValue((int)e["old_value"]).Amount((int)e["lightning"]));
        else PresentPuzzleOverlay<PuzzleRewardOverlay>(o => o.Amount((int)e["lightning"]));
        break;
      case "Achievement":
        create_under(gameObject, null, "AchievementBanner").GetComponent<AchievementBanner>().Lightning((int)e["lightning"]);
        break;
      case "RequestReview":
        PresentOverlay<ReviewOverlay>();
        break;
      case "LightningMenu":
        show_lightning_menu();
        break;
    }
  }

  /// <summary>
  /// The effects an event names, where its pieces are drawn.
  /// </summary>
  public void play(Hash e) {
    switch ((string)e["name"]) {
      case "Lightning":
        effect<Thunderbolt>().Initialize(GotGem.destination(), on_board(e["position"]), 0);
        effect<LightningSmoke>().transform.localPosition = on_board(e["position"]);
        break;
      case "MonsterDamage":
        effect<AttackSmoke>().transform.localPosition = on_board(e["position"]);
        // The killing blow.
        if ((int)e["hp"] == 0) effect<KillerSmoke>().transform.localPosition = on_board(e["position"]);
        break;
      case "MonsterDead":
        for (int i = 0; i < SHARDS; i++) effect<BrokenMonsterPiece>().Initialize(monster(), ((Monster)e["monster"]).name);
        effect<BrokenMonsterSmoke>().transform.localPosition = monster();
        break;
      case "BrokePiece":
        play_broken_piece(e);
        break;
      case "Stacked":
        effect<ScoreDisplay>().Initialize((long)e["score"], I18NModule._("x%0", new object[] { e["num"].ToString() }), on_board(e["position"]));
        break;
      case "Skill":
        int slot = Array.IndexOf(Player.units, (Unit)e["unit"]);
        if (slot >= 0) unit_layer.NotifyUnitInvokedSkill(slot);
        List effects = (List)e["effects"];
        int n = 0;
        if (effects.Contains("love_bomb")) foreach (Piece bomb in (List)e["pieces"]) effect<LoveParticle>().Initialize(n++, on_board(bomb.piecePosition), () => on_board(e["position"]), 1);
        if (effects.Contains("affect")) foreach (Piece piece in (List)e["pieces"]) effect<Peacock>().transform.localPosition = on_board(piece.piecePosition);
        break;
      case "BoxOpened":
        Hash result = (Hash)e["result"];
        if ((string)result["item"] == "lightning") for (int i = 0; i < (int)result["num"]; i++) effect<GotGem>().Initialize(on_board(e["position"]), new Vector3(RandomAbs(0, 20), RandomAbs(0, 20), 0), 0.1f * i);
        break;
      case "TutorialUseTap":
      case "TutorialThreeMatch":
      case "TutorialBomb":
      case "TutorialUseStack":
        // One finger at a time: the next one, or the player's next collect, removes it.
        Destroy(finger);
        AttentionFinger f = effect<AttentionFinger>();
        f.transform.localPosition = on_board(e["position"]);
        f.isPress = (string)e["name"] == "TutorialUseStack";
        finger = f.gameObject;
        finger_waits = true;
        break;
      case "FlashUpButton":
        EaseOutCubic(FromS(TweenS(GameObject.Find("Up"), 0.3f, 1), 1.2f));
        break;
    }
  }

  /// <summary>
  /// A collected exp tile flies to the god it fed, a sword to the monster; a stacked piece swirls
  /// into the one it stacks on; any other break shatters.
  /// </summary>
  public void play_broken_piece(Hash e) {
    Vector3 p = on_board(e["position"]);
    if ((string)e["mode"] == "collected") {
      // Each collect has its own origin, so the pieces of one group come one after another.
      if (e["origin"] != group) group_size = 0;
      group = e["origin"];
      int n = group_size++;
      List<Hash> side_effects = (List<Hash>)e["side_effects"];
      Hash exp = side_effects == null ? null : side_effects.Find(s => (string)s["name"] == "ExpAdded");
      if (exp != null) effect<PieceParticle>().Initialize(n, p, () => unit_position_of((int)exp["slot"]), 1, (string)e["texture"]);
      else if ((bool)e["is_sword"]) effect<SwordParticle>().Initialize(n, p, () => monster(), 1);
      // The collect under way when the finger showed is not the player's next one.
      if (!finger_waits) Destroy(finger);
    } else if ((string)e["mode"] == "stack") {
      Piece origin = (Piece)e["origin"];
      effect<PieceSlime>().Initialize(p, on_board(origin.piecePosition), 1, () => on_board(origin.piecePosition), false);
    } else {
      for (int i = 0; i < SHARDS; i++) effect<BrokenPiece>().Initialize(p, (uint)(int)e["color_index"]);
      effect<BrokenSmoke>().transform.localPosition = p;
    }
  }

  T effect<T>() where T : Component {
    return create_under(gameObject, null, typeof(T).Name).GetComponent<T>();
  }

  /// <summary>
  /// A point of the board, local to piece_root, in this object's space: through the PieceCamera to
  /// the screen, and from there through the UICamera.
  /// </summary>
  public Vector3 on_board(object position) {
    return from_piece_camera(GameObject.Find("piece_root").transform.TransformPoint((Vector3)position));
  }

  public Vector3 from_piece_camera(Vector3 world) {
    Vector2 screen = GameObject.Find("PieceCamera").camera.WorldToScreenPoint(world);
    return transform.InverseTransformPoint(UICamera.currentCamera.ScreenToWorldPoint(screen));
  }

  /// <summary>
  /// Where the monster stands: Puzzle's monster text.
  /// </summary>
  public Vector3 monster() {
    return from_piece_camera(GameObject.Find("monster").transform.position);
  }

  public Vector3 unit_position_of(int slot) {
    return transform.InverseTransformPoint(unit_layer.cellAt(slot).transform.Find("UnitImage").position);
  }

  /// <summary>
  /// A god comes as the new-god screen, a weapon as the new-weapon screen; other drops show nothing.
  /// </summary>
  public void show_result(Hash result) {
    if (result == null) return;
    if ((string)result["item"] == "unit") {
      PresentPuzzleOverlay<PuzzleNewUnitOverlay>(o => o.Master(UnitMaster.Get((string)result["name"])));
    } else if ((string)result["item"] == "weapon") {
      PresentPuzzleOverlay<PuzzleNewWeaponOverlay>(o => o.WeaponName((string)result["name"]).WeaponGrade((int)result["grade"]).Master(UnitMaster.Get((string)result["unit"])));
    }
  }

  /// <summary>
  /// The menu of the tile waiting for a lightning shot. Collecting costs one lightning and takes no
  /// sword; upgrading costs stack_lightning and takes only a sword below the stack it would get.
  /// </summary>
  public void show_lightning_menu() {
    Piece piece = Array.Find(Piece.FindAll(), p => p.isLightning);
    int stack_size = (int)(Player.highSwordStack * GameEnv.const_single("stack_lightning_scale", 0.3f));
    bool has_enough_stack = piece.isSword && piece.zipCount >= stack_size;

    lightning_menu = create_under(gameObject, null, "LightningMenu");
    AsButton(create_under(lightning_menu, null, "LightningCancel")).clickHandler = delegate { shot_lightning("cancel"); };

    LightningDelete delete = create_under(lightning_menu, null, "LightningDelete").GetComponent<LightningDelete>();
    delete.transform.localPosition = new Vector3(0, 100, 0);
    delete.SetInactive(piece.isSword || Player.totalLightning < 1);
    AsButton(delete.gameObject).clickHandler = delegate { shot_lightning("damage"); };

    LightningStack stack = create_under(lightning_menu, null, "LightningStack").GetComponent<LightningStack>();
    stack.transform.localPosition = new Vector3(0, -100, 0);
    // Before the button's Start, which sets the inactive label.
    if (has_enough_stack) stack.CantStack();
    stack.SetStackSize(stack_size);
    stack.SetInactive(!piece.isSword || has_enough_stack || Player.totalLightning < GameEnv.const_int("stack_lightning", 3));
    AsButton(stack.gameObject).clickHandler = delegate { shot_lightning("stack"); };
  }

  public void shot_lightning(string mode) {
    Destroy(lightning_menu);
    lightning_menu = null;
    PuzzleEvent.ShotLightning(mode);
  }

  public void unit_skill_click_handler(int slot, Unit u) {
    UnitSkill.Use(u);
  }

  public void unit_info_click_handler(int slot, Unit u) {
    PresentPuzzleOverlay<PuzzleUnitDetailOverlay>(o => o.Index(slot).Unit(u).IsDeployed(true).Master(u.master))
      .removeHandler = o => unit_layer.NotifyUnitRemoved(slot);
  }

  public void extra_click_handler() {
    PresentOverlay<ExtraOverlay>();
  }

  public void pause_click_handler() {
    PresentOverlay<PauseOverlay>();
  }

  public void up_click_handler() {
    GetPuzzleController().BottomUp();
  }
}
