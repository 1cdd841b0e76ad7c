/*
 * Tells the player how much lightning they have and how much is needed, and offers Buy, which
 * opens the lightning store and then closes this overlay.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class LightningRequiredOverlay : OverlayBase {
	public int lightning;
	public LightningRequiredOverlay() {
	}
	public override void Prepare() {
		this.add(this.make_text(I18NModule._("Lightning Required!\n\nHave:%0\nNeed:%1", (
			(object)(Boo.Lang.Runtime.RuntimeServices.op_Modulus("{0:#,0}", (System.Collections.IEnumerable)new int[]{
				Player.totalLightning
			}))), (
			(object)(Boo.Lang.Runtime.RuntimeServices.op_Modulus("{0:#,0}", (System.Collections.IEnumerable)new int[]{
				this.lightning
			}))))));
		this.add(this.make_button().LabelText(I18NModule._("Buy")).ClickHandler(delegate { charge_click_handler(); }));
		this.footer(this.make_close());
	}
	public void charge_click_handler() {
		MenuMonoBehaviour.PresentOverlay<LightningStoreOverlay>();
		this.Close();
	}
	/// <summary>
	/// Call this fluent setter before Prepare, because the required amount is read only when the
	/// text is built.
	/// </summary>
	public LightningRequiredOverlay Lightning(int l) {
		this.lightning = l;
		return this;
	}
}
