/// <summary>
/// Provides press-and-hold hints and in-app purchasing. Hint starts a half-second timer on press
/// and then asks the scene's HintLayer to show a hint; release, a drag of 20 or more, disabling or
/// destroying takes it down. HintLayer spawns a prefab near the touch, keys each shown hint by its
/// provider and rewrites its label every frame. InAppPurchase is a single instance kept across
/// scene loads that forwards loads and purchases to IAPAndroid, which turns billing plugin events
/// into one-shot callbacks and grants lightning once per new order. IAPiOS reports payments as
/// unavailable.
/// </summary>
[System.Serializable]
public class Hint : MenuMonoBehaviour, HintProvider {
	/// <summary>
	/// This is a localisation key, not display text: MakeHint translates it on every call, and
	/// HintLayer calls MakeHint every frame while the hint is shown.
	/// </summary>
	public string hint;
	/// <summary>
	/// is_reserving becomes true when a delayed present is scheduled and stays true after present
	/// has run, until reset clears it.
	/// </summary>
	protected bool is_reserving;
	protected bool is_presenting;
	public Hint() {
		this.hint = "Hint";
	}
	public string MakeHint() {
		return I18NModule._(this.hint);
	}
	public void OnPress(bool active) {
		Hint self = this;
		if (active) {
			self.reserve_presenting();
		} else {
			self.reset();
		}
	}
	public void OnDrag() {
		Hint self = this;
		// Drags shorter than 20 leave the hint alone, so small finger movement while holding does
		// not cancel it.
		if (UICamera.currentTouch.totalDelta.magnitude >= (float)20) {
			self.reset();
		}
	}
	public void OnDestroy() {
		Hint self = this;
		self.reset();
	}
	public void OnDisable() {
		Hint self = this;
		self.reset();
	}
	public void reserve_presenting() {
		if (!this.is_reserving && !this.is_presenting) {
			this.is_reserving = true;
			// Invoke finds the method by its name string, so present must keep that name; 0.5
			// seconds is how long a press must last before the hint appears.
			this.Invoke("present", 0.500000F);
		}
	}
	public void cancel_reserving() {
		if (this.is_reserving) {
			this.is_reserving = false;
			// CancelInvoke with no arguments drops every pending Invoke on this behaviour, not
			// just the one for present.
			this.CancelInvoke();
		}
	}
	public void present() {
		Hint self = this;
		if (!self.is_presenting) {
			self.is_presenting = true;
			// The layer keys the hint by the provider returned here, and dismiss looks it up again
			// the same way, so hint_provider has to give the same answer both times.
			self.hint_layer().PresentHint(self.hint_provider());
		}
	}
	public void dismiss() {
		Hint self = this;
		if (self.is_presenting) {
			self.is_presenting = false;
			self.hint_layer().DismissHint(self.hint_provider());
		}
	}
	public void reset() {
		Hint self = this;
		self.cancel_reserving();
		self.dismiss();
	}
	/// <summary>
	/// Prefers another component on the same GameObject that implements HintProvider, so that
	/// component can supply the text. The first such component in GetComponents order wins, and
	/// this Hint is the fallback.
	/// </summary>
	public HintProvider hint_provider() {
		int i = 0;
		UnityEngine.MonoBehaviour[] components = this.gameObject.GetComponents<UnityEngine.MonoBehaviour>();
		for (int count = ((System.Array)components).Length; i < count; i = checked(i + 1)) {
			if (components[i] != this && components[i] is HintProvider) {
				return (components[i] as HintProvider);
			}
		}
		return this;
	}
	public HintLayer hint_layer() {
		// The layer is found by GameObject name on every call, so the scene needs an object named
		// HintLayer that carries this component.
		return (UnityEngine.GameObject.Find("HintLayer").gameObject.GetComponent<HintLayer>());
	}
}
[System.Serializable]
public class HintLayer : MenuMonoBehaviour {
	/// <summary>
	/// Maps each HintProvider to a two-element array holding the spawned hint GameObject at index 0
	/// and its UILabel at index 1.
	/// </summary>
	protected Boo.Lang.Hash hints;
	protected UnityEngine.GameObject prefab;
	public HintLayer() {
		this.hints = new Boo.Lang.Hash();
	}
	public void Start() {
		MenuMonoBehaviour.AdjustDepth(this.gameObject, 10000);
		// The prefab is loaded only here, so PresentHint relies on Start having run first.
		this.prefab = ((UnityEngine.GameObject)(UnityEngine.Resources.Load("menu/prefab/Hint")));
	}
	public void PresentHint(HintProvider h) {
		UnityEngine.Vector2 position = UICamera.lastTouchPosition;
		UnityEngine.Vector3 wp = UICamera.currentCamera.ScreenToWorldPoint((UnityEngine.Vector3)position);
		UnityEngine.Vector3 l = this.transform.InverseTransformPoint(wp);
		// The touch point, in this layer's local space, is clamped horizontally to -90..90: a
		// touch at x = 150 is placed at 90, and one at -40 stays at -40.
		if (!(l.x >= (float)-90)) {
			l.x = -90.000000F;
		}
		if (!(l.x <= (float)90)) {
			l.x = 90.000000F;
		}
		// Presenting the same provider again replaces its map entry, so the earlier object would
		// no longer be tracked; Hint's is_presenting flag keeps its own calls from doing that.
		UnityEngine.GameObject o = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate((UnityEngine.Object)this.prefab)));
		o.transform.parent = this.transform;
		// The hint is placed 128 units above the clamped touch point.
		o.transform.localPosition = l + new UnityEngine.Vector3((float)0, 128.000000F, (float)0);
		o.transform.localScale = UnityEngine.Vector3.one;
		(((System.Collections.Hashtable)this.hints))[(object)h] = (new UnityEngine.Object[] { o, ((UILabel)o.transform.Find("Label").gameObject.GetComponent<UILabel>()) });
		MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(o, 0.2000000F, 1.000000F), 0));
	}
	[System.Serializable]
	internal class DismissState {
		internal UnityEngine.GameObject o;
	}
	[System.Serializable]
	internal class DestroyHintAction {
		internal HintLayer.DismissState state;
		public DestroyHintAction(HintLayer.DismissState state) {
			this.state = state;
		}
		public void Invoke() {
			UnityEngine.Object.Destroy(((UnityEngine.Object)this.state.o));
		}
	}
	public void DismissHint(HintProvider h) {
		HintLayer.DismissState state = new HintLayer.DismissState();
		if ((((System.Collections.Hashtable)this.hints)).ContainsKey(h)) {
			// The object is taken out and its entry removed before the animation starts. This way
			// Update stops rewriting its label, and a new PresentHint for the same provider gets
			// its own entry while the old object is still animating.
			state.o = ((((System.Collections.Hashtable)this.hints))[h] as object[])[0] as UnityEngine.GameObject;
			(((System.Collections.Hashtable)this.hints)).Remove(h);
			MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(state.o, 0.400000F, 0), 1.000000F)), true, new CompilerGenerated.jo(new HintLayer.DestroyHintAction(state).Invoke));
		}
	}
	public void Update() {
		// Every shown hint's label is rewritten each frame from its provider, so text that depends
		// on changing state stays current. Update never adds or removes entries while it
		// enumerates the Hashtable.
		System.Collections.IDictionaryEnumerator entries = ((System.Collections.Hashtable)this.hints).GetEnumerator();
		while (((System.Collections.IEnumerator)entries).MoveNext()) {
			System.Collections.DictionaryEntry entry = ((System.Collections.DictionaryEntry)((System.Collections.IEnumerator)entries).Current);
			HintProvider x = (entry.Key as HintProvider);
			UILabel q = ((entry.Value as object[])[1] as UILabel);
			q.text = x.MakeHint();
		}
	}
}
[System.Serializable]
public class IAPAndroid : IAP {
	protected bool can_make_payments;
	protected CompilerGenerated.js acquire_function;
	protected bool has_transaction;
	protected Boo.Lang.List<IAPProduct> products;
	protected CompilerGenerated.jt load_complete_callback;
	protected CompilerGenerated.js load_error_callback;
	/// <summary>
	/// Holds the order ids already granted. process_transaction skips any purchase whose order id
	/// is in this in-memory list, so a repeated success event for one order grants only once.
	/// </summary>
	protected Boo.Lang.List<string> processed_transaction_ids;
	protected CompilerGenerated.ju purchase_complete_callback;
	protected CompilerGenerated.js purchase_error_callback;
	public IAPAndroid() {
		this.processed_transaction_ids = new Boo.Lang.List<string>();
	}
	public virtual bool CanMakePayments() {
		return this.can_make_payments;
	}
	public virtual bool HasTransaction() {
		return this.has_transaction;
	}
	/// <summary>
	/// acquire_function is the grant callback, called with the product id of each new purchase. The
	/// event handlers are subscribed before the plugin is initialised, and each call to Init adds
	/// another set of subscriptions.
	/// </summary>
	public virtual void Init(CompilerGenerated.js f) {
		this.acquire_function = f;
		GoogleIABManager.billingSupportedEvent += new System.Action(this.billing_supported_handler);
		GoogleIABManager.billingNotSupportedEvent += new System.Action<string>(this.billing_not_supported_handler);
		GoogleIABManager.queryInventorySucceededEvent += CompilerGenerated.lf.Adapt(new CompilerGenerated.le(this.query_inventory_succeeded_handler));
		GoogleIABManager.queryInventoryFailedEvent += new System.Action<string>(this.query_inventory_failed_handler);
		GoogleIABManager.purchaseSucceededEvent += CompilerGenerated.lg.Adapt(new CompilerGenerated.jp(this.purchase_succeeded_handler));
		GoogleIABManager.purchaseFailedEvent += new System.Action<string>(this.purchase_failed_handler);
		if (UnityEngine.Debug.isDebugBuild) {
			GoogleIAB.enableLogging(true);
		}
		GoogleIAB.setAutoVerifySignatures(true);
		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
	}
	public virtual void Quit() {
		GoogleIAB.unbindService();
	}
	public void billing_supported_handler() {
		this.can_make_payments = true;
	}
	public void billing_not_supported_handler(string s) {
		this.can_make_payments = false;
	}
	/// <summary>
	/// Only one pair of load callbacks is kept, so a second LoadProducts before the first finishes
	/// replaces the earlier handlers and only the newer pair is called.
	/// </summary>
	public virtual void LoadProducts(Boo.Lang.List product_identifiers, CompilerGenerated.jt complete_handler, CompilerGenerated.js error_handler) {
		this.load_complete_callback = complete_handler;
		this.load_error_callback = error_handler;
		string[] ids = ((string[])(Boo.Lang.Builtins.array(typeof(string), (System.Collections.IEnumerable)(product_identifiers))));
		GoogleIAB.queryInventory(ids);
	}
	public void query_inventory_succeeded_handler(object pu, object ps) {
		IAPAndroid self = this;
		// Purchased items already on the account are consumed so they can be bought again. They
		// are not granted here; granting happens only in process_transaction.
		foreach (GooglePurchase purchase in ((System.Collections.Generic.List<GooglePurchase>)(pu))) {
			if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}
		Boo.Lang.List skuDetails = new Boo.Lang.List((System.Collections.IEnumerable)(ps as System.Collections.Generic.List<GoogleSkuInfo>));
		Boo.Lang.List<IAPProduct> respos = new Boo.Lang.List<IAPProduct>();
		foreach (object item in skuDetails) {
			GoogleSkuInfo detail = (item as GoogleSkuInfo);
			if (detail == null) {
				detail = ((GoogleSkuInfo)(Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(GoogleSkuInfo))));
			}
			IAPProduct p = new IAPProduct();
			p.identifier = detail.productId;
			p.title = detail.title;
			// price keeps the raw number as text, which is later parsed back with double.Parse for
			// tracking, while formattedPrice keeps the store's display string.
			p.price = detail.priceRaw.ToString();
			p.currencyCode = detail.currencyCode;
			p.formattedPrice = detail.price;
			respos.Add(p);
		}
		// The product list is cached so process_transaction can look up the currency and price for
		// a purchased id.
		this.products = respos;
		self.load_complete(respos);
	}
	public void query_inventory_failed_handler(string s) {
		IAPAndroid self = this;
		self.load_error(s);
	}
	public void load_error(string s) {
		IAPAndroid self = this;
		if (!(this.load_error_callback == null)) {
			this.load_error_callback(s);
		}
		self.cleanup_load_callbacks();
	}
	public void load_complete(Boo.Lang.List<IAPProduct> products) {
		IAPAndroid self = this;
		if (!(this.load_complete_callback == null)) {
			this.load_complete_callback(products);
		}
		self.cleanup_load_callbacks();
	}
	public virtual void ClearLoadProductsCallbacks() {
		IAPAndroid self = this;
		self.cleanup_load_callbacks();
	}
	public void cleanup_load_callbacks() {
		this.load_complete_callback = null;
		this.load_error_callback = null;
	}
	public virtual void Purchase(string product_identifier, CompilerGenerated.ju complete_handler, CompilerGenerated.js error_handler) {
		this.has_transaction = true;
		this.purchase_complete_callback = complete_handler;
		this.purchase_error_callback = error_handler;
		GoogleIAB.purchaseProduct(product_identifier);
	}
	public void purchase_succeeded_handler(object t) {
		IAPAndroid self = this;
		self.process_transaction(t);
	}
	public void process_transaction(object tr) {
		IAPAndroid self = this;
		GooglePurchase purchase = (tr as GooglePurchase);
		// Only a purchase in the Purchased state whose order id has not been seen before is
		// handled. For a repeated order id the whole block, including the completion callback, is
		// skipped.
		if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased && !Boo.Lang.Runtime.RuntimeServices.op_Member(purchase.orderId, (System.Collections.IList)(this.processed_transaction_ids))) {
			// The goods are granted before the order id is recorded and the product consumed, so
			// acquire_function runs once per new order id.
			if (this.acquire_function != null) {
				this.acquire_function(purchase.productId);
			}
			this.processed_transaction_ids.Add(purchase.orderId);
			GoogleIAB.consumeProduct(purchase.productId);
			IAPProduct p = null;
			if (this.products != null) {
				foreach (IAPProduct q in this.products) {
					if (q.identifier == purchase.productId) {
						p = q;
						break;
					}
				}
			}
			// Tracking runs only when the product was in the loaded list and is not the one
			// excluded identifier. The tracked name gets ".a" appended, so a product id "x.pack"
			// is reported as "x.pack.a".
			if (p != null && !(p.identifier == "com.fenrira.um.l240")) {
				string t = (new System.Text.StringBuilder().Append(p.identifier).Append(".a").ToString());
				if (UnityEngine.Debug.isDebugBuild) {
					UnityEngine.Debug.Log((object)(new System.Text.StringBuilder("FiveRocks: <").Append(t).Append("><").Append(p.currencyCode).Append("><").Append(double.Parse(p.price)).Append(">").ToString()));
				}
				FiveRocksUnity.FiveRocks.TrackPurchase(t, p.currencyCode, double.Parse(p.price), null);
			}
			self.purchase_complete(true);
		}
	}
	public void purchase_failed_handler(string s) {
		IAPAndroid self = this;
		self.purchase_error(s);
	}
	public void purchase_cancelled_handler(string s) {
		IAPAndroid self = this;
		self.purchase_complete(false);
	}
	/// <summary>
	/// Both endings reset has_transaction and then clear the purchase callbacks, so a later event
	/// for the same purchase finds no callback to call.
	/// </summary>
	public void purchase_error(string s) {
		IAPAndroid self = this;
		this.has_transaction = false;
		if (!(this.purchase_error_callback == null)) {
			this.purchase_error_callback(s);
		}
		self.cleanup_purchase_callbacks();
	}
	public void purchase_complete(bool s) {
		IAPAndroid self = this;
		this.has_transaction = false;
		if (!(this.purchase_complete_callback == null)) {
			this.purchase_complete_callback(s);
		}
		self.cleanup_purchase_callbacks();
	}
	public void cleanup_purchase_callbacks() {
		this.purchase_complete_callback = null;
		this.purchase_error_callback = null;
	}
}
[System.Serializable]
public class IAPiOS : IAP {
	protected CompilerGenerated.js acquire_function;
	protected bool has_transaction;
	protected Boo.Lang.List products;
	protected CompilerGenerated.jt load_complete_callback;
	protected CompilerGenerated.js load_error_callback;
	protected Boo.Lang.List<string> processed_transaction_ids;
	protected CompilerGenerated.ju purchase_complete_callback;
	protected CompilerGenerated.js purchase_error_callback;
	public IAPiOS() {
		this.processed_transaction_ids = new Boo.Lang.List<string>();
	}
	public virtual bool CanMakePayments() {
		return false;
	}
	public virtual bool HasTransaction() {
		return this.has_transaction;
	}
	public virtual void Init(CompilerGenerated.js f) {
	}
	public virtual void Quit() {
	}
	public virtual void LoadProducts(Boo.Lang.List product_identifiers, CompilerGenerated.jt complete_handler, CompilerGenerated.js error_handler) {
	}
	public void product_list_received_handler(object res) {
	}
	public void product_list_received_error_handler(string s) {
		IAPiOS self = this;
		self.load_error(s);
	}
	public void load_error(string s) {
		IAPiOS self = this;
		if (!(this.load_error_callback == null)) {
			this.load_error_callback(s);
		}
		self.cleanup_load_callbacks();
	}
	public void load_complete(Boo.Lang.List<IAPProduct> products) {
		IAPiOS self = this;
		if (!(this.load_complete_callback == null)) {
			this.load_complete_callback(products);
		}
		self.cleanup_load_callbacks();
	}
	public virtual void ClearLoadProductsCallbacks() {
		IAPiOS self = this;
		self.cleanup_load_callbacks();
	}
	public void cleanup_load_callbacks() {
		this.load_complete_callback = null;
		this.load_error_callback = null;
	}
	public virtual void Purchase(string product_identifier, CompilerGenerated.ju complete_handler, CompilerGenerated.js error_handler) {
	}
	public void transaction_updated_handler(object t) {
		IAPiOS self = this;
		self.process_transaction(t);
	}
	public void product_purchase_awainting_confirmation_handler(object t) {
		IAPiOS self = this;
		self.process_transaction(t);
	}
	public void process_transaction(object tr) {
	}
	public void purchase_failed_handler(string s) {
		IAPiOS self = this;
		self.purchase_error(s);
	}
	public void purchase_cancelled_handler(string s) {
		IAPiOS self = this;
		self.purchase_complete(false);
	}
	public void purchase_error(string s) {
		IAPiOS self = this;
		this.has_transaction = false;
		if (!(this.purchase_error_callback == null)) {
			this.purchase_error_callback(s);
		}
		self.cleanup_purchase_callbacks();
	}
	public void purchase_complete(bool s) {
		IAPiOS self = this;
		this.has_transaction = false;
		if (!(this.purchase_complete_callback == null)) {
			this.purchase_complete_callback(s);
		}
		self.cleanup_purchase_callbacks();
	}
	public void cleanup_purchase_callbacks() {
		this.purchase_complete_callback = null;
		this.purchase_error_callback = null;
	}
}
[System.Serializable]
public class IAPProduct {
	public string identifier;
	public string title;
	public string price;
	public string currencyCode;
	public string formattedPrice;
	public IAPProduct() {
	}
}
[System.Serializable]
public class InAppPurchase : MenuMonoBehaviour {
	/// <summary>
	/// Holds the first instance to wake; later copies destroy their own GameObject in Awake.
	/// </summary>
	[System.NonSerialized()]
	protected static InAppPurchase _this;
	protected IAP iap;
	public InAppPurchase() {
	}
	public bool canMakePayments {
		get {
			return ((bool)(this.iap != null ? this.iap.CanMakePayments() : false));
		}
	}
	public bool hasTransaction {
		get {
			return ((bool)(this.iap != null ? this.iap.HasTransaction() : false));
		}
	}
	/// <summary>
	/// Without a backend the error handler is called at once with the localised "Not Supported"
	/// text, so callers get the same error path either way.
	/// </summary>
	public void LoadProducts(Boo.Lang.List product_identifiers, CompilerGenerated.jt complete_handler, CompilerGenerated.js error_handler) {
		if (this.iap == null) {
			error_handler(I18NModule._("Not Supported"));
		} else {
			iap.LoadProducts(product_identifiers, complete_handler, error_handler);
		}
	}
	public void ClearLoadProductsCallbacks() {
		if (this.iap == null) {
			return;
		}
		iap.ClearLoadProductsCallbacks();
	}
	public void Purchase(string product_identifier, CompilerGenerated.ju complete_handler, CompilerGenerated.js error_handler) {
		if (this.iap == null) {
			error_handler(I18NModule._("Not Supported"));
		} else {
			iap.Purchase(product_identifier, complete_handler, error_handler);
		}
	}
	public void Awake() {
		// A second InAppPurchase, for example from reloading a scene that contains one, destroys
		// its own GameObject, so only the first instance and its billing subscriptions stay alive.
		if (InAppPurchase._this != null) {
			UnityEngine.Object.Destroy(((UnityEngine.Object)this.gameObject));
			return;
		}
		InAppPurchase._this = this;
		UnityEngine.Object.DontDestroyOnLoad(((UnityEngine.Object)this.gameObject));
		this.iap = new IAPAndroid();
		if (this.iap != null) {
			iap.Init(new CompilerGenerated.js(this.acquire_product));
		}
	}
	public void OnApplicationQuit() {
		if (this.iap == null) {
			return;
		}
		iap.Quit();
		// Dropping the backend after Quit makes later loads and purchases fail with "Not
		// Supported".
		this.iap = null;
	}
	/// <summary>
	/// Grants goods for a purchased product id by scanning masterProducts. Each entry whose
	/// "product_id" equals pid adds its "lightning" amount and plays the charge sound. No match
	/// grants nothing, and two matching entries would both grant.
	/// </summary>
	public void acquire_product(string pid) {
		foreach (object item in ((Boo.Lang.List)(GameEnv.masterProducts))) {
			Boo.Lang.Hash m = (item as Boo.Lang.Hash);
			if (m == null) {
				m = ((Boo.Lang.Hash)(Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Boo.Lang.Hash))));
			}
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator((((System.Collections.Hashtable)m))[(object)"product_id"], ((object)pid))) {
				Player.AddLightning(Boo.Lang.Runtime.RuntimeServices.UnboxInt32((((System.Collections.Hashtable)m))[(object)"lightning"]));
				SoundEffector.Play("thunder_charge");
			}
		}
	}
}
