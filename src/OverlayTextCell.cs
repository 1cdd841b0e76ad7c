/*
 * A labeled cell two units tall for plain text, with default colors set in Awake and chainable
 * setters where TextColor and Text drive the label.
 */
using System;

using Boo.Lang;
using BooM = Boo.Lang.Runtime.RuntimeServices;

using UnityEngine;



[Serializable]
public class OverlayTextCell : OverlayLabeledCell {
  public override float cellHeight { get {
    return 2;
  } }

  public override void Awake() {
    base.Awake();
    Color(11849681);
    TextColor(207436);
  }

  public OverlayTextCell Color(uint c) {
    color = c;
    return this;
  }
  public OverlayTextCell TextColor(uint c) {
    labelColor = c;
    return this;
  }
  public OverlayTextCell Text(string t) {
    labelText = t;
    return this;
  }
}
