/*
 * Keeps a stack of presented overlays, each paired with a background object at the same index.
 * Dismissing removes both entries together. When the stack becomes empty, it restores puzzle touch
 * and the player's pause state. It then fades the background, hides the overlay, and destroys the
 * overlay object after both finish.
 */
using System;

using Boo.Lang;

using UnityEngine;

[Serializable]
public partial class OverlayLayer : MenuMonoBehaviour {
  public GameObject backgroundPrefab;
  public GameObject overlayPrefab;

  protected List<GameObject>   backgrounds = new List<GameObject>();
  /// <summary>
  /// Parallel to backgrounds: index i in each list belongs to the same overlay, so entries must
  /// always be added and removed in both lists together.
  /// </summary>
  protected List<OverlayBase>  overlaies   = new List<OverlayBase>();

  protected bool  puzzle_controller_touch_enabled = false;
  protected bool  player_pausing                  = false;


  public void Awake() {
    RemoveAllChildren();
  }


  public T Present<T>(bool animated) where T : OverlayBase {
    return Present<T>(animated, null);
  }


  /// <summary>
  /// Dismisses the topmost overlay, so at least one must be presented; with none the index becomes
  /// -1.
  /// </summary>
  public void Dismiss(bool animated) {
    dismiss_at(overlaies.Count - 1, animated);
  }

  public void Dismiss(OverlayBase overlay, bool animated) {
    int i = overlaies.IndexOf(overlay);
    if (i >= 0) dismiss_at(i, animated);
  }

  public void dismiss_at(int index, bool animated) {
    OverlayBase  overlay;
    GameObject   overlay_g;
    GameObject   background_g;

    overlay      = overlaies[index];
    overlay_g    = overlay.gameObject;
    background_g = backgrounds[index];

    overlaies.RemoveAt(index);
    backgrounds.RemoveAt(index);

    if (overlaies.Count == 0) {
      // Touch is handed back only when the flag is set, and the flag is then cleared so this
      // happens once.
      if (puzzle_controller_touch_enabled) {
        PuzzleController puzzle_controller = GetPuzzleController();
        if (puzzle_controller != null) puzzle_controller.isTouchEnable = true;

        puzzle_controller_touch_enabled = false;
      }

      if (!player_pausing) {
        Player.isPausing = player_pausing;
      }
    }

    bool  destroy_background_completely  = false;
    bool  destroy_overlay_completely     = false;

    // The two callbacks may finish in either order, so each sets its own flag and only the second
    // to run destroys the overlay.
    Action destroy_if_completed = delegate {
      if (destroy_background_completely && destroy_overlay_completely) Destroy(overlay_g);
    };

    TweenA(background_g, 0.4f, 0).EaseOutSine().AnimateAndThen(animated, delegate {
      destroy_background_completely = true;
      destroy_if_completed();
    } );

    overlay.Hide(animated, delegate {
      overlay.Closed();
      destroy_overlay_completely    = true;
      destroy_if_completed();
    } );
  }

  public void overlay_close_requested_handler(OverlayBase o) {
    Dismiss(o, true);
  }
}
