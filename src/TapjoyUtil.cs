/*
 * Connects the game to the TapjoyPlugin and relays its static events into game state through one
 * scene component. Awake stores the component as the shared instance and subscribes seven
 * handlers, and OnDestroy removes the same seven. Start sends the platform's connect request.
 * GetTapPoints and SpendTapPoints each keep a one-shot callback, which the matching succeeded or
 * failed handler calls once, with a point value or with -1, and then clears.
 * ConvertAllTapPointsToLightning builds on SpendTapPoints: it spends a whole multiple of the
 * tap-point rate and, on success, stores the reported balance and grants lightning.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Util;

[Serializable]
public class TapjoyUtil : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, so instance returns null until a TapjoyUtil has woken.
    /// </summary>
    [NonSerialized]
    static protected TapjoyUtil __instance;

    /// <summary>
    /// Only one pending request is held. A second GetTapPoints call made before the plugin answers
    /// replaces the first callback, so only the latest caller gets the answer.
    /// </summary>
    protected CompilerGenerated.jr get_tap_points_callback;

    protected CompilerGenerated.jr spend_tap_points_callback;

    /// <summary>
    /// Tap points needed for one lightning. Awake lowers it to 2 in debug builds. Because the field
    /// is static, that change also affects every later conversion.
    /// </summary>
    [NonSerialized]
    static protected int TAPPOINT_LIGHTNING_RATE = 7;

    [NonSerialized]
    static private string ENABLE_LOGGING_IOS = "TJC_OPTION_ENABLE_LOGGING";

    [NonSerialized]
    static private string ENABLE_LOGGING_ANDROID = "enable_logging";

    public static TapjoyUtil instance
    {
        get
        {
            return __instance;
        }
    }

    public void Awake()
    {
        UnityEngine.Debug.Log((object)"TapjoyUtil.Awake");
        if ( UnityEngine.Debug.isDebugBuild )
        {
            TAPPOINT_LIGHTNING_RATE = 2;
        }
        __instance = this;
        // OnDestroy removes each of these handlers, so the plugin's static events do not keep
        // calling a destroyed component.
        TapjoyPlugin.getTapPointsSucceeded += handle_get_tap_points_succeeded;
        TapjoyPlugin.getTapPointsFailed += handle_get_tap_points_failed;
        TapjoyPlugin.spendTapPointsSucceeded += handle_spend_tap_points_succeeded;
        TapjoyPlugin.spendTapPointsFailed += handle_spend_tap_points_failed;
        TapjoyPlugin.tapPointsEarned += handle_tap_points_earned;
        TapjoyPlugin.viewOpened += handle_view_opened;
        TapjoyPlugin.viewClosed += handle_view_closed;
    }

    public void OnDestroy()
    {
        UnityEngine.Debug.Log((object)"TapjoyUtil.OnDestroy");
        TapjoyPlugin.getTapPointsSucceeded -= handle_get_tap_points_succeeded;
        TapjoyPlugin.getTapPointsFailed -= handle_get_tap_points_failed;
        TapjoyPlugin.spendTapPointsSucceeded -= handle_spend_tap_points_succeeded;
        TapjoyPlugin.spendTapPointsFailed -= handle_spend_tap_points_failed;
        TapjoyPlugin.tapPointsEarned -= handle_tap_points_earned;
        TapjoyPlugin.viewOpened -= handle_view_opened;
        TapjoyPlugin.viewClosed -= handle_view_closed;
    }

    public void Start()
    {
        // On Android the current thread is attached to the JNI environment before any plugin call
        // reaches Java.
        if ( Application.platform == RuntimePlatform.Android ) AndroidJNI.AttachCurrentThread();
        // The logging option uses a different key on each platform. On any platform other than
        // Android or iPhone, no connect request is sent.
        System.Collections.Generic.Dictionary<string, object> flags = new System.Collections.Generic.Dictionary<string, object>();
        if ( Application.platform == RuntimePlatform.Android )
        {
            flags.Add(ENABLE_LOGGING_ANDROID, true);
            TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_ANDROID_APP_ID", "YOUR_TAPJOY_ANDROID_SECRET_KEY", flags);
        }
        else if ( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            flags.Add(ENABLE_LOGGING_IOS, true);
            flags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
            TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_IOS_APP_ID", "YOUR_TAPJOY_IOS_SECRET_KEY", flags);
        }
    }

    public void OnApplicationPause(bool pause)
    {
        // Each pause and resume is forwarded, so the plugin tracks the app's session state.
        if ( pause ) TapjoyPlugin.AppPause();
        else TapjoyPlugin.AppResume();
    }

    public void handle_tap_points_earned(int points)
    {
        // Earned points are added to the saved balance. checked makes an overflowing sum throw
        // OverflowException rather than wrap to a negative balance.
        SaveData.tapPoints = checked(SaveData.tapPoints + points);
        Util.UtilModule.Log((object)RuntimeServices.op_Addition(RuntimeServices.op_Addition("TapjoyUtil: Earned ", (object)points), " points."));
    }

    public void handle_view_opened(TapjoyViewType viewType)
    {
        // Background music is stopped while a plugin view covers the game.
        BgmEffector.Stop();
    }

    public void handle_view_closed(TapjoyViewType viewType)
    {
        UnityEngine.Debug.Log((object)"TapjoyUtil.handle_view_closed");
        // Closing a plugin view always loads the FetchPointBack scene.
        Application.LoadLevel("FetchPointBack");
    }

    public void GetTapPoints(CompilerGenerated.jr callback)
    {
        UnityEngine.Debug.Log((object)RuntimeServices.op_Addition("GetTapPoints: ", (object)instance));
        this.get_tap_points_callback = callback;
        TapjoyPlugin.GetTapPoints();
    }

    public void handle_get_tap_points_succeeded(int points)
    {
        UnityEngine.Debug.Log((object)"TapjoyUtil.handle_get_tap_points_succeeded");
        if ( get_tap_points_callback != null )
        {
            // The callback receives the reported balance. Clearing it afterwards means a later
            // plugin event cannot run the same callback twice.
            get_tap_points_callback(points);
            this.get_tap_points_callback = null;
        }
    }

    public void handle_get_tap_points_failed()
    {
        UnityEngine.Debug.Log((object)"TapjoyUtil.handle_get_tap_points_failed");
        if ( get_tap_points_callback != null )
        {
            // -1 tells the caller that the query failed. Callers such as LightningConversion check
            // for a negative value.
            get_tap_points_callback(-1);
            this.get_tap_points_callback = null;
        }
    }

    public void SpendTapPoints(int points, CompilerGenerated.jr callback)
    {
        // This uses the same one-shot pattern as GetTapPoints: a second spend issued before the
        // reply replaces the first callback.
        this.spend_tap_points_callback = callback;
        TapjoyPlugin.SpendTapPoints(points);
    }

    public void handle_spend_tap_points_succeeded(int points)
    {
        if ( spend_tap_points_callback != null )
        {
            spend_tap_points_callback(points);
            this.spend_tap_points_callback = null;
        }
    }

    public void handle_spend_tap_points_failed()
    {
        if ( spend_tap_points_callback != null )
        {
            spend_tap_points_callback(-1);
            this.spend_tap_points_callback = null;
        }
    }

    /// <summary>
    /// Example: with 20 tap points and a rate of 7, num_to_convert is 2 and 14 points are spent. If
    /// the spend succeeds, the callback stores the balance reported by the plugin and grants 2
    /// lightning. With the debug rate of 2, the same 20 points convert to 10 lightning and all 20
    /// points are spent.
    /// </summary>
    public void ConvertAllTapPointsToLightning()
    {
        LightningConversion conversion = new LightningConversion();
        conversion.num_to_convert = SaveData.tapPoints / TAPPOINT_LIGHTNING_RATE;
        // A balance below the rate gives 0, so no spend request is sent at all.
        if ( conversion.num_to_convert <= 0 ) return;
        // The product is computed in long. The checked cast to int below throws instead of
        // truncating if the value does not fit in an int.
        long num_to_spend = checked(conversion.num_to_convert * TAPPOINT_LIGHTNING_RATE);
        instance.SpendTapPoints(checked((int)num_to_spend), new CompilerGenerated.jr(conversion.Invoke));
    }

    /// <summary>
    /// Captures how many lightning to grant so the spend callback can use the count once the plugin
    /// replies.
    /// </summary>
    [Serializable]
    internal class LightningConversion
    {
        internal long num_to_convert;

        public void Invoke(int points)
        {
            // -1 means the spend failed, so neither the balance nor the lightning count changes.
            if ( points < 0 ) return;
            // The value reported by the success event replaces the saved balance rather than being
            // subtracted from it.
            SaveData.tapPoints = points;
            Player.AddTapReward(checked((int)num_to_convert));
        }
    }
}
