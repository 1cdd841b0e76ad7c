/*
 * Drives effects, buttons, the hint, audio and startup components frame by frame through Engine
 * and checks their timing and what they show. Objects come either bare, carrying a UISprite
 * (Make), or as copies of menu prefabs loaded from Resources (Load). Life steps until the object
 * destroys itself and converts the frame count to seconds at 60 frames each, so most spans
 * asserted here assume that frame rate. Looping effects are instead checked at fixed Engine.Run
 * spans against the phases of their cycle.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using Xunit;

public class EffectTests : GameTest {
  /// <summary>
  /// The UISprite is added before T, so the new component already finds one on its object.
  /// </summary>
  static T Make<T>() where T : Component {
    GameObject g = new GameObject(typeof(T).Name);
    g.AddComponent<UISprite>();
    return g.AddComponent<T>();
  }

  /// <summary>
  /// The cast throws if the resource is not a GameObject.
  /// </summary>
  static GameObject Load(string name) { return (GameObject)UnityEngine.Object.Instantiate(Resources.Load("menu/prefab/" + name)); }
  static UILabel Label(GameObject g, string child) { return MenuMonoBehaviour.GetChild(g, child).GetComponent<UILabel>(); }

  // Steps until the object is gone: the game seconds it lived (tweens start the frame after Start).
  static float Life(Component c) {
    GameObject g = c.gameObject;
    // Ten seconds without dying give -1, which fails every positive lower bound in Lives.
    for (int i = 1; i <= 600; i++) { Engine.Step(); if (!g) return i / 60f; }
    return -1;
  }

  static void Lives(float min, float max, Component c) {
    float life = Life(c);
    // The lower bound is exact, so dying early fails, while up to two frames late passes: 0.25
    // accepts up to about 0.283.
    Assert.InRange(life, min, max + 2 / 60f);
  }

  [Fact]
  public void OneShotEffectsTweenOverGameTimeThenDestroyThemselves() {
    AttackSmoke attack = Make<AttackSmoke>(); attack.delay = 0.1f; Lives(0.25f, 0.25f, attack);
    BrokenSmoke broken = Make<BrokenSmoke>(); broken.delay = 0.2f; Lives(0.58f, 0.58f, broken);
    Lives(0.5f, 0.5f, Make<KillerSmoke>());
    LightningSmoke smoke = Make<LightningSmoke>(); smoke.delay = 0.1f; Lives(0.65f, 0.65f, smoke);
    Peacock peacock = Make<Peacock>(); peacock.scale = 2; Lives(0.545f, 0.545f, peacock);
    UnitParticle unit = Make<UnitParticle>(); unit.scale = 2; Lives(0.25f, 0.25f, unit);
    Thunderbolt bolt = Make<Thunderbolt>(); bolt.Initialize(Vector3.zero, new Vector3(0, 512, 0), 0.2f);
    Assert.Equal(new Vector3(0, 0.5f, 1), bolt.transform.localScale);
    Lives(0.35f, 0.35f, bolt);
    SwordParticle sword = Make<SwordParticle>(); sword.Initialize(1, Vector3.zero, () => new Vector2(100, 100), 1); Lives(0.57f, 0.67f, sword);
    LoveParticle love = Make<LoveParticle>(); love.Initialize(1, Vector3.zero, () => new Vector3(100, 100, 0), 1); Lives(1.02f, 1.12f, love);
    PieceParticle piece = Make<PieceParticle>(); piece.Initialize(1, Vector3.zero, () => new Vector3(100, 100, 0), 1, "piece1");
    Assert.Equal("piece1", piece.GetComponent<UISprite>().spriteName);
    Lives(0.4f, 0.5f, piece);
    PieceSlime slime = Make<PieceSlime>(); slime.Initialize(new Vector3(50, 0, 0), Vector3.zero, 1, () => new Vector3(100, 100, 0), false); Lives(1.3f, 1.3f, slime);
    // The gem homes in on its counter and shrinks out there.
    GotGem gem = Make<GotGem>(); gem.Initialize(Vector3.zero, new Vector3(10, 0, 0), 0.1f);
    Vector3 last = Vector3.zero;
    // Keeps the position from before each step, so last is where the gem stood in its final frame.
    for (int i = 0; i < 600 && gem; i++) { last = gem.transform.localPosition; Engine.Step(); }
    Assert.True((last - GotGem.destination()).magnitude < 3.5f);
    BrokenMonsterPiece monster = Make<BrokenMonsterPiece>(); monster.Initialize(Vector3.zero, "hydra"); Lives(0.6f, 2.5f, monster);
    ScoreDisplay score = Load("ScoreDisplay").GetComponent<ScoreDisplay>(); score.Initialize(1234567, "Combo", Vector3.zero);
    Assert.Equal("1,234,567", Label(score.gameObject, "ScoreNumber").text);
    Assert.Equal("Combo", Label(score.gameObject, "ScoreDetail").text);
    Lives(0.975f, 0.975f, score);
    PuzzleCongratulationsFireworks fire = Load("PuzzleCongratulationsFireworks").GetComponent<PuzzleCongratulationsFireworks>();
    fire.Initialize(Vector3.zero, new Vector3(0, 100, 0), 0.4f, MenuMonoBehaviour.RGB(0x336699));
    Engine.Run(0.3f);
    Assert.Equal(MenuMonoBehaviour.Brightness(MenuMonoBehaviour.RGB(0x336699), 102), fire.GetComponent<UISprite>().color);
    Lives(0.36f, 0.42f, fire);
    // A template left in a scene removes itself as it wakes.
    Assert.False(new GameObject("Template").AddComponent<Prefab>().gameObject);
  }

  [Fact]
  public void AchievementBannerSlidesInAndOutThenCallsBackBeforeGoing() {
    GameObject g = Load("AchievementBanner");
    AchievementBanner banner = g.GetComponent<AchievementBanner>();
    banner.delay = 0.5f;
    string seen = null;
    banner.callback = () => seen = Label(g, "Label").text;
    banner.Lightning(5);
    // One frame in, the labels are filled and the banner waits at x 220.
    Engine.Step();
    Assert.Equal("New Achievement", Label(g, "Label").text);
    Assert.Equal("5", Label(g, "Lightning").text);
    Assert.Equal(220, g.transform.localPosition.x);
    Engine.Run(0.5f);
    // Still at 220 when the 0.5 s delay ends; after 0.3 s more it has slid in to 0.
    Assert.Equal(220, g.transform.localPosition.x, 2);
    Engine.Run(0.3f);
    Assert.Equal(0, g.transform.localPosition.x, 3);
    Engine.Run(4.2f);
    // 5 s after the delay began it is sliding back out.
    Assert.InRange(g.transform.localPosition.x, 1, 219);
    Assert.Null(seen);
    Engine.Run(0.15f);
    // The callback runs while the label can still be read, and the object is gone the same step.
    Assert.Equal("New Achievement", seen);
    Assert.False(g);
  }

  [Fact]
  public void LightningButtonsShowTheirLabelsAndBlockTouchesWhileInactive() {
    StartUp();
    int clicks = 0;
    GameObject delete = Load("LightningDelete"), stack = Load("LightningStack");
    stack.GetComponent<LightningStack>().CantStack();
    // Both set before the first frame, which fills the labels.
    stack.GetComponent<LightningStack>().SetStackSize(12345);
    Engine.Step();
    Assert.Equal("Collect this tile", Label(delete, "Label").text);
    Assert.Equal("Upgrade for 30%\nof your highscore", Label(stack, "Label").text);
    Assert.Equal("3", Label(stack, "Lightning").text);
    Assert.Equal("You have enough\nstacked sword", Label(stack, "InactiveLabel").text);
    Assert.Equal("12,345", Label(stack, "StackSize").text);
    foreach (GameObject g in new[] { delete, stack }) {
      g.GetComponent<Button>().clickHandler = () => clicks++;
      // While inactive the Inactive child shows and the click is dropped; after reactivation one
      // click per button counts, hence 2.
      g.SendMessage("SetInactive", true);
      UICamera.Click(g);
      Assert.True(MenuMonoBehaviour.GetChild(g, "Inactive").activeSelf);
      g.SendMessage("SetInactive", false);
      UICamera.Click(g);
      Assert.False(MenuMonoBehaviour.GetChild(g, "InactiveLabel").activeSelf);
    }
    Assert.Equal(2, clicks);
  }

  [Fact]
  public void LoopingEffectsKeepTheirCycles() {
    GameObject balloon = Load("WarningBalloon");
    balloon.transform.localPosition = new Vector3(0, 100, 0);
    Assert.StartsWith("WARNING!\n", Label(balloon, "Label").text);
    Assert.EndsWith(", \"UP\" will break me", Label(balloon, "Label").text);
    // Six bounces of 12 in 0.6 s each, a 0.3 s fade out, 6 s away, a fade in, then two bounces.
    Engine.Run(0.3f + 1 / 60f);
    // Top of the first bounce: 100 plus 12.
    Assert.Equal(112, balloon.transform.localPosition.y, 3);
    // 3.9 s in: six bounces of 0.6 s, then 0.3 s of fade.
    Engine.Run(3.6f);
    Assert.Equal(0, Label(balloon, "Label").alpha, 3);
    // Six seconds hidden plus a 0.3 s fade back in.
    Engine.Run(6.3f);
    Assert.Equal(1, Label(balloon, "Label").alpha, 3);
    // Two more bounces, then it starts fading again.
    Engine.Run(1.2f);
    Assert.True(Label(balloon, "Label").alpha < 1);

    GameObject finger = new GameObject("AttentionFinger");
    UISpriteAnimation anim = finger.AddComponent<UISpriteAnimation>();
    anim.frames = 20;
    finger.AddComponent<AttentionFinger>().isPress = true;
    // Half a second into the press the animation reaches frame 11 and holds there for the next 1.8
    // s.
    Engine.Run(0.5f);
    Assert.Equal(11, anim.frame);
    Engine.Run(1.8f);
    Assert.Equal(11, anim.frame);
    Engine.Run(0.2f);
    Assert.True(anim.frame > 12);

    UseSkill skill = Make<UseSkill>();
    UISprite sprite = skill.GetComponent<UISprite>();
    sprite.alpha = 0.2f;
    // The alpha set by hand is replaced by 1 on the first frame.
    Engine.Step();
    Assert.Equal(1, sprite.alpha);
    // The sprite fades to 0 over 4 s and back to 1 over the next 4, an 8 s cycle that begins again
    // after that.
    Engine.Run(4);
    Assert.Equal(0, sprite.alpha, 3);
    Engine.Run(4);
    Assert.Equal(1, sprite.alpha, 3);
    Engine.Run(3);
    Assert.True(sprite.alpha < 1);
  }

  [Fact]
  public void HintShowsAfterHalfASecondAboveTheTouchAndHidesOnReleaseDragDisableOrDestroy() {
    StartUp();
    GameObject layer = GameObject.Find("HintLayer");
    GameObject b = new GameObject("Button");
    Hint hint = b.AddComponent<Hint>();
    hint.hint = "Pause";
    Func<bool> shown = () => MenuMonoBehaviour.GetChild(layer, "Label") != null;
    // Presses at (420, 700) and waits the full half second the hint needs.
    Action hold = () => { UICamera.Press(b, true, new Vector2(420, 700)); Engine.Run(0.5f); Assert.True(shown()); };

    UICamera.Press(b, true, new Vector2(420, 700));
    // 0.45 s is short of the delay, so releasing at that point never shows the hint.
    Engine.Run(0.45f);
    Assert.False(shown());
    UICamera.Press(b, false);
    hold();
    Engine.Step();
    UILabel label = Label(layer, "Label");
    Assert.Equal(I18NModule._("Pause"), label.text);
    // x is kept within 90 of the layer's centre; the hint stands 128 above the touch.
    Assert.Equal(new Vector3(90, 132 + 128, 0), label.transform.parent.localPosition);
    // A new text reaches the shown label on the next frame.
    hint.hint = "Resume";
    Engine.Step();
    Assert.Equal(I18NModule._("Resume"), label.text);
    UICamera.Press(b, false);
    Engine.Run(0.45f);
    Assert.False(shown());

    hold();
    UICamera.currentTouch = new UICamera.MouseOrTouch { totalDelta = new Vector2(0, 19) };
    b.SendMessage("OnDrag", UICamera.currentTouch.totalDelta);
    Engine.Run(0.45f);
    Assert.True(shown());
    UICamera.currentTouch.totalDelta = new Vector2(0, 20);
    b.SendMessage("OnDrag", UICamera.currentTouch.totalDelta);
    // Cleared so later presses see no drag.
    UICamera.currentTouch = null;
    Engine.Run(0.45f);
    Assert.False(shown());
    UICamera.Press(b, false);

    hold();
    // Disabling or destroying the button both hide the hint.
    b.SetActive(false);
    Engine.Run(0.45f);
    Assert.False(shown());
    b.SetActive(true);
    hold();
    UnityEngine.Object.Destroy(b);
    Engine.Run(0.45f);
    Assert.False(shown());
  }

  [Fact]
  public void BgmAndSoundEffectsPlayStopMuteAndSetVolume() {
    StartUp();
    AudioSource bgm = GameObject.Find("BgmEffector").GetComponent<AudioSource>();
    Player.isBgmMute = false;
    BgmEffector.Play("title");
    Assert.True(bgm.isPlaying);
    Assert.Null(bgm.clip);
    // Sets 0.5 at once; a little over a second later the volume is back at 1.
    BgmEffector.SetVolume(0.5f, 1);
    Assert.Equal(0.5f, bgm.volume);
    Engine.Run(1.05f);
    Assert.Equal(1, bgm.volume);
    // Muting stops the track and unmuting plays it again; after Stop, unmuting plays nothing.
    Player.isBgmMute = true;
    Assert.False(bgm.isPlaying);
    Player.isBgmMute = false;
    Assert.True(bgm.isPlaying);
    BgmEffector.Stop();
    Player.isBgmMute = true;
    Player.isBgmMute = false;
    Assert.False(bgm.isPlaying);
    // After Stop, a volume without a second argument leaves it at 1.
    BgmEffector.SetVolume(0.3f);
    Assert.Equal(1, bgm.volume);

    Player.isVoiceMute = true;
    // While voice is muted no SoundEffector object is created at all.
    SoundEffector.Play("menu_tap");
    Assert.Null(GameObject.Find("SoundEffector"));
    Player.isVoiceMute = false;
    SoundEffector.Play("menu_tap");
    Assert.True(GameObject.Find("SoundEffector").GetComponent<AudioSource>().isPlaying);
  }

  [Fact]
  public void AppSetsFrameRateAndPrefsKeysAndDrawsOnceAtStart() {
    // Cleared so the check below sees keys set by the startup scene.
    EncryptedPlayerPrefs.keys = null;
    Application.LoadLevel("AutoLogin");
    Engine.Step();
    Assert.Equal(new[] { "KEY_PLACEHOLDER_0", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4" }, EncryptedPlayerPrefs.keys);
    Assert.Equal(0, QualitySettings.vSyncCount);
    Assert.Equal(60, Application.targetFrameRate);
    // This object lasts exactly one frame.
    Assert.NotNull(GameObject.Find("first draw"));
    Engine.Step();
    Assert.Null(GameObject.Find("first draw"));
    // The modes give 10, 30 and 60 frames a second.
    App.SetFrameRate("slow");
    Assert.Equal(10, Application.targetFrameRate);
    App.SetFrameRate("middle");
    Assert.Equal(30, Application.targetFrameRate);
    App.SetFrameRate("default");
    Assert.Equal(60, Application.targetFrameRate);
    Assert.Equal("default", App.isFrameRateMode);
  }

  static int ticks;
  /// <summary>
  /// Counts one tick per frame for p["n"] frames.
  /// </summary>
  static IEnumerator Tick(Hash p) { for (int i = 0; i < (int)p["n"]; i++) { ticks++; yield return null; } }

  [Fact]
  public void CameraRectPlayerLoadCoroutineHelperAndCodingRulePrint() {
    int w = Screen.width, h = Screen.height;
    try {
      Screen.width = 768; Screen.height = 1024;
      GameObject cam = new GameObject("Camera");
      cam.AddComponent<Camera>();
      cam.AddComponent<SetCameraRect>();
      // 640 / 1136 * 1024 / 768 is about 0.751, so each side margin m is about 0.124 and the
      // viewport about 0.751 wide.
      float m = (1 - 640f / 1136 * 1024 / 768) / 2;
      Assert.Equal(m, cam.camera.rect.x, 4);
      Assert.Equal(1 - 2 * m, cam.camera.rect.width, 4);
    } finally { Screen.width = w; Screen.height = h; }

    StartUp();
    // Only the value in memory is zeroed; LoadPlayer brings the 7 back.
    Player.AddLightning(7);
    Player.lightning = 0;
    new GameObject("LoadPlayer").AddComponent<LoadPlayer>();
    Engine.Step();
    Assert.Equal(7, Player.lightning);

    ticks = 0;
    new GameObject("ConnectionHelper").AddComponent<ConnectionHelper>().StartCoroutine(Tick, new Hash { { "n", 3 } });
    // 0.1 s is six frames, more than the three ticks asked for.
    Engine.Run(0.1f);
    Assert.Equal(3, ticks);

    new GameObject("CodingRuleBoo").AddComponent<CodingRuleBoo>().PublicMethod();
    // The two lines PublicMethod logged last.
    Assert.Equal(new[] { "flag == true", "private_value == 0" }, Engine.log.GetRange(Engine.log.Count - 2, 2));
  }
}
