/*
 * Non-button labeled cell; Awake sets default colours, and the setters return the cell itself so
 * calls can chain.
 */
using System;
using UnityEngine;

[Serializable]
public class OverlayLabelCell : OverlayLabeledCell
{
  public override void Awake()
  {
    base.Awake();
    Color(0xB4CFD1);
    LabelColor(0x032A4C);
  }

  public OverlayLabelCell Color(uint c)
  {
    color = c;
    return this;
  }

  public OverlayLabelCell LabelColor(uint c)
  {
    labelColor = c;
    return this;
  }

  public OverlayLabelCell LabelText(string t)
  {
    labelText = t;
    return this;
  }
}
