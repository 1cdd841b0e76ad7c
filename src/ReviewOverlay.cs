/*
 * Asks the player to rate the app, offering a store page, a Later button and a No thanks footer,
 * each of which closes the overlay.
 */
using System;

using Boo.Lang;
using BooE = Boo.Lang.Runtime.DynamicDispatching.ExtensionRegistry;
using BooM = Boo.Lang.Runtime.RuntimeServices;

using UnityEngine;



[Serializable]
public class ReviewOverlay : OverlayBase {
  public override void Prepare() {
    add(make_text(I18NModule._("If you enjoy playing MUJO, would you please rate it?")));
    add(make_ok().LabelText(I18NModule._("Rate MUJO")).ClickHandler(delegate {
      rate_click_handler();
    } ));
    add(make_ok().LabelText(I18NModule._("Later")).ClickHandler(delegate {
      later_click_handler();
    } ));

    footer(make_close().LabelText(I18NModule._("No thanks")).ClickHandler(delegate {
      cancel_click_handler();
    } ));
  }

  public void rate_click_handler() {
    // Records the request as completed before the store page opens.
    Player.CompleteRequestReview();
    Application.OpenURL(I18NModule._("https://play.google.com/store/apps/details?id=com.fenrira.um"));
    Close();
  }

  public void later_click_handler() {
    // Unlike the rate and No thanks handlers, this leaves Player.CompleteRequestReview uncalled.
    Close();
  }

  public void cancel_click_handler() {
    Player.CompleteRequestReview();
    Close();
  }
}
