/*
 * Shows a single resume button and drops the app to a slow frame rate half a second after opening.
 */
using System;

using Boo.Lang;
using BooE = Boo.Lang.Runtime.DynamicDispatching.ExtensionRegistry;
using BooM = Boo.Lang.Runtime.RuntimeServices;

using UnityEngine;



[Serializable]
public class PauseOverlay : OverlayBase {
  public override void Prepare() {
    add(make_button().LabelText(I18NModule._("Tap to resume")).ClickHandler(delegate {
      resume_click_handler();
    } ));

    Invoke("slow_frame_rate", 0.5f);
  }

  public void resume_click_handler() {
    // Cancels a pending slow-down first, so it cannot fire after the default rate is restored.
    CancelInvoke();
    fast_frame_rate();

    Close();
  }

  public void slow_frame_rate() {
    App.SetFrameRate("slow");
  }

  public void fast_frame_rate() {
    App.SetFrameRate("default");
  }
}
