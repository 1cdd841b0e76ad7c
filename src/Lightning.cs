using System;
using UnityEngine;

/// <summary>
/// The scene's lightning display ("Lightning").
/// </summary>
[Serializable]
public class Lightning : MonoBehaviour {
  // Flashes out and fades back in over time.
  public void Blink(float time) {
    MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(gameObject, time, 1), 0));
  }
}
