/*
 * A stage-list button cell with a check mark and a connecting line. Chainable calls set its number
 * and its locked, cleared and current states. Two timed effects animate clearing and unlocking,
 * and subclasses change the active colors through the virtual color methods.
 */
using System;

using Boo.Lang;
using BooE = Boo.Lang.Runtime.DynamicDispatching.ExtensionRegistry;
using BooM = Boo.Lang.Runtime.RuntimeServices;

using UnityEngine;



[Serializable]
public class StageSelectCell : OverlayLabeledButtonCell {
  protected int stage_number;
  protected GameObject check;
  protected GameObject line;

  /// <summary>
  /// The number also becomes the label text through the Stage %0 template.
  /// </summary>
  public int stageNumber { get { return stage_number; } set { stage_number = value; labelText = I18NModule._("Stage %0", new System.Text.StringBuilder().Append(value).ToString()); } }


  public override void Awake() {
    base.Awake();

    check = GetChild("Check");
    line  = GetChild("Line");
  }

  public StageSelectCell StageNumber(int s) {
    stageNumber = s;
    return this;
  }

  public virtual int active_color() {
    return 15658734;
  }

  public virtual int active_label_color() {
    return 20595;
  }

  /// <summary>
  /// Both branches set color, so a later Current(true) replaces the color chosen here.
  /// </summary>
  public virtual StageSelectCell Locked(bool b) {
    if (b) {
      SetWidgetActive(check, false);
      SetWidgetActive(line,  false);

      color      = 4890791;
      labelColor = 3442839;
    } else {
      color      = (uint) active_color();
      labelColor = (uint) active_label_color();
    }

    return this;
  }

  /// <summary>
  /// Only true changes the sprite; false leaves the check as it is.
  /// </summary>
  public virtual StageSelectCell Cleared(bool b) {
    if (b)
      check.GetComponent<UISprite>().spriteName = "mark_stage_checked";

    return this;
  }

  public virtual StageSelectCell Current(bool b) {
    if (b)
      color = 15493239;

    return this;
  }

  public float base_effect_delay() {
    return 1.3f;
  }

  public virtual void ClearEffect() {
    // Grows the check to double size over 0.1 seconds after 1.3 seconds, swaps in the cleared
    // sprite, then springs it back to normal size.
    TweenS(check, 0.1f, 2).Delay(base_effect_delay()).EaseOutSine().AnimateAndThen(true, delegate {
      Cleared(true);
      TweenS(check, 0.3f, 1).EaseOutBack();
    } );
  }

  public virtual void UnlockEffect () {
    SetWidgetActive(check, true);
    SetWidgetActive(line,  true);

    // Collapses the check and the line's height to zero so the tweens below grow them from
    // nothing.
    check.transform.localScale = Vector3.zero;
    Vector3 line_scale = line.transform.localScale;
    line_scale.y = 0;
    line.transform.localScale = line_scale;

    // From the 1.3 second base, the line grows at 1.45, both colors move toward the active ones at
    // 1.5, and the check pops at 1.75 seconds.
    TweenS(line, 0.8f, 1).Delay(base_effect_delay() + 0.15f).EaseOutExpo();

    TweenS(check, 0.1f, 2).Delay(base_effect_delay() + 0.45f).EaseOutSine().AnimateAndThen(true, delegate { TweenS(check, 0.3f, 1).EaseOutBack(); } );
    TweenC(this.gameObject, 0.6f, RGB((uint) active_color())).Delay(base_effect_delay() + 0.2f).EaseOutCubic();
    TweenC(label.gameObject, 0.8f, RGB((uint) active_label_color())).Delay(base_effect_delay() + 0.2f).EaseOutCubic();
  }

  public StageSelectCell Color(uint c) {
    color = c;
    return this;
  }
  public StageSelectCell LabelColor(uint c) {
    labelColor = c;
    return this;
  }
  public StageSelectCell LabelText(string t) {
    labelText = t;
    return this;
  }
  public StageSelectCell ClickHandler(ClickHandlerNoArgument f) {
    clickHandler = c => f();
    return this;
  }
}
