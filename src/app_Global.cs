/*
 * Game-wide glue around player state, audio and startup. Achievement maps game events to
 * achievement names and forwards only those met to Player.AddAchievement. App fixes the frame rate
 * and initial state in Awake, while BgmEffector keeps one scene instance behind static methods
 * that remember the requested track across mute changes. SaveData exposes values kept in
 * EncryptedPlayerPrefs, DailyAlert reschedules a local notification on pause, and SetCameraRect
 * narrows the camera viewport by a margin.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class Achievement
{
public Achievement() : base()
{
}
public static void DestroyedMonster(string monster_name)
{
// Spaces become underscores but case is kept: "Red Slime" gives "destroyed_Red_Slime", which is
// added only if the master table has that key.
string name = ("destroyed_" + monster_name).Replace(" ", "_");
if (GameEnv.masterAchievement != null && ((Hashtable)((object)GameEnv.masterAchievement)).ContainsKey(name))
{
add(name, true);
}
}
public static void SwordDamage(int damage)
{
// Each threshold is tested separately, so one call can add several names: 1,500 adds the 100 and
// 1,000 entries. The next two methods work the same way.
add("collected_100_swords_in_a_time", damage >= 100);
add("collected_1_000_swords_in_a_time", damage >= 1000);
add("collected_10_000_swords_in_a_time", damage >= 10000);
add("collected_100_000_swords_in_a_time", damage >= 100000);
add("collected_1_000_000_swords_in_a_time", damage >= 1000000);
add("collected_10_000_000_swords_in_a_time", damage >= 10000000);
add("collected_25_000_000_swords_in_a_time", damage >= 25000000);
add("collected_50_000_000_swords_in_a_time", damage >= 50000000);
add("collected_75_000_000_swords_in_a_time", damage >= 75000000);
add("collected_100_000_000_swords_in_a_time", damage >= 100000000);
}
public static void CollectedExp(int score)
{
add("collected_100_exp_in_a_time", score >= 100);
add("collected_1_000_exp_in_a_time", score >= 1000);
add("collected_10_000_exp_in_a_time", score >= 10000);
add("collected_100_000_exp_in_a_time", score >= 100000);
add("collected_1_000_000_exp_in_a_time", score >= 1000000);
add("collected_10_000_000_exp_in_a_time", score >= 10000000);
add("collected_25_000_000_exp_in_a_time", score >= 25000000);
add("collected_50_000_000_exp_in_a_time", score >= 50000000);
add("collected_75_000_000_exp_in_a_time", score >= 75000000);
add("collected_100_000_000_exp_in_a_time", score >= 100000000);
}
public static void LostStackedPiece(int score)
{
add("lost_100_stacked_tile", score >= 100);
add("lost_1_000_stacked_tile", score >= 1000);
add("lost_10_000_stacked_tile", score >= 10000);
add("lost_100_000_stacked_tile", score >= 100000);
add("lost_1_000_000_stacked_tile", score >= 1000000);
add("lost_10_000_000_stacked_tile", score >= 10000000);
add("lost_25_000_000_stacked_tile", score >= 25000000);
add("lost_50_000_000_stacked_tile", score >= 50000000);
add("lost_75_000_000_stacked_tile", score >= 75000000);
add("lost_100_000_000_stacked_tile", score >= 100000000);
}
public static void ChaindBombs(int count)
{
add("chained_3_bombs", count >= 3);
add("chained_6_bombs", count >= 6);
add("chained_12_bombs", count >= 12);
}
public static void LevelUp(int lv)
{
// Any level-up adds this entry regardless of lv.
add("first_level_up_a_god", true);
add("first_level_5_a_god", lv >= 5);
add("first_level_10_a_god", lv >= 10);
add("first_level_20_a_god", lv >= 20);
}
public static void FirstShare(string mode)
{
// Only these two exact mode strings add anything.
add("first_share_when_cleared_a_stage", mode == "cleared_a_stage");
add("first_share_when_collected_a_god", mode == "collected_a_god");
}
public static void FirstTry(string mode)
{
add("first_" + mode, true);
}
public static void add(string name, bool is_achieved)
{
// False results are dropped, so callers may pass every threshold check.
if (is_achieved)
{
Player.AddAchievement(name);
}
}
#region Generated members
#endregion
}
[Serializable]
public class App : BaconMonoBehaviour
{
[NonSerialized]
protected static string frame_rate_mode;
public static string clientVersion
{
get
{
return "1.2.1";
}
}
public static string buildVersion
{
get
{
return clientVersion + "-" + "__BUILD_TIME__";
}
}
public static string isFrameRateMode
{
get
{
return frame_rate_mode;
}
}
/// <summary>
/// "slow" gives 10, "middle" gives 30, and any other string gives 60, including the "defalut"
/// passed by Awake; the string is stored as given and returned by isFrameRateMode.
/// </summary>
public static void SetFrameRate(string mode)
{
Utils.UtilsModule.puts(("SetFrameRate => " + mode));
frame_rate_mode = mode;
if (mode == "slow")
{
UnityEngine.Application.targetFrameRate = 10;
}
else if (mode == "middle")
{
UnityEngine.Application.targetFrameRate = 30;
}
else
{
UnityEngine.Application.targetFrameRate = 60;
}
}
public void Awake()
{
// With vSync off, Unity applies targetFrameRate instead of syncing to the display.
UnityEngine.QualitySettings.vSyncCount = 0;
SetFrameRate("defalut");
EncryptedPlayerPrefs.keys = new string[5];
EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";
Player.InitPlatformStatus();
if (UnityEngine.Debug.isDebugBuild)
{
// Debug builds deactivate this named object if the scene has one.
UnityEngine.GameObject debugObject = UnityEngine.GameObject.Find("FiveRocks");
if ((bool)debugObject)
{
debugObject.SetActive(false);
}
}
BaconText text = BaconText.Create("first draw");
text.SetPosition(0, -100, 0);
UnityEngine.Object.Destroy(text.gameObject);
}
#region Generated members
public App() : base()
{
}
#endregion
}
[Serializable]
public class BgmEffector : UnityEngine.MonoBehaviour
{
[NonSerialized]
protected static BgmEffector instance;
[NonSerialized]
protected static bool is_mute;
[NonSerialized]
protected static string playing_bgm;
public static bool isMute
{
get
{
return is_mute;
}
// Muting stops playback but keeps playing_bgm, and unmuting restarts that track from the
// beginning; once Stop has cleared it, unmuting plays nothing.
set
{
is_mute = value;
if (is_mute && RuntimeServices.ToBool(IsPlaying()) && (bool)instance)
{
instance.stop();
}
if (!is_mute && !string.IsNullOrEmpty(playing_bgm))
{
Play(playing_bgm);
}
}
}
public static void Play(string name)
{
// The name is stored even while muted or without an instance, so the isMute setter can start it
// later.
playing_bgm = name;
if (!is_mute && (bool)instance)
{
instance.play(name);
}
}
public static void Stop()
{
if ((bool)instance)
{
instance.stop();
}
playing_bgm = null;
}
public static void SetVolume(float vol, float time)
{
if ((bool)instance)
{
instance.set_volume(vol, time);
}
}
public static void SetVolume(float vol)
{
if ((bool)instance)
{
instance.set_volume(vol);
}
}
public static object IsPlaying()
{
// Returns the missing or destroyed instance itself when there is none, otherwise a boxed bool from
// is_playing.
return !instance ? (object)instance : instance.is_playing();
}
protected Hash hash;
/// <summary>
/// Seconds left before Update restores full volume; zero or less means no reset is pending.
/// </summary>
protected float volume_time;
public void Awake()
{
BgmEffector self_ = this;
instance = this;
self_.init();
}
public void Update()
{
BgmEffector self_ = this;
if (!(volume_time <= 0))
{
// Example: set_volume(0.3f, 2f) keeps the volume at 0.3 for about two seconds and then sets it to
// 1 if the clip is still playing; if playback has stopped, the volume stays and the now negative
// timer ends the countdown.
volume_time -= UnityEngine.Time.deltaTime;
if (!(volume_time >= 0) && self_.is_playing())
{
audio.volume = 1f;
}
}
}
public void OnDestroy()
{
// Clearing the singleton makes the static methods do nothing until another instance wakes.
instance = null;
}
public void init()
{
hash = new Hash();
// Every clip under Resources/sound/bgms is keyed by its name, and a later clip replaces an earlier
// one with the same name.
UnityEngine.Object[] clips = UnityEngine.Resources.LoadAll("sound/bgms", typeof(UnityEngine.AudioClip));
foreach (UnityEngine.Object uaa in clips)
{
((Hashtable)((object)hash))[uaa.name] = uaa;
}
}
public void play(string name)
{
audio.clip = (UnityEngine.AudioClip)RuntimeServices.Coerce(((Hashtable)((object)hash))[name], typeof(UnityEngine.AudioClip));
audio.Play();
}
public void stop()
{
audio.Stop();
}
public void set_volume(float vol, float time)
{
BgmEffector self_ = this;
if (self_.is_playing())
{
audio.volume = vol;
volume_time = time;
}
}
/// <summary>
/// Sets the volume with no timed reset; both overloads do nothing while no clip is playing.
/// </summary>
public void set_volume(float vol)
{
BgmEffector self_ = this;
if (self_.is_playing())
{
audio.volume = vol;
volume_time = 0;
}
}
public bool is_playing()
{
return audio.isPlaying;
}
#region Generated members
public BgmEffector() : base()
{
}
static BgmEffector()
{
}
#endregion
}
[Serializable]
public class DailyAlert : UnityEngine.MonoBehaviour
{
/// <summary>
/// Each pause or resume first cancels pending notifications; only a pause schedules a new one,
/// delayed by the configured daily_alert_interval (default 86700) with repetition set to 0.
/// </summary>
public void OnApplicationPause(bool isPhause)
{
DailyAlert self_ = this;
int interval_ = GameEnv.const_int("daily_alert_interval", 86700);
string message_ = I18NModule._("daily_alert_message");
self_.clear_local_notifications();
if (isPhause)
{
ELANNotification notification_ = new ELANNotification();
notification_.title = "MUJO";
notification_.message = message_;
notification_.delay = interval_;
notification_.repetition = 0;
notification_.useSound = true;
notification_.useVibration = false;
notification_.send();
}
}
public void clear_local_notifications()
{
ELANManager.CancelRepeatingNotification();
ELANManager.CancelAllNotifications();
}
#region Generated members
public DailyAlert() : base()
{
}
#endregion
}
[Serializable]
public class LoadPlayer : UnityEngine.MonoBehaviour
{
public void Start()
{
Player.Load();
}
#region Generated members
public LoadPlayer() : base()
{
}
#endregion
}
[Serializable]
public class SaveData
{
public static Hash playerData
{
// Deserialises on every read, so changes to the returned Hash persist only when it is assigned
// back; an empty store gives a new Hash.
get
{
return (Hash)RuntimeServices.Coerce(string.IsNullOrEmpty(player_json) ? new Hash() : Utils.UtilsModule.Deserialize(player_json), typeof(Hash));
}
set
{
player_json = Utils.UtilsModule.Serialize(value);
}
}
public static string player_json
{
get
{
return EncryptedPlayerPrefs.GetString("player_json");
}
set
{
EncryptedPlayerPrefs.SetString("player_json", value);
}
}
public static int version
{
get
{
return EncryptedPlayerPrefs.GetInt("version");
}
set
{
EncryptedPlayerPrefs.SetInt("version", value);
}
}
public static string userLogin
{
// Created on first read and stored, then returned unchanged: "login-" followed by a random number
// from 0 up to 999999998.
get
{
string value = EncryptedPlayerPrefs.GetString("user_login");
if (string.IsNullOrEmpty(value))
{
value = create_user_login();
EncryptedPlayerPrefs.SetString("user_login", value);
}
return value;
}
}
public static long tapPoints
{
get
{
string s__ = EncryptedPlayerPrefs.GetString("tapPoints");
// Stored as a string; a missing value reads as 0.
return string.IsNullOrEmpty(s__) ? 0L : long.Parse(s__);
}
set
{
EncryptedPlayerPrefs.SetString("tapPoints", value.ToString());
}
}
public static long lastAdpointFetchTime
{
get
{
string s__ = EncryptedPlayerPrefs.GetString("lastAdpointFetchTime");
return string.IsNullOrEmpty(s__) ? 0L : long.Parse(s__);
}
set
{
EncryptedPlayerPrefs.SetString("lastAdpointFetchTime", value.ToString());
}
}
public static string create_user_login()
{
int token = Utils.UtilsModule.rand(999999999);
return "login-" + token.ToString();
}
public static string login
{
get
{
return "dummy-login";
}
}
public static int server_name_index
{
get
{
return EncryptedPlayerPrefs.GetInt("server_name_index");
}
set
{
EncryptedPlayerPrefs.SetInt("server_name_index", value);
}
}
#region Generated members
public SaveData() : base()
{
}
#endregion
}
[Serializable]
public class SetCameraRect : BaconMonoBehaviour
{
public void Awake()
{
// The margin is a viewport fraction taken from each side: 0.1 gives x 0.1 and width 0.8, centring
// the view horizontally, while y and height stay as set.
float margin_width_ = Bacon.marginWidth;
UnityEngine.Rect r = camera.rect;
r.x = margin_width_;
r.width = (float)(1d - margin_width_ * 2d);
camera.rect = r;
}
#region Generated members
public SetCameraRect() : base()
{
}
#endregion
}
