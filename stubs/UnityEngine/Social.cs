// Stand-in for UnityEngine's social API (Social, UnityEngine.SocialPlatforms, GameCenterPlatform) and
// UnityEngine.Events.UnityAction: the default local user stays signed out.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Events {
  public delegate void UnityAction();
}

namespace UnityEngine.SocialPlatforms {
  public interface ILocalUser {
    bool authenticated { get; }
    string userName { get; }
    void Authenticate(Action<bool> callback);
  }
  public interface IScore { int rank { get; } long value { get; } }
  public interface ILeaderboard { IScore localUserScore { get; } }
  public interface ISocialPlatform {
    ILocalUser localUser { get; }
    void ShowLeaderboardUI();
    void ShowAchievementsUI();
  }

  // The platform when none is activated: its user never signs in.
  public class Local : ISocialPlatform, ILocalUser {
    public ILocalUser localUser { get { return this; } }
    public bool authenticated { get { return false; } }
    public string userName { get { return ""; } }
    /// <summary>
    /// Reports failure at once and stays signed out; Unity's own Local platform signs in a local
    /// test user and calls back with true.
    /// </summary>
    public void Authenticate(Action<bool> callback) { callback(false); }
    public void ShowLeaderboardUI() { }
    public void ShowAchievementsUI() { }
  }
}

namespace UnityEngine.SocialPlatforms.GameCenter {
  public class GameCenterPlatform {
    public static void ShowDefaultAchievementCompletionBanner(bool value) { }
  }
}

namespace UnityEngine {
  public static class Social {
    public static ISocialPlatform Active { get; set; } = new Local();
    public static ILocalUser localUser { get { return Active.localUser; } }
    public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI"); Active.ShowLeaderboardUI(); }
    public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); Active.ShowAchievementsUI(); }
  }
}
