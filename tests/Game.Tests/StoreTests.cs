/*
 * Exercises the lightning store and the rewards. This covers the product list and the 300 cap,
 * purchase failure and success per order, purchase without its backend, and offer-wall points. It
 * also covers daily, ad and special rewards, review, achievements, the spending order and the
 * daily reminder. The constructor clears owned purchases, the point balance and scheduled
 * notifications. Helpers find overlay buttons by their Label text, a pending purchase by an
 * "Indicator(Clone)" child, and events by name in the PuzzleEvent queue.
 */
using System.Linq;
using Boo.Lang;
using UnityEngine;
using Xunit;

// The store, ad points, rewards and the daily reminder (issue 6).
public class StoreTests : GameTest {
  public StoreTests() {
    GoogleIABManager.owned.Clear();
    TapjoyPlugin.balance = 0;
    ELANManager.scheduled.Clear();
  }

  static string[] Labels(OverlayBase overlay) {
    // Each direct child with a Label child adds its text, in sibling order.
    return overlay.transform.Cast<Transform>().Select(c => c.Find("Label")).Where(l => l != null).Select(l => l.GetComponent<UILabel>().text).ToArray();
  }
  static void Click(OverlayBase overlay, string text) {
    // First throws if no button carries the text.
    UICamera.Click(overlay.transform.Cast<Transform>().First(c => c.Find("Label") != null && c.Find("Label").GetComponent<UILabel>().text == text).gameObject);
  }
  static string Message() {
    GameObject g = GameObject.Find("MessageOverlay");
    return g == null ? null : g.GetComponent<MessageOverlay>().message;
  }
  /// <summary>
  /// The second of running lets the overlay close, so Message reads null afterwards.
  /// </summary>
  static void CloseMessage() { GameObject.Find("MessageOverlay").GetComponent<MessageOverlay>().Close(); Engine.Run(1); }
  static bool Highlighted(OverlayBase overlay) { return overlay.transform.Find("Indicator(Clone)") != null; }
  static string[] Events() { return PuzzleEvent.queue.Cast<Hash>().Select(h => (string)h["name"]).ToArray(); }
  static GooglePurchase Order(string id, string product) {
    return new GooglePurchase { orderId = id, productId = product, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
  }

  // The store as the menus present it, once billing has answered (the frame after the scene starts).
  static LightningStoreOverlay Store() {
    Engine.Step();
    LightningStoreOverlay store = MenuMonoBehaviour.PresentOverlay<LightningStoreOverlay>();
    Engine.Run(1);
    return store;
  }

  [Fact]
  public void StoreListsAllowedProductsAndRefusesOneOverTheCap() {
    StartUp();
    // A product with version_limit equal to the client version is listed first, ahead of the
    // others.
    GameEnv.masterProducts.Insert(0, new Hash { { "product_id", "lightning_new" }, { "lightning", 1 }, { "version_limit", App.clientVersion } });
    LightningStoreOverlay store = Store();
    Assert.Equal(new[] { "Get more lightning:", "Get some Lightnings for free", "lightning_new", "lightning_10", "lightning_50", "lightning_120", "Close" }, Labels(store));
    Player.lightning = 251;
    // 251 + 50 = 301 is over the cap, so the purchase is refused with a message and no highlight,
    // while 250 + 50 = 300 starts it.
    Click(store, "lightning_50");
    Engine.Run(1);
    Assert.Equal("You can't have more than 300 lightnings.", Message());
    Assert.False(Highlighted(store));
    CloseMessage();
    Assert.Null(Message());
    Player.lightning = 250;
    Click(store, "lightning_50");
    Assert.True(Highlighted(store));
  }

  [Fact]
  public void PurchaseFailureEndsHighlightAndSuccessGrantsOncePerOrderAndCloses() {
    StartUp();
    LightningStoreOverlay store = Store();
    // With no success raised, the purchase fails with a message, the highlight goes and nothing is
    // granted.
    Click(store, "lightning_50");
    Assert.True(Highlighted(store));
    Engine.Run(1);
    Assert.Equal("lightning_50: no payment can be made", Message());
    Assert.False(Highlighted(store));
    Assert.Equal(0, Player.lightning);
    CloseMessage();
    // The store's success arrives while the purchase is pending.
    GoogleIABManager.RaisePurchaseSucceeded(Order("o1", "lightning_50"));
    Click(store, "lightning_50");
    Engine.Run(1);
    // The click grants 50, closes the store and consumes the product.
    Assert.Equal(50, Player.lightning);
    Assert.False(store);
    Assert.Null(Message());
    Assert.Contains("lightning_50", GoogleIABManager.consumed);
    // The same order id again grants nothing, while the new order o2 adds 10 for 60.
    GoogleIABManager.RaisePurchaseSucceeded(Order("o1", "lightning_50"));
    Engine.Run(1);
    Assert.Equal(50, Player.lightning);
    GoogleIABManager.RaisePurchaseSucceeded(Order("o2", "lightning_10"));
    Engine.Run(1);
    Assert.Equal(60, Player.lightning);
  }

  [Fact]
  public void WithoutBackendPurchaseIsNotSupported() {
    StartUp();
    Engine.Step();
    // After OnApplicationQuit the backend is down, so Purchase reports "Not Supported" and the
    // store's first label says purchase is disabled.
    GameObject.Find("InAppPurchase").SendMessage("OnApplicationQuit");
    string error = null;
    MenuMonoBehaviour.GetInAppPurchase().Purchase("lightning_10", null, s => error = s);
    Assert.Equal("Not Supported", error);
    LightningStoreOverlay store = MenuMonoBehaviour.PresentOverlay<LightningStoreOverlay>();
    Assert.Equal("In App Purchase is currently disabled.\nPlease check your device settings.", Labels(store)[0]);
  }

  [Fact]
  public void TapPointsConvertToWholeLightningsAndOfferViewLoadsFetchPointBack() {
    Debug.isDebugBuild = true; // 2 points a lightning
    StartUp();
    LightningStoreOverlay store = Store();
    TapjoyPlugin.EarnPoints(1);
    // One point is under the two a lightning needs, so converting grants nothing and sets no tap
    // reward.
    TapjoyUtil.instance.ConvertAllTapPointsToLightning();
    Assert.False(Player.hasTapReward);
    TapjoyPlugin.EarnPoints(6);
    Assert.Equal(7, SaveData.tapPoints);
    Click(store, "Get some Lightnings for free");
    Engine.Run(1);
    FetchPointBackOverlay fetch = GameObject.Find("FetchPointBackOverlay").GetComponent<FetchPointBackOverlay>();
    Assert.Equal("You can get 1 lightning per 20pt.\nCurrent: 7pt", Labels(fetch)[0]);
    // 7 points at two a lightning give 3 and leave 1, which the balance also shows.
    TapjoyUtil.instance.ConvertAllTapPointsToLightning();
    Assert.Equal(1, SaveData.tapPoints);
    Assert.Equal(1, TapjoyPlugin.balance);
    Player.stage = Player.free_reward_lightning_stage;
    // At the free-reward stage, PushReward hands over the 3 and queues TapReward.
    Player.PushReward();
    Assert.Equal(3, Player.lightning);
    Assert.Contains("TapReward", Events());
    Click(fetch, "Get Points");
    Engine.Run(1);
    Assert.True(TapjoyPlugin.viewOpen);
    TapjoyPlugin.CloseView();
    Engine.Step();
    Assert.Equal("FetchPointBack", Application.loadedLevelName);
  }

  [Fact]
  public void DailyRewardOncePerDateAfterUnlockWithFreeLightningCapped() {
    StartUp();
    ServerConnection.StatusCode status = ServerConnection.StatusCode.Error;
    // The callback receives Ok.
    ServerConnection.instance.GetReward(s => status = s);
    Player.AddAdReward(1);
    Assert.Equal(ServerConnection.StatusCode.Ok, status);
    // Below the unlock stage, the rewards are flagged but no lightning is granted.
    Player.PushReward();
    Assert.True(Player.hasReward && Player.hasAdReward);
    Assert.Equal(0, Player.totalLightning);
    Player.freeLightning = 3;
    Player.stage = Player.free_reward_lightning_stage;
    Player.PushReward();
    // From 3 free lightning the reward brings it to 5, and Reward and AdReward are the last two
    // events queued.
    Assert.Equal(5, Player.freeLightning);
    Assert.Equal(5, Player.lightning);
    Assert.Equal(new[] { "Reward", "AdReward" }, Events().Skip(Events().Length - 2));
    Restart();
    StartUp();
    // After a restart, the reward is already taken for the same date, and a reward with another
    // date sets hasReward again.
    ServerConnection.instance.GetReward(s => { });
    Assert.False(Player.hasReward);
    Player.AddReward(new Hash { { "date", "another day" } });
    Assert.True(Player.hasReward);
  }

  [Fact]
  public void SpecialRewardOncePerSaveAndReviewOncePerVersion() {
    StartUp();
    Player.stage = GameEnv.const_int("special_reward_lightning_stage", -1) - 1;
    // One stage short, the special reward grants nothing and RequestReview queues nothing.
    Player.PushSpecialLightningReward();
    Player.RequestReview();
    Assert.Equal(0, Player.lightning);
    Player.stage++;
    // At its stage, two pushes grant the special amount only once.
    Player.PushSpecialLightningReward();
    Player.PushSpecialLightningReward();
    Assert.Equal(GameEnv.const_int("special_reward_lightning_4android", 1), Player.lightning);
    Player.stage = GameEnv.const_int("review_stage", 11);
    PuzzleEvent.Clear();
    // A request, its completion and another request queue a single RequestReview event.
    Player.RequestReview();
    Player.CompleteRequestReview();
    Player.RequestReview();
    Assert.Equal(new[] { "RequestReview" }, Events());
  }

  [Fact]
  public void AchievementGrantsItsPointsOnceWithAnEvent() {
    StartUp();
    PuzzleEvent.Clear();
    // Two calls of 150 sword damage grant the achievement once: 1 lightning and one event.
    Achievement.SwordDamage(150);
    Achievement.SwordDamage(150);
    Assert.Equal(1, Player.lightning);
    Assert.Equal(new[] { "Achievement" }, Events());
    Assert.True(Player.IsAchieved("collected_100_swords_in_a_time"));
  }

  [Fact]
  public void UseLightningSpendsFreeBeforePaid() {
    StartUp();
    Player.freeLightning = 3;
    Player.lightning = 10;
    // UseLightning(2) takes both from the 3 free lightning, and then UseLightning(4) takes the
    // last free one and 3 paid, leaving 0 and 7.
    Player.UseLightning(2);
    Assert.Equal(1, Player.freeLightning);
    Assert.Equal(10, Player.lightning);
    Player.UseLightning(4);
    Assert.Equal(0, Player.freeLightning);
    Assert.Equal(7, Player.lightning);
  }

  [Fact]
  public void DailyAlertSchedulesOneReminderOnPauseAndCancelsItOnResume() {
    StartUp();
    GameObject alert = GameObject.Find("DailyAlert");
    // Two pauses schedule only one reminder, and resuming cancels it.
    alert.SendMessage("OnApplicationPause", true);
    alert.SendMessage("OnApplicationPause", true);
    ELANNotification n = Assert.Single(ELANManager.scheduled);
    Assert.Equal(86700, n.delay);
    Assert.Equal("Your lightning has recovered. Come back and play!", n.message);
    alert.SendMessage("OnApplicationPause", false);
    Assert.Empty(ELANManager.scheduled);
  }
}
