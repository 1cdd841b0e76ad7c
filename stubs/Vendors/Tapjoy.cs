// Stand-in for the Tapjoy offer-wall plug-in (TapjoyPlugin, TapjoyViewType): no service is reached.
// The point balance is kept in memory and get/spend answer from it at once; the offer view offers
// nothing by itself. Test entry points: EarnPoints(n) (raises tapPointsEarned) and CloseView().
using System;
using System.Collections.Generic;

public enum TapjoyViewType { OFFERWALL }

public static class TapjoyPlugin
{
    public static event Action<int> getTapPointsSucceeded, spendTapPointsSucceeded, tapPointsEarned;
    public static event Action getTapPointsFailed, spendTapPointsFailed;
    public static event Action<TapjoyViewType> viewOpened, viewClosed;

    public static int balance;
    public static bool viewOpen;

    // Nothing to connect to; the balance answers every request.
    public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, object> flags) { }
    public static void AppPause() { }
    public static void AppResume() { }

    public static void GetTapPoints() { getTapPointsSucceeded?.Invoke(balance); }

    // Succeeds with the balance left, or fails when the amount is above the balance.
    public static void SpendTapPoints(int points)
    {
        if (points > balance) { spendTapPointsFailed?.Invoke(); return; }
        balance -= points;
        spendTapPointsSucceeded?.Invoke(balance);
    }

    public static void ShowOffers()
    {
        viewOpen = true;
        viewOpened?.Invoke(TapjoyViewType.OFFERWALL);
    }

    public static void EarnPoints(int points)
    {
        balance += points;
        tapPointsEarned?.Invoke(points);
    }

    public static void CloseView()
    {
        if (!viewOpen) return;
        viewOpen = false;
        viewClosed?.Invoke(TapjoyViewType.OFFERWALL);
    }
}
