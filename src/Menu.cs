using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// The Menu scene's own component: hands on the rewards due at its start, routes the god slots'
/// taps, and shows what the board's events name, one screen at a time.
/// </summary>
[Serializable]
public class Menu : MenuMonoBehaviour {
  protected UnitLayer unit_layer;
  protected GameObject lightning_menu;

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
  /// Takes the next events while no screen is up; an event that shows a screen holds the rest.
  /// </summary>
  public override void Update() {
    while (lightning_menu == null && !is_up("OverlayLayer") && !is_up("PuzzleOverlayLayer")) {
      Hash e = PuzzleEvent.Shift();
      if (e == null) return;
      show(e);
    }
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
      case "Skill":
        int slot = Array.IndexOf(Player.units, (Unit)e["unit"]);
        if (slot >= 0) unit_layer.NotifyUnitInvokedSkill(slot);
        break;
    }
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
}
