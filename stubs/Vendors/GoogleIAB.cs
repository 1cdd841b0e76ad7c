// Stand-in for the Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). It answers "unpaid": billing is supported, an inventory query lists the requested
// ids (no price) and the purchases a test raised, and every purchase fails. Only a test's own
// GoogleIABManager.RaisePurchaseSucceeded raises a purchase success. Like the store's replies, the
// events arrive on the engine's next frame, through a manager object the stand-in creates.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
    public enum GooglePurchaseState { Purchased, Canceled, Refunded }
    public string orderId, productId;
    public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo
{
    public string productId, title, price, currencyCode;
    public double priceRaw;
}

public static class GoogleIAB
{
    public static bool loggingEnabled, autoVerifySignatures;

    public static void enableLogging(bool enable) { loggingEnabled = enable; }
    public static void setAutoVerifySignatures(bool verify) { autoVerifySignatures = verify; }
    // The licence key is neither checked nor needed here.
    public static void init(string publicKey) { GoogleIABManager.Init(); }
    public static void unbindService() { }
    public static void queryInventory(string[] skus) { GoogleIABManager.Query(skus); }
    public static void purchaseProduct(string sku) { GoogleIABManager.Purchase(sku); }
    // Consumes an owned purchase (one a test raised); anything else is left as it is.
    public static void consumeProduct(string sku)
    {
        if (GoogleIABManager.owned.RemoveAll(p => p.productId == sku) > 0) GoogleIABManager.consumed.Add(sku);
    }
}

public class GoogleIABManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, purchaseFailedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;

    // Purchases raised by a test and not yet consumed, and the product ids consumed so far.
    public static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
    public static readonly List<string> consumed = new List<string>();

    static GoogleIABManager instance;
    static readonly Queue<Action> pending = new Queue<Action>();

    // Test entry point: the store reports this purchase as made.
    public static void RaisePurchaseSucceeded(GooglePurchase purchase)
    {
        if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) owned.Add(purchase);
        Post(() => purchaseSucceededEvent?.Invoke(purchase));
    }

    internal static void Query(string[] skus)
    {
        var purchases = new List<GooglePurchase>(owned);
        var infos = skus.Select(id => new GoogleSkuInfo { productId = id, title = id, price = "", currencyCode = "" }).ToList();
        Post(() => queryInventorySucceededEvent?.Invoke(purchases, infos));
    }

    internal static void Init() { Post(() => billingSupportedEvent?.Invoke()); }

    internal static void Purchase(string sku) { Post(() => purchaseFailedEvent?.Invoke(sku + ": no payment can be made")); }

    // Queues an event for the next frame; a manager lost to a scene reset takes its queue with it.
    internal static void Post(Action raise)
    {
        if (!instance)
        {
            pending.Clear();
            var go = new GameObject("GoogleIABManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<GoogleIABManager>();
        }
        pending.Enqueue(raise);
    }

    void Update()
    {
        for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
    }

    // Only Engine.Reset (a new run) ends the manager; the listeners of the old run go with it.
    void OnDestroy()
    {
        billingSupportedEvent = null;
        billingNotSupportedEvent = queryInventoryFailedEvent = purchaseFailedEvent = null;
        queryInventorySucceededEvent = null;
        purchaseSucceededEvent = null;
    }
}
