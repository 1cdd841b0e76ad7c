/*
 * Gives an overlay cell a background color and a text label. The values live in fields. Once Awake
 * has found the widget and the Label child, the setters push changes straight to them, and Start
 * applies whatever was set before Awake.
 */
using System;

using Boo.Lang;

using UnityEngine;

[Serializable]
public class OverlayLabeledCell : OverlayCell {
  protected uint   color_value = 0xffffff;
  protected uint   label_color;
  protected string label_text  = "Label";

  protected UIWidget  widget;
  protected UILabel   label;

  /// <summary>
  /// Only the color setter calls color_was_changed, and it does so even while the widget is still
  /// null.
  /// </summary>
  public uint   color      { get { return color_value;      } set { color_value = value; if (widget != null) widget.color = RGB(value);                         color_was_changed(); } }
  public uint   labelColor { get { return label_color;      } set { label_color = value; if (label  != null) label.color  = RGB(value);                                              } }
  public string labelText  { get { return label_text;       } set { label_text  = value; if (label  != null) label.text   = value;                                                   } }


  public override void Awake() {
    widget = GetComponent<UIWidget>();
    label  = GetChild("Label").GetComponent<UILabel>();
  }

  public override void Start() {
    widget.color  = RGB(color);
    label.color   = RGB(labelColor);
    label.text    = labelText;
  }

  public virtual void color_was_changed() { }
}
