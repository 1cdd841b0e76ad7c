/*
 * Labeled cell backed by a ColorButton: from Start on, button clicks reach clickHandler with this
 * cell, colour changes repaint the button, and se reads and writes the button's value.
 */
using System;
using UnityEngine;

[Serializable]
public class OverlayLabeledButtonCell : OverlayLabeledCell
{
  public Action<OverlayLabeledButtonCell> clickHandler;

  public override void Start()
  {
    base.Start();
    as_button().clickHandler = click_handler;
    as_button().AdjustWidgetColor();
  }

  public override void color_was_changed()
  {
    as_button().AdjustWidgetColor();
  }

  public ColorButton as_button()
  {
    return AsButton(gameObject) as ColorButton;
  }

  public string se
  {
    get
    {
      return as_button().se;
    }
    set
    {
      as_button().se = value;
    }
  }
  
  public virtual void click_handler()
  {
    if (clickHandler != null)
      clickHandler(this);
  }
}
