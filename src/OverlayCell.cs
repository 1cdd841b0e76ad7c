/*
 * Base cell that reports its height in layout units (1 by default), forwards press and drag events
 * to handlers the overlay assigns, and carries an optional data payload.
 */
using System;
using UnityEngine;

[Serializable]
public class OverlayCell : MenuMonoBehaviour
{
  public virtual float cellHeight
  {
    get
    {
      return 1;
    }
  }

  public void OnPress(bool active)
  {
    if (pressHandler != null)
      pressHandler(active);
  }

  public void OnDrag()
  {
    if (dragHandler != null)
      dragHandler();
  }

  public OverlayCell Data(object d)
  {
    data = d;
    return this;
  }

  public object data;
  public Action<bool> pressHandler;
  public Action dragHandler;
}
