/*
 * Chainable setters that configure a button cell and return the same instance, as OverlayBase's
 * make_* helpers rely on; Awake applies default fill and label colours that later calls override.
 */
using System;
using UnityEngine;

[Serializable]
public class OverlayButtonCell : OverlayLabeledButtonCell
{
  public override void Awake()
  {
    base.Awake();
    Color(0x4AA0A7);
    LabelColor(0xEEEEEE);
  }

  public OverlayButtonCell Color(uint c)
  {
    color = c;
    return this;
  }

  public OverlayButtonCell LabelColor(uint c)
  {
    labelColor = c;
    return this;
  }
  public OverlayButtonCell LabelText(string t)
  {
    labelText = t;
    return this;
  }

  public OverlayButtonCell SE(string s)
  {
    se = s;
    return this;
  }

  public OverlayButtonCell ClickHandler(Action<OverlayLabeledButtonCell> f)
  {
    clickHandler = f;
    return this;
  }
}
