/*
 * Checks startup and the server connection helpers. Covered are the texts, master data and new
 * player that StartUp loads, the fallback to English texts, and how status_code maps a response.
 * It also covers the hash check of json against its key, a save kept across Restart, and the
 * illegal lightning reset. Each fact reads the engine log, GameEnv or Player after the call.
 */
using System.Linq;
using Boo.Lang;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest {
  [Fact]
  public void StartUpLoadsTextsMasterAndNewPlayerThenReachesMenu() {
    StartUp();
    Assert.Contains(Engine.log, l => l.Contains("master2_texts_en.json"));
    Assert.NotNull(GameEnv.texts);
    // A new player starts with the lightning_default constant and at stage 0.
    Assert.Equal(GameEnv.const_int("lightning_default", -1), Player.lightning);
    Assert.Equal(0, Player.stage);
    // A monster exists exactly when master stages exist.
    Assert.Equal(GameEnv.masterStages.Count > 0, Player.monster != null);
    Assert.DoesNotContain(Engine.log, l => l.StartsWith("Error"));
  }

  [Fact]
  public void UnknownLanguageFallsBackToEnglish() {
    Engine.language = "xx";
    StartUp();
    int failed = Engine.log.FindIndex(l => l.Contains("cannot load 'master/api/master2_texts_xx.json'"));
    Assert.True(failed >= 0);
    // The English load is logged after the failed xx load, so it is the fallback.
    Assert.True(Engine.log.FindIndex(l => l.Contains("master2_texts_en.json")) > failed);
    Assert.NotNull(GameEnv.texts);
  }

  [Fact]
  public void StatusCodeReadsApiVersionAndErrorNames() {
    ServerConnection api = new GameObject().AddComponent<ServerConnection>();
    // Version 10 reads as Ok and 11 as ApiVersionError.
    Assert.Equal(ServerConnection.StatusCode.Ok, api.status_code(new Hash { { "api_version", 10L } }));
    Assert.Equal(ServerConnection.StatusCode.ApiVersionError, api.status_code(new Hash { { "api_version", 11L } }));
    // Each error name maps to the enum member of the same name, and any other name maps to
    // UnkownError.
    foreach (string name in new[] { "RecordInvalid", "RecordNotFound", "SessionIdError", "LoginIdIsNotCompatible", "NoGemError", "NoStarError", "InvadeError", "ApiArgError" })
      Assert.Equal(name, api.status_code(new Hash { { "error_status_code", name } }).ToString());
    Assert.Equal(ServerConnection.StatusCode.UnkownError, api.status_code(new Hash { { "error_status_code", "Other" } }));
  }

  [Fact]
  public void HashCheckRefusesChangedJson() {
    ServerConnection api = new GameObject().AddComponent<ServerConnection>();
    string json = "{\"texts\":{}}";
    // The key is the MD5 of the json followed by the salt string, so changing the json with the
    // same key makes the parse return null.
    string key = EncryptedPlayerPrefs.Md5(json + "HASH_SALT_PLACEHOLDER");
    Assert.NotNull(api.parse_hash_with_key(new Hash { { "json", json }, { "key", key } }));
    Assert.Null(api.parse_hash_with_key(new Hash { { "json", "{\"texts\":{\"a\":1}}" }, { "key", key } }));
  }

  [Fact]
  public void SaveSurvivesReloadThroughEncryptedPrefs() {
    StartUp();
    string login = SaveData.userLogin;
    Player.monster.hp = 0;   // felled, before the board has played its result
    Player.AddLightning(7);
    // Restart then StartUp reloads from the encrypted prefs: the login, the 7 lightning and the
    // felled monster's 0 hp all come back.
    Restart();
    StartUp();
    Assert.Equal(login, SaveData.userLogin);
    Assert.Equal(7, Player.lightning);
    Assert.Equal(0, Player.monster.hp);
  }

  [Fact]
  public void IllegalLightningIsResetOnLoad() {
    StartUp();
    // A count equal to the limit resets to 0, and one below it stays.
    Player.lightning = GameEnv.const_int("llegal_lightning", 1000);
    Player.illegal_lightning_check();
    Assert.Equal(0, Player.lightning);
    Player.lightning = GameEnv.const_int("llegal_lightning", 1000) - 1;
    Player.illegal_lightning_check();
    Assert.NotEqual(0, Player.lightning);
  }
}
