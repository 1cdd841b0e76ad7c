// Stand-in for the Google Play Games sign-in plug-in (GooglePlayGames): Activate makes it the engine's
// Social.Active platform. No sign-in service is reached, so its local user stays signed out
// (authentication reports failure).
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local, ILocalUser
    {
        public static bool DebugLogEnabled { get; set; }
        // Set by Activate; null until then.
        public static PlayGamesPlatform Instance { get; private set; }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            Debug.Log("PlayGamesPlatform: activated");
            return Instance;
        }

        public new void Authenticate(System.Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform: sign-in refused, the player stays signed out");
            base.Authenticate(callback);
        }
    }
}
