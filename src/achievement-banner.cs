/*
 * Short-lived UI effects built on MenuMonoBehaviour's tween helpers: an achievement banner that
 * slides in and out, smoke puffs that fade and scale, a looping pointing-finger sprite, and
 * fragments that fall under gravity, bounce once and shift color. Each effect starts itself from
 * Start or Initialize. It wraps TweenX, TweenA, TweenS or TweenC in Delay and easing, and passes
 * the result to Animate or AnimateAndThen, whose callback supplies the next step. Most effects
 * destroy their own GameObject when done, either in a final tween callback or once they fall below
 * a y limit in Update. The two fragment classes share the same physics loop and differ in speed
 * ranges and in how they pick and animate colors.
 */
using System;
using Boo.Lang;

[Serializable]
public class AchievementBanner : MenuMonoBehaviour
{
    /// <summary>
    /// Invoked by finish_banner, when set, just before the banner destroys itself.
    /// </summary>
    public Action callback;
    /// <summary>
    /// Seconds to wait before the slide-in begins; read once in Start.
    /// </summary>
    public float delay;
    public void Start()
    {
        AchievementBanner self = this;
        self.GetChild("Label").GetComponent<UILabel>().text = I18NModule._("New Achievement");
        // The position the banner was placed at is its resting point, and the banner starts 220
        // units to the right of it. Placed at x 100, it starts at 320, slides to 100, and later
        // slides back to 320.
        float original_x = ((UnityEngine.Component)(this)).transform.localPosition.x;
        float start_x = original_x + (220);
        UnityEngine.Vector3 pos = ((UnityEngine.Component)(this)).transform.localPosition;
        // Vector3 is a struct, so the copy is edited and then written back to the transform.
        float x = ((pos.x) = (start_x));
        ((UnityEngine.Component)(this)).transform.localPosition = pos;
        // Slides in over 0.3s after delay. On completion the callback returns the next step: wait
        // 4s, slide back out over 0.3s, then finish_banner.
        AnimateAndThen(Delay(EaseOutCubic(TweenX(((UnityEngine.Component)(this)).gameObject, 0.3f, original_x)), delay), true, () =>
                            {
                                return (AnimateAndThen(Delay(EaseInCubic(TweenX(((UnityEngine.Component)(this)).gameObject, 0.3f, original_x + 220)), 4), true, () =>
                                {
                                    self.finish_banner();
                                }
                                                                   ));
                            }
                        );
        SoundEffector.Play("thunder_charge");
    }
    public void Lightning(int l)
    {
        AchievementBanner self = this;
        self.GetChild("Lightning").GetComponent<UILabel>().text = l.ToString();
    }
    /// <summary>
    /// The callback runs before Destroy is requested, so it can still reach this banner.
    /// </summary>
    internal void finish_banner()
    {
        if (!((callback == null))) callback();
        UnityEngine.Object.Destroy(gameObject);
    }
}
[Serializable]
public class AttackSmoke : MenuMonoBehaviour
{
    public float delay;
    public void Start()
    {
        // Alpha rises from 0 to 1 over 0.12s, starting after delay.
        EaseOutCubic(Delay(FromA(TweenA(((UnityEngine.Component)(this)).gameObject, 0.12f, 1f), 0), delay));
        // The shrink always ends 0.25s after Start, whatever the delay. A delay of 0.1 gives a
        // 0.15s tween starting at 0.1. A delay of 0.25 or more leaves no positive duration. The
        // object is destroyed when the tween completes.
        AnimateAndThen(EaseInCubic(Delay(TweenS(((UnityEngine.Component)(this)).gameObject, (float)(0.25 - (delay)), 0f), delay)), true, delegate
        {
            UnityEngine.Object.Destroy(gameObject);
        }
                           );
    }
}
[Serializable]
public class AttentionFinger : MenuMonoBehaviour
{
    /// <summary>
    /// When true, the clip holds at frame 11 for 2 seconds and then resumes from frame 12. When
    /// false, it plays straight through.
    /// </summary>
    public bool isPress;
    protected UISpriteAnimation anim;
    /// <summary>
    /// False only during the 0.5s gap between passes of the clip.
    /// </summary>
    protected bool is_playing;
    /// <summary>
    /// True during the 2-second hold; it takes priority over every other branch in Update.
    /// </summary>
    protected bool is_waiting;
    /// <summary>
    /// A single timer shared by the hold and the gap, reset to 0 on entering either.
    /// </summary>
    protected float time;
    public AttentionFinger()
    {
        // Starts in the playing state, so the first Update watches the clip rather than counting a
        // gap.
        is_playing = true;
    }
    public void Awake()
    {
        anim = gameObject.GetComponent<UISpriteAnimation>();
        // With looping off, the end of the clip shows up as isPlaying false, which Update uses to
        // start the gap.
        anim.loop = false;
    }
    public void Update()
    {
        // Hold branch: after 2 seconds, jump past the held frame and unpause.
        if (is_waiting)
        {
            time += UnityEngine.Time.deltaTime;
            if (!((time < 2)))
            {
                is_waiting = false;
                anim.frame = 12;
                anim.isPlaying = true;
            }
        }
        else
        {
            // The else belongs to the inner if. While is_playing, a running clip is checked for
            // the press hold, and a stopped clip switches into the gap state.
            if (is_playing)if (anim.isPlaying)
                {
                    if (isPress && ((anim.frame == 11)))
                    {
                        is_waiting = true;
                        time = 0;
                        anim.isPlaying = false;
                    }
                }
                else
                {
                    is_playing = false;
                    time = 0;
                }
            // Also runs in the same frame the clip stopped, so that frame's deltaTime already
            // counts toward the 0.5s gap.
            if (!(is_playing))
            {
                time += UnityEngine.Time.deltaTime;
                if (!((time < 0.5f)))
                {
                    is_playing = true;
                    anim.Reset();
                }
            }
        }
    }
}
[Serializable]
public class BrokenMonsterPiece : MenuMonoBehaviour
{
    /// <summary>
    /// Fragments bounce once when they first fall below this local y. Update destroys them below
    /// -600.
    /// </summary>
    [NonSerialized]
    public static int BOUNCE_LINE = -568;
    /// <summary>
    /// Fallback palette for names that are not keys in COLORS.
    /// </summary>
    [NonSerialized]
    public static List DEFAULT_COLORS = new List(new object[]{16777215, 16777215, 16777215}, true);
    /// <summary>
    /// Palettes keyed by the name passed to Initialize. One entry is drawn at random, so a repeated
    /// value is chosen more often.
    /// </summary>
    [NonSerialized]
    public static Hash COLORS = new Hash
    {
        {"geryon", new List(new object[]{13657666, 10961702, 13657666, 10961702, 3485994}, true)},
        {"minotaur", new List(new object[]{3420464, 3420464, 0, 9328415}, true)},
        {"hydra", new List(new object[]{0, 0, 6441546, 11419455}, true)},
        {"chimera", new List(new object[]{12868645, 5531282, 3104514, 3420464}, true)},
        {"cyclops", new List(new object[]{15240284, 15240284, 13657666}, true)},
        {"nemean lion", new List(new object[]{12868645, 14786409, 6235917}, true)},
        {"gorgon", new List(new object[]{11458181, 3825152, 1058835}, true)},
        {"ceto", new List(new object[]{3513730, 678733, 12971490}, true)},
        {"kerberos", new List(new object[]{1709847, 1709847, 1709847, 5990242, 9328415}, true)},
        {"hades", new List(new object[]{1709847, 1709847, 5990242, 11981524, 9328415}, true)},
        {"soldier", new List(new object[]{525316, 525316, 2039840, 2039840, 525316, 525316, 2039840, 2039840, 14024794}, true)},
        {"soldierdouble", new List(new object[]{525316, 525316, 2039840, 2039840, 525316, 525316, 2039840, 2039840, 14024794}, true)},
        {"soldiertriple", new List(new object[]{525316, 525316, 2039840, 2039840, 525316, 525316, 2039840, 2039840, 14024794}, true)},
        {"knight", new List(new object[]{525316, 525316, 2039840, 2039840, 525316, 525316, 2039840, 2039840, 14024794}, true)},
        {"knightdouble", new List(new object[]{525316, 525316, 2039840, 2039840, 525316, 525316, 2039840, 2039840, 14024794}, true)},
        {"knighttriple", new List(new object[]{525316, 525316, 2039840, 2039840, 525316, 525316, 2039840, 2039840, 14024794}, true)}
    };
    /// <summary>
    /// Units per second in local space. x keeps its Initialize value; only gravity and the bounce
    /// change y.
    /// </summary>
    protected UnityEngine.Vector3 velocity;
    protected float rotation;
    /// <summary>
    /// Guards the single bounce.
    /// </summary>
    protected bool bounced;
    public void Initialize(UnityEngine.Vector3 p, string name)
    {
        // Horizontal speed is 50 to 500 with a random sign; upward speed is 50 to 650.
        velocity = new UnityEngine.Vector3(UnityEngine.Random.Range(50f, 500f) * (UnityEngine.Random.Range(0f, 1f) >= 0.5f ? 1f : -1f), UnityEngine.Random.Range(50f, 650f), 0f);
        rotation = UnityEngine.Random.Range(0f, 360f);
        gameObject.transform.localPosition = p;
        gameObject.transform.localScale = new UnityEngine.Vector3(UnityEngine.Random.Range(0.2f, 0.55f), UnityEngine.Random.Range(0.2f, 0.55f), 1);
        gameObject.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, rotation);
        // A Hash lookup of an unknown key returns null, which the as/?? turns into DEFAULT_COLORS.
        List colors = ((COLORS)[name]) as List ?? DEFAULT_COLORS;
        UnityEngine.Color to_color = RGB(Convert.ToUInt32((colors)[(int)UnityEngine.Random.Range(0f, (float)((colors)).Count)]));
        UnityEngine.Color from_color = Brightness(to_color, 34);
        from_color.r = from_color.r + 0.75f;
        // Weighted luminance of to_color minus 0.2 gives the gray the piece ends on.
        // Full-intensity channels give about 0.8.
        float white = (0.298912f * ((to_color).r) + 0.586611f * ((to_color).g) + 0.114478f * ((to_color).b)) - 0.2f;
        UnityEngine.Color black = new UnityEngine.Color(white, white, white, 1);
        Animate(TweenC(gameObject, 1f, to_color), false);
        // Sequence: after 0.1s, flash toward from_color over 0.15 to 0.25s. Then return from
        // from_color to to_color over 0.4s. Then, after 0.25s, fade from to_color to the gray over
        // 0.5s.
        AnimateAndThen(Delay(TweenC(gameObject, 0.15f + (UnityEngine.Random.Range(0f, 0.1f)), from_color), 0.1f), true, () =>
                            {
                                return AnimateAndThen(FromC(TweenC(gameObject, 0.4f, to_color), from_color), true, () =>
                                {
                                    return Delay(FromC(TweenC(gameObject, 0.5f, black), to_color), 0.25f);
                                }
                                                      );
                            }
                           );
    }
    public void Update()
    {
        float dt = UnityEngine.Time.deltaTime;
        // Euler step: move by the current velocity, then apply gravity of 1568 units/s² to
        // velocity.y.
        gameObject.transform.localPosition += velocity * (dt);
        gameObject.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, rotation);
        velocity += new UnityEngine.Vector3(0, -1568, 0) * (dt);
        // Spin follows horizontal speed: vx 200 turns the piece -100 degrees per second.
        rotation += ((((velocity).x) * -0.5f)) * (dt);
        // Read after the move; both the bounce check and the destroy check use this value.
        float y = (((UnityEngine.Component)(this)).gameObject.transform.localPosition).y;
        if (!(bounced) && !((y >= BOUNCE_LINE)))
        {
            bounced = true;
            // Puts the piece back above the line by 30% of its overshoot and reverses vertical
            // speed at 30%. At y -578 it moves to -565, and velocity.y of -500 becomes 150.
            float bounce_y = BOUNCE_LINE + ((BOUNCE_LINE - y)) * 0.3f;
            UnityEngine.Vector3 pos = ((UnityEngine.Component)(this)).gameObject.transform.localPosition;
            float new_y = ((pos.y) = (bounce_y));
            ((UnityEngine.Component)(this)).gameObject.transform.localPosition = pos;
            velocity.y = ((velocity).y) * (-0.3f);
        }
        // Uses y from before any bounce, so a piece that first lands below -600 is destroyed in
        // that same frame.
        if (!((y >= -600)))UnityEngine.Object.Destroy(gameObject);
    }
}
[Serializable]
public class BrokenMonsterSmoke : MenuMonoBehaviour
{
    public float delay;
    public void Start()
    {
        // Scale grows from 0 to 1.2 and ends 0.55s after Start.
        EaseOutCubic(Delay(FromS(TweenS(((UnityEngine.Component)(this)).gameObject, (float)(0.55 - (delay)), 1.2f), 0), delay));
        // The fade starts 0.2s after delay and also ends at 0.55s (delay + 0.2 + 0.35 - delay).
        // Destroy runs on completion.
        AnimateAndThen(EaseOutCubic(Delay(TweenA(((UnityEngine.Component)(this)).gameObject, (float)(0.35 - (delay)), 0), (float)(delay + 0.2))), true, delegate
        {
            UnityEngine.Object.Destroy(gameObject);
        }
                           );
    }
}
[Serializable]
public class BrokenPiece : MenuMonoBehaviour
{
    [NonSerialized]
    public static int BOUNCE_LINE = -568;
    [NonSerialized]
    public static List DEFAULT_COLORS = new List(new object[]{16777215, 16777215, 16777215}, true);
    /// <summary>
    /// Keyed by the names BasicPiece.IndexToName returns for a color index.
    /// </summary>
    [NonSerialized]
    public static Hash COLORS = new Hash
    {
        {"piece1", new List(new object[]{5022635, 5022635, 4361360}, true)},
        {"piece2", new List(new object[]{1531746, 1531746, 1536619}, true)},
        {"piece3", new List(new object[]{15854387, 15854387, 15976992}, true)},
        {"piece4", new List(new object[]{15356498}, true)},
        {"box0", new List(new object[]{15762715, 15762715, 15965722}, true)},
        {"box1", new List(new object[]{5863538, 5863538, 9284511}, true)},
        {"box2", new List(new object[]{10518563, 10518563, 16041760}, true)}
    };
    protected UnityEngine.Vector3 velocity;
    protected float rotation;
    protected bool bounced;
    public static List colorsOf(int color_index)
    {
        // An index whose name has no palette falls back to DEFAULT_COLORS.
        return((COLORS)[BasicPiece.IndexToName(color_index)]) as List ?? DEFAULT_COLORS;
    }
    public static UnityEngine.Color randomColorOf(int color_index)
    {
        List colors = BrokenPiece.colorsOf(color_index);
        return RGB(Convert.ToUInt32((colors)[(int)UnityEngine.Random.Range(0f, (float)((colors)).Count)]));
    }
    public void Initialize(UnityEngine.Vector3 p, uint color_index)
    {
        // Base x is 50 to 300 with a random sign and base y is 100 to 600. The whole vector is
        // then scaled by 1.2 to 1.6, so y ends between 120 and 960.
        velocity = new UnityEngine.Vector3(((UnityEngine.Random.Range(50f, 300f) * (UnityEngine.Random.Range(0f, 1f) >= 0.5f ? 1f : -1f))), UnityEngine.Random.Range(100f, 600f), 0f) * (UnityEngine.Random.Range(1.2f, 1.6f));
        rotation = UnityEngine.Random.Range(0f, 360f);
        gameObject.transform.localPosition = p;
        gameObject.transform.localScale = new UnityEngine.Vector3(UnityEngine.Random.Range(0.2f, 0.55f), UnityEngine.Random.Range(0.2f, 0.55f), 1);
        gameObject.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, rotation);
        UnityEngine.Color color = BrokenPiece.randomColorOf((int)(color_index));
        // Only this single 1s tween toward the chosen color; there is no flash sequence.
        Animate(TweenC(gameObject, 1f, color), false);
    }
    public void Update()
    {
        // Same physics and bounce as BrokenMonsterPiece.Update.
        float dt = UnityEngine.Time.deltaTime;
        gameObject.transform.localPosition += velocity * (dt);
        gameObject.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, rotation);
        velocity += new UnityEngine.Vector3(0, -1568, 0) * (dt);
        rotation += ((((velocity).x) * -0.5f)) * (dt);
        float y = (((UnityEngine.Component)(this)).gameObject.transform.localPosition).y;
        if (!(bounced) && !((y >= BOUNCE_LINE)))
        {
            bounced = true;
            float bounce_y = BOUNCE_LINE + ((BOUNCE_LINE - y)) * 0.3f;
            UnityEngine.Vector3 pos = ((UnityEngine.Component)(this)).gameObject.transform.localPosition;
            float new_y = ((pos.y) = (bounce_y));
            ((UnityEngine.Component)(this)).gameObject.transform.localPosition = pos;
            velocity.y = ((velocity).y) * (-0.3f);
        }
        if (!((y >= -600)))UnityEngine.Object.Destroy(gameObject);
    }
}
