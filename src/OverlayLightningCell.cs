/*
 * A button cell that costs lightning. It shows the required amount and colors that text by whether
 * Player.totalLightning covers it. Each frame it repositions a mark beside the text. A click runs
 * the normal handler when the amount is covered, and otherwise presents LightningRequiredOverlay
 * with the requirement.
 */
using System;

using Boo.Lang;
using BooM = Boo.Lang.Runtime.RuntimeServices;

using UnityEngine;


[Serializable]
public class OverlayLightningCell : OverlayLabeledButtonCell {
  protected int      lightning_value = 0;
  protected UILabel  lightning_label;
  protected GameObject lightning_mark;

  /// <summary>
  /// Formats with group separators, so 1500 shows as x 1,500 under a comma culture; the label
  /// changes only after Awake has found it.
  /// </summary>
  public int lightning { get { return lightning_value; } set { lightning_value = value; if (lightning_label != null) lightning_label.text = I18NModule._("x %0", BooM.op_Modulus("{0:#,0}", new int[] {value}));  } }


  public override void Awake() {
    base.Awake();
    lightning_label  = GetChild("Lightning").GetComponent<UILabel>();
    lightning_mark   = GetChild("MarkLightning");

    Color(4890791);
    LabelColor(15658734);
    // Reapplies the stored requirement now that the label exists, since the setter skipped the
    // label before.
    Lightning(lightning);
  }

  public void Update() {
    if (lightning_label != null) {
      lightning_label.color = is_satisfied() ? RGB(15658734) : RGB(15597568);

      // Places the mark to the left of the label's printed width: a width of 50 gives 320 - 80 -
      // 21 = 219.
      float x = (320 - (10 + lightning_label.printedSize.x + 20) - 21);

      Vector3 new_position_of_mark = lightning_mark.transform.localPosition;
      new_position_of_mark.x = x;
      lightning_mark.transform.localPosition = new_position_of_mark;
    }
  }

  public override void click_handler() {
    if (is_satisfied()) base.click_handler();
    else                PresentOverlay<LightningRequiredOverlay>(delegate(LightningRequiredOverlay o) { return o.Lightning(this.lightning); }             );
  }

  public bool is_satisfied() {
    return Player.totalLightning >= lightning;
  }

  public OverlayLightningCell Color(uint c) {
    color = c;
    return this;
  }
  public OverlayLightningCell LabelColor(uint c) {
    labelColor = c;
    return this;
  }
  public OverlayLightningCell LabelText(string t) {
    labelText = t;
    return this;
  }
  public OverlayLightningCell Lightning(int l) {
    lightning = l;
    return this;
  }
  public OverlayLightningCell ClickHandler(ClickHandlerNoArgument f) {
    // Wraps the no-argument callback so the argument passed to clickHandler is ignored.
    clickHandler = c => f();
    return this;
  }
}
