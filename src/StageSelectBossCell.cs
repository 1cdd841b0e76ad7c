/*
 * A stage cell for a boss, two units tall, built from a stage hash. It names the game object after
 * the monster and picks a matching sprite and localized name. It can show the player's turn record
 * and rank. Locking hides the name and record and fades the image, and the unlock effect brings
 * them back.
 */
using System;

using Boo.Lang;
using BooE = Boo.Lang.Runtime.DynamicDispatching.ExtensionRegistry;
using BooM = Boo.Lang.Runtime.RuntimeServices;

using UnityEngine;
using UnityEngine.SocialPlatforms;



[Serializable]
public class StageSelectBossCell : StageSelectCell {
  protected Hash stage_value;
  protected UISprite image_sprite;
  protected GameObject name_g;
  protected UILabel   name_label;
  protected GameObject rank_g;
  protected UILabel   rank_label;
  protected bool      turn_record_active = false;
  protected ILeaderboard turn_record_lb;

  public override float cellHeight {
    get { return 2; }
  }

  public Hash stage {
    get { return stage_value; }
    set {
      stage_value = value;

      if (stage_value != null) {
        // Sets the game object's name; a monster of Big Slime gives the sprite
        // character_Big_Slime.
        this.name  = (string) BooM.Coerce(stage_value["monster"], typeof(string));
        object leader_board_id = stage_value["leader_board_id"];

        image_sprite.spriteName = "character_" + this.name.Replace(" ", "_");
        name_label.text         = I18NModule._(this.name);

        // The turn record is switched on only when the stage has a truthy leader_board_id.
        if (BooM.ToBool(leader_board_id)) {
          turn_record_active = true;
          load_rank();
        }
      }
    }
  }

  public override void Awake() {
    base.Awake();

    image_sprite = GetChild("Image").GetComponent<UISprite>();
    name_g       = GetChild("Name");
    name_label   = name_g.GetComponent<UILabel>();
    rank_g       = GetChild("TurnRecord");
    rank_label   = rank_g.GetComponent<UILabel>();

    rank_label.text = string.Empty;

    // The setter needs the sprite and labels found above, so the stored stage is applied only now.
    Stage(stage);
  }

  public void Update() {
    if (turn_record_active && turn_record_lb != null) {
      int  rank  = turn_record_lb.localUserScore.rank;
      long value = turn_record_lb.localUserScore.value;

      // Both rank and score must be positive before this text replaces the empty string set in
      // Awake.
      if (rank > 0 && value > 0)
        rank_label.text = I18NModule._("Turn %0 (#%1)", BooM.op_Modulus("{0:#,0}", new long[] {value}), BooM.op_Modulus("{0:#,0}", new int[] {rank}));
    }
  }

  public void load_rank() {
  }

  public override int active_color() {
    return 11849681;
  }

  public override StageSelectCell Locked(bool b) {
    base.Locked(b);

    if (b) {
      image_sprite.alpha = 0.1f;
      SetWidgetActive(name_g, false);
      SetWidgetActive(rank_g, false);
    }

    return this;
  }

  public override void UnlockEffect() {
    base.UnlockEffect();

    SetWidgetActive(name_g, true);
    // Both fades start 0.5 seconds after the base delay, so at 1.8 seconds.
    TweenA(name_g, 0.8f, 1).FromA(0).Delay(base_effect_delay() + 0.5f).EaseOutCubic();
    TweenA(image_sprite.gameObject, 0.8f, 1).Delay(base_effect_delay() + 0.5f).EaseOutCubic();
  }

  public StageSelectBossCell Stage(Hash s) {
    stage = s;
    return this;
  }
}
