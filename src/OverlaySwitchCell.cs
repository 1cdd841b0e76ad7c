/*
 * A button cell showing an ON and an OFF label, with the current state at full alpha and the other
 * at half. Awake finds both labels, sets default colors and reapplies the stored flag; chainable
 * setters configure the rest.
 */
using System;

using Boo.Lang;
using BooM = Boo.Lang.Runtime.RuntimeServices;

using UnityEngine;



[Serializable]
public class OverlaySwitchCell : OverlayLabeledButtonCell {
  protected bool     flag_value  = false;
  protected UILabel  on_label;
  protected UILabel  off_label;

  /// <summary>
  /// Uses both labels without a null check, so the flag must only be set after Awake has found
  /// them.
  /// </summary>
  public bool flag { get { return flag_value; } set {
    flag_value = value;
    if (flag_value) {
      on_label.alpha  = 1.0f;
      off_label.alpha = 0.5f;
    } else {
      on_label.alpha  = 0.5f;
      off_label.alpha = 1.0f;
    }
  } }


  public override void Awake() {
    base.Awake();
    on_label  = GetChild("ON").GetComponent<UILabel>();
    off_label = GetChild("OFF").GetComponent<UILabel>();

    Color(4890791);
    LabelColor(15658734);
    Flag(flag);
  }

  public OverlaySwitchCell Color(uint c) {
    color = c;
    return this;
  }
  public OverlaySwitchCell LabelColor(uint c) {
    labelColor = c;
    return this;
  }
  public OverlaySwitchCell LabelText(string t) {
    labelText = t;
    return this;
  }
  public OverlaySwitchCell Flag(bool f) {
    flag = f;
    return this;
  }
  public OverlaySwitchCell ClickHandler(ClickHandlerNoArgument f) {
    clickHandler = c => f();
    return this;
  }
}
