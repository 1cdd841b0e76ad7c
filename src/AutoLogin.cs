/*
 * Runs the startup sequence: it loads the server texts in the player's language, then the master
 * data, then calls Player.Load, signs in through Google Play Games and finally loads the "Menu"
 * scene. Each step writes its status to the label through desc and starts an asynchronous API
 * request. That request's completion handler calls the next step, so the steps always run in this
 * order. When a request fails, the error handler either falls back to another step or hands a
 * retry callback to APIDefaultErrorHandler. Awake must run before Start, because desc writes to
 * label.
 */
using System;
using UnityEngine;
using GooglePlayGames;

[Serializable]
public class AutoLogin : MenuMonoBehaviour {

    protected UILabel label;
  
    public void Awake() {
        label = GetChild("Label").GetComponent<UILabel>();
        // The label stays blank until the first step writes its status text.
        label.text = string.Empty;
    }
    
    public void Start() {
        Player.InitAccessPoint();

        UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

        load_prefereed_strings();
    }
    
    public void load_prefereed_strings() {
        desc(I18NModule._("Loading Texts..."), delegate() {
            API().GetMasterTexts(Player.currentLanguage, APIHandler(load_prefereed_strings_complete_handler, load_prefereed_strings_error_handler));
        });
    }
    
    public void load_prefereed_strings_complete_handler() {
        load_master();
    }
    
    /// <summary>
    /// Only WwwError switches to the English texts. Any other status code goes to the default
    /// handler, with a callback that retries the player's own language.
    /// </summary>
    public void load_prefereed_strings_error_handler(ServerConnection.StatusCode s) {
        if (s == ServerConnection.StatusCode.WwwError)
            load_strings();
        else
            APIDefaultErrorHandler(s, () => load_prefereed_strings());
    }
    
    public void load_strings() {
        desc(I18NModule._("Loading Texts..."), delegate() {
            // The language is fixed to "en" here. Its errors only ever retry this English request,
            // so the fallback cannot loop back to the preferred language.
            API().GetMasterTexts("en", APIHandler(load_strings_complete_handler, load_strings_error_handler));
        });
    }
    
    public void load_strings_complete_handler() {
        load_master();
    }
    
    public void load_strings_error_handler(ServerConnection.StatusCode s) {
        APIDefaultErrorHandler(s, () => load_strings());
    }

    public void load_master() {
        desc(I18NModule._("Loading Master Data..."), delegate() {
            API().GetMaster(APIHandler(load_master_complete_handler, load_master_error_handler));
        });
    }
    
    public void load_master_complete_handler() {
        // Player.Load runs only after the master data download has succeeded.
        Player.Load();
        connect_game_center();
    }
    
    public void load_master_error_handler(ServerConnection.StatusCode s) {
        APIDefaultErrorHandler(s, () => load_master());
    }

    public void connect_game_center() {
        // A user who is already authenticated skips platform activation, sign-in and the play log,
        // and goes straight to the menu.
        if (Social.localUser.authenticated) {
            welcome();
            return;
        }

        string desc = I18NModule._("Connecting To GooglePlay...");
        if (Debug.isDebugBuild) {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        }
        // Makes Play Games the active Social platform, so the Authenticate call below goes through
        // it.
        PlayGamesPlatform.Activate();
        
        this.desc(desc, delegate() {
            // The result flag is ignored. The player name is copied only when authentication
            // succeeded, but the play log and the move to the menu happen whether sign-in failed
            // or not.
            Social.localUser.Authenticate(((result) => {
                if (Social.localUser.authenticated) {
                    Player.gameCenterName = Social.localUser.userName;
                }

                SendPlayLog("play");
                welcome();
            }));
        });
    }

    public void welcome() {
        desc(I18NModule._("Welcome"), delegate() { Application.LoadLevelAsync("Menu"); });
    }
    
    /// <summary>
    /// Sets the label before running f, and runs f synchronously. The text stays on screen until
    /// the next desc call replaces it.
    /// </summary>
    public void desc(string d, Action f) {
        label.text = d;
        f();
    }
}
