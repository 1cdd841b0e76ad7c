/*
 * Lists in-app lightning products. Prepare shows one of four states: payments disabled; loading,
 * which starts load_products; an empty list as failure; or the product rows. The success handler
 * sorts the products into master list order and calls Reload, so Prepare runs again with them. A
 * click checks the lightning cap before purchasing, and the cell stays highlighted until the
 * purchase ends.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class LightningStoreCell : OverlayLabeledButtonCell {
	protected IAPProduct product_value;
	protected UILabel price_label;
	public LightningStoreCell() {
	}
	public IAPProduct product {
		get {
			return this.product_value;
		}
		// A non-null product writes its title and formatted price into the labels. A null product
		// leaves the old labels.
		set {
			this.product_value = value;
			if (this.product_value != null) {
				this.LabelText(this.product_value.title);
				this.price_label.text = this.product_value.formattedPrice;
			}
		}
	}
	public override void Awake() {
		base.Awake();
		this.price_label = ((UILabel)this.GetChild("LabelPrice").GetComponent<UILabel>());
		this.price_label.color = MenuMonoBehaviour.RGB(207436u);
		this.Color(4890791u);
		this.LabelColor(207436u);
		// Runs the product setter again so the title and price are written after the colors above
		// are set.
		this.Product(this.product);
	}
	public LightningStoreCell Color(uint c) {
		this.color = c;
		return this;
	}
	public LightningStoreCell LabelColor(uint c) {
		this.labelColor = c;
		return this;
	}
	public LightningStoreCell LabelText(string t) {
		this.labelText = t;
		return this;
	}
	public LightningStoreCell Product(IAPProduct p) {
		this.product = p;
		return this;
	}
	public LightningStoreCell ClickHandler(System.Action<LightningStoreCell> f) {
		// The base handler receives a base cell, which is cast back to this type for the caller.
		this.clickHandler = c => f((LightningStoreCell)c);
		return this;
	}
}
[System.Serializable]
public class LightningStoreOverlay : OverlayBase {
	protected List<IAPProduct> products;
	public LightningStoreOverlay() {
	}
	public override void Prepare() {
		// A null list means products are not loaded yet. An empty list means the load returned
		// nothing.
		if (!MenuMonoBehaviour.GetInAppPurchase().canMakePayments) this.@add(this.make_text(I18NModule._("In App Purchase is currently disabled.\nPlease check your device settings."))); else if (this.products == null) {
			this.@add(this.make_text(I18NModule._("Loading Products...")));
			this.load_products();
		} else if (((System.Collections.ICollection)this.products).Count == 0) this.@add(this.make_text(I18NModule._("Loading products failure."))); else {
			this.@add(this.make_label(I18NModule._("Get more lightning:")));
			this.@add(this.make_button().LabelText(I18NModule._("Get some Lightnings for free")).Color(14993237u).LabelColor(208725u).ClickHandler(delegate { show_splash_ad(); }));
			foreach (IAPProduct product in this.products) {
				this.@add(this.make<LightningStoreCell>().Product(product).ClickHandler(new System.Action<LightningStoreCell>(this.cell_click_handler)));
			}
		}
		this.footer(this.make_close());
	}
	public void OnDestroy() {
		MenuMonoBehaviour.GetInAppPurchase().ClearLoadProductsCallbacks();
	}
	public Boo.Lang.List product_ids() {
		// Keeps products with no truthy version_limit, or whose limit the client version compares
		// at or below.
		var available = ((List<object>)GameEnv.masterProducts).Collect(delegate(object e) {
			bool result = !Boo.Lang.Runtime.RuntimeServices.ToBool(((Hash)e)[(object)"version_limit"]);
			if (!result) {
				result = App.clientVersion.CompareTo((((Hash)e)[(object)"version_limit"])) <= 0;
			}
			return result;
		});
		return new Boo.Lang.List(System.Linq.Enumerable.Select(available, (object e) => ((Hash)e)[(object)"product_id"]));
	}
	public void load_products() {
		MenuMonoBehaviour.GetInAppPurchase().LoadProducts(this.product_ids(), new CompilerGenerated.jt(product_list_received_handler), new CompilerGenerated.js(product_list_received_error_handler));
	}
	public void product_list_received_handler(Boo.Lang.List<IAPProduct> result) {
		Boo.Lang.List product_ids = this.product_ids();
		// Products are ordered by their identifier's position in product_ids. An identifier not
		// found there gets index -1 and sorts first.
		this.products = result.Sort((IAPProduct l, IAPProduct r) => checked(product_ids.IndexOf((object)l.identifier) - product_ids.IndexOf((object)r.identifier)));
		int index = 0;
		foreach (IAPProduct product in this.products) {
			Util.UtilModule.Log((object)new System.Text.StringBuilder("Product[").Append(index).Append("]: ").Append(product).ToString());
			index++;
		}
		this.Reload(true);
	}
	public void product_list_received_error_handler(string s) {
		MenuMonoBehaviour.PresentMessage(s);
	}
	public void cell_click_handler(LightningStoreCell cell) {
		string identifier = cell.product.identifier;
		// The cap defaults to 300 when no lightning_limit constant is set.
		int num = GameEnv.const_int("lightning_limit", 300);
		foreach (object entry in (List<object>)GameEnv.masterProducts) {
			var product = (Hash)entry;
			// The purchase is refused if the result would exceed the cap. With 280 held, a
			// 30-lightning product and a cap of 300, 310 > 300 blocks it.
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((Hash)product)[(object)"product_id"], (object)identifier) && checked(Player.lightning + Boo.Lang.Runtime.RuntimeServices.UnboxInt32(((Hash)product)[(object)"lightning"])) > num) {
				MenuMonoBehaviour.PresentMessage(I18NModule._("You can't have more than %0 lightnings.", (object)(new System.Text.StringBuilder().Append(((object)num)).ToString())));
				return;
			}
		}
		this.StartHighlight(cell, true);
		// On success the store closes. On failure or error the highlight is removed.
		MenuMonoBehaviour.GetInAppPurchase().Purchase(cell.product.identifier, (bool success) => {
			if (success) this.Close(); else this.EndHighlight(true);
		}, (string s) => {
			MenuMonoBehaviour.PresentMessage(s);
			this.EndHighlight(true);
		});
	}
	public void show_splash_ad() {
		MenuMonoBehaviour.PresentOverlay<FetchPointBackOverlay>();
		this.Close();
	}
}
