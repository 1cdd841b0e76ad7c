using System;
using UnityEngine;

/// <summary>
/// A button whose widget darkens while pressed. With colorChangeEnabled off the colour is left to
/// others (a tween, say).
/// </summary>
[Serializable]
public class ColorButton : Button {
  public bool colorChangeEnabled = true;

  protected Color normal_color;
  protected bool pressed;

  public void OnPress(bool down) {
    UIWidget widget = GetComponent<UIWidget>();
    if (widget == null || down == pressed || (down && !touchEnabled)) return;
    if (down) normal_color = widget.color;
    pressed = down;
    apply(widget);
  }

  /// <summary>
  /// Takes the widget's colour, just set by its owner, as the normal one and shades it if pressed.
  /// </summary>
  public void AdjustWidgetColor() {
    UIWidget widget = GetComponent<UIWidget>();
    if (widget == null) return;
    normal_color = widget.color;
    apply(widget);
  }

  // Only r, g and b change; the alpha stays the widget's.
  protected void apply(UIWidget widget) {
    if (!colorChangeEnabled) return;
    Color c = pressed ? MenuMonoBehaviour.Brightness(normal_color, -48) : normal_color;
    c.a = widget.color.a;
    widget.color = c;
  }
}
