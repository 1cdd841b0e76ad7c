/*
 * Shows the current tap point total with the exchange note and offers two actions. Get Points
 * opens the Tapjoy offer wall and closes. Reload Points closes and loads the FetchPointBack scene
 * again.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class FetchPointBackOverlay : OverlayBase {
    public FetchPointBackOverlay() {
    }
    public override void Prepare() {
        this.add(this.make_text(I18NModule._("You can get 1 lightning per 20pt.\nCurrent: %0pt", (
            (object)(Boo.Lang.Runtime.RuntimeServices.op_Modulus("{0:#,0}", (System.Collections.IEnumerable)new long[] {
                SaveData.tapPoints
            }))))));
        this.add(this.make_ok().LabelText(I18NModule._("Get Points")).ClickHandler(delegate { get_click_handler(); }));
        this.add(this.make_ok().LabelText(I18NModule._("Reload Points")).ClickHandler(delegate { reload_click_handler(); }));
        this.footer(this.make_close());
    }
    public void get_click_handler() {
        // The offer wall is shown before closing, the reverse of the order in
        // reload_click_handler.
        TapjoyPlugin.ShowOffers();
        this.Close();
    }
    public void reload_click_handler() {
        this.Close();
        UnityEngine.Application.LoadLevel("FetchPointBack");
    }
}
