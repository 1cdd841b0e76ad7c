// Stand-in for the FiveRocks analytics plug-in (FiveRocksUnity): nothing is sent; each call is
// recorded in `calls` as "Method(arg,arg,...)" (invariant culture, null as empty) for tests to read.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FiveRocksUnity
{
    public static class FiveRocks
    {
        public static readonly List<string> calls = new List<string>();

        public static void SetUserId(string userId) { Record("SetUserId", userId); }
        public static void SetUserLevel(int level) { Record("SetUserLevel", level); }
        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) { Record("TrackEvent", category, name, parameter1, parameter2, value); }
        public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId) { Record("TrackPurchase", productId, currencyCode, price, campaignId); }

        static void Record(string method, params object[] args)
        {
            calls.Add(method + "(" + string.Join(",", Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
        }
    }
}
