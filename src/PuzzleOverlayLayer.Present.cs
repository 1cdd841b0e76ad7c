public partial class PuzzleOverlayLayer {
  /// <summary>
  /// Like OverlayLayer.Present; the background (under the overlay) stays hidden until the overlay
  /// asks for it after its backgroundDelay.
  /// </summary>
  public T Present<T>(bool animated, CompilerGenerated.jp init) where T : PuzzleOverlayBase {
    if (overlaies.Count == 0) pause_puzzle(out puzzle_controller_touch_enabled, out player_pausing);
    T overlay = component<T>(create_under(gameObject, null, typeof(T).Name));
    BackgroundClosure c = new BackgroundClosure();
    c.background = create_under(overlay.gameObject, backgroundPrefab, "OverlayBackground");
    c.animated = animated;
    SetWidgetActive(c.background, false);
    backgrounds.Add(c.background);
    overlaies.Add(overlay);
    overlay.backgroundHandler = CompilerGenerated.lu.Adapt(new ShowBackgroundCallback(c).Invoke);
    overlay.closeRequestedHandler = overlay_close_requested_handler;
    overlay.Initialize();
    if (init != null) init(overlay);
    overlay.Prepare();
    overlay.Show(animated);
    return overlay;
  }
}
