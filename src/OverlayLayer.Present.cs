using System;
using UnityEngine;

public partial class OverlayLayer {
  /// <summary>
  /// Puts a new T with its background under the layer, then runs Initialize, init, Prepare and Show.
  /// The first overlay stops the puzzle's touch and pauses the player; dismiss_at gives both back.
  /// </summary>
  public T Present<T>(bool animated, Func<T, object> init) where T : OverlayBase {
    if (overlaies.Count == 0) pause_puzzle(out puzzle_controller_touch_enabled, out player_pausing);

    T overlay = component<T>(create_under(gameObject, overlayPrefab, typeof(T).Name));
    // Under the overlay, so it goes with the overlay once dismiss_at's fade is over.
    GameObject background = create_under(overlay.gameObject, backgroundPrefab, "OverlayBackground");
    Animate(EaseOutSine(FromA(TweenA(background, 0.4f, 1), 0)), animated);
    backgrounds.Add(background);
    overlaies.Add(overlay);

    overlay.closeRequestedHandler = overlay_close_requested_handler;
    overlay.Initialize();
    if (init != null) init(overlay);
    overlay.Prepare();
    overlay.Show(animated);
    return overlay;
  }
}
