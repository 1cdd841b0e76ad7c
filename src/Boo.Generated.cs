/// <summary>
/// Provides modal overlays drawn over the puzzle, and a layer that stacks them and removes them.
/// PuzzleOverlayBase animates its title and title line. It builds cells from prefabs under
/// menu/prefab and slides them into numbered rows. Its Close only raises closeRequestedHandler.
/// PuzzleOverlayLayer pairs each overlay with a background object at the same index. Dismissing an
/// overlay hides it and fades its background, then calls the overlay's Closed, which runs the
/// queued close callbacks and closeHandler before the overlay object is destroyed. The subclasses
/// fill in show_children and hide_children for a reward screen, a paged story viewer and a unit
/// detail screen.
/// </summary>
[System.Serializable]
public class PuzzleOverlayBase : MenuMonoBehaviour
{
    /// <summary>
    /// Invoked with this overlay by request_background, either at once or backgroundDelay seconds
    /// after Show; when null, no background is requested.
    /// </summary>
    public CompilerGenerated.jz backgroundHandler;
    /// <summary>
    /// Raised by Close. The overlay never hides itself, so closing has an effect only when a
    /// listener that dismisses it is attached.
    /// </summary>
    public CompilerGenerated.jz closeRequestedHandler;
    /// <summary>
    /// Raised by Closed after every queued close callback has run.
    /// </summary>
    public CompilerGenerated.jz closeHandler;

    protected UnityEngine.GameObject title;
    protected UnityEngine.GameObject title_line;
    /// <summary>
    /// Set by show_close; hide_close does nothing while it is still null.
    /// </summary>
    protected OverlayButtonCell close_cell;
    /// <summary>
    /// Created by the first call_when_closed and run in the order of registration by Closed; stays
    /// null when nothing has been queued.
    /// </summary>
    protected Boo.Lang.List<CompilerGenerated.jo> close_callbacks;

    /// <summary>
    /// Subclasses call base.Awake first so that title is set before they use it, as
    /// PuzzleStoryOverlay does when it reads the title's label.
    /// </summary>
    public override void Awake()
    {
        PuzzleOverlayBase _ = this;
        _.title = _.GetChild("Title");
        _.title_line = _.GetChild("TitleLine");
    }

    public override void Initialize()
    {
    }

    public override void Prepare()
    {
    }

    /// <summary>
    /// Passed to the close cell by show_close. It only requests closing; the hide happens when a
    /// listener dismisses the overlay.
    /// </summary>
    public void close_cell_click_handler()
    {
        Close();
    }

    /// <summary>
    /// Title animations and subclass cells start first, then the background is requested. With the
    /// base backgroundDelay of 0, the request is immediate even when animated.
    /// </summary>
    public void Show(bool animated)
    {
        PuzzleOverlayBase _ = this;
        show_builtins(animated);
        show_children(animated);
        // Invoke finds the method by its name, so this string must match request_background
        // exactly.
        if (animated && !(backgroundDelay <= 0)) Invoke("request_background", (float)backgroundDelay);
        else _.request_background();
    }

    public void request_background()
    {
        if (!((object)backgroundHandler == (object)null)) backgroundHandler.Invoke(this);
    }

    /// <summary>
    /// Only starts the exit animations. The layer destroys the object once the background fade has
    /// ended.
    /// </summary>
    public void Hide(bool animated)
    {
        hide_builtins(animated);
        hide_children(animated);
    }

    /// <summary>
    /// Seconds before the title fades in; the title line follows 0.01 s later. Subclasses may
    /// override it to shift both.
    /// </summary>
    public virtual float titleDelay
    {
        get
        {
            return 0.1f;
        }
    }

    /// <summary>
    /// Seconds Show waits before requesting the background when animated; 0 or less requests it at
    /// once.
    /// </summary>
    public virtual float backgroundDelay
    {
        get
        {
            return (float)0;
        }
    }

    public virtual void show_builtins(bool animated)
    {
        // Title alpha goes from 0 to 1 over 0.4 s, starting after titleDelay (0.1 s unless
        // overridden).
        if (this.title != null) MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA((UnityEngine.GameObject)this.title, (float)0.4, 1f), 0), (float)this.titleDelay)), animated);
        // The line's X scale grows from 0 to 1 over 0.5 s, starting 0.01 s after the title; with
        // the default delay that is at 0.11 s.
        if (this.title_line != null) MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseOutCubic((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.FromSX((UITweener)MenuMonoBehaviour.TweenSX((UnityEngine.GameObject)this.title_line, (float)0.5, 1f), 0), (float)(titleDelay + 0.01))), animated);
    }

    /// <summary>
    /// Hook for subclasses to place their own cells; Show calls it right after the title
    /// animations.
    /// </summary>
    public virtual void show_children(bool animated)
    {
    }

    public virtual void hide_builtins(bool animated)
    {
        // Title alpha falls from 1 to 0 over 0.3 s with no delay; the line follows 0.02 s later.
        if (this.title != null) MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA((UnityEngine.GameObject)this.title, (float)0.3, 0), 1f)), animated);
        if (this.title_line != null) MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA((UnityEngine.GameObject)this.title_line, (float)0.3, 0), 1f)), (float)0.02), animated);
    }

    public virtual void hide_children(bool animated)
    {
    }

    /// <summary>
    /// Tries menu/prefab/&lt;T's name&gt; first. If no GameObject loads, it tries T's base class
    /// name, then that class's base, and so on. It throws, naming T, once BaseType runs out.
    /// </summary>
    public T make<T>()
            where T : OverlayCell
    {
        System.Type prefab_type = (System.Type)(object)(typeof(T) as System.Type);
        UnityEngine.GameObject prefab = null;
        while (prefab == null)
        {
            if ((object)prefab_type == (object)null) throw new System.Exception(new System.Text.StringBuilder().Append("Prefab for cell '").Append((typeof(T) as System.Type).Name).Append("' not found").ToString());
            prefab = UnityEngine.Resources.Load(new System.Text.StringBuilder().Append("menu/prefab/").Append(prefab_type.Name).ToString()) as UnityEngine.GameObject;
            prefab_type = prefab_type.BaseType;
        }
        UnityEngine.GameObject go = (UnityEngine.GameObject)(object)UnityEngine.Object.Instantiate(prefab);
        T cell = go.GetComponent<T>();
        // A prefab found through a base type may lack T, so T is added to the instance.
        if (cell == null) cell = go.AddComponent<T>();
        if (cell == null) throw new System.Exception(new System.Text.StringBuilder().Append("Component of cell '(").Append(typeof(T)).Append(")' couldn't be added!").ToString());
        return cell;
    }

    public OverlayCell show(OverlayCell cell, float line, bool animated, float delay)
    {
        float y = -504f + 128f * line;
        UnityEngine.GameObject go = cell.gameObject;
        // Setting transform.parent keeps the world position, so local position and scale are reset
        // right after.
        go.transform.parent = this.transform;
        go.transform.localPosition = new UnityEngine.Vector3((float)0, y - 568f, (float)0);
        go.transform.localScale = UnityEngine.Vector3.one;
        // Reads the depth from this overlay's own UIWidget, which must be present for this line to
        // work.
        MenuMonoBehaviour.AdjustDepth(go, this.GetComponent<UIWidget>().depth);
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseOutCubic((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.TweenY((UnityEngine.GameObject)go, (float)0.3, y), (float)delay)), animated);
        return cell;
    }

    /// <summary>
    /// Creates a button cell and places it in the given row; callers chain label and click setters
    /// on the result.
    /// </summary>
    public OverlayButtonCell show_button_at(float line, bool animated, float delay)
    {
        PuzzleOverlayBase _ = this;
        return (OverlayButtonCell)(object)_.show((OverlayCell)(object)_.make<OverlayButtonCell>(), (float)line, animated, (float)delay);
    }

    /// <summary>
    /// Touch is turned off first so a leaving button can't be pressed. The cell then slides 568
    /// units down from its current y over 0.3 s, mirroring show. It is not destroyed here; it goes
    /// with the overlay, of which show made it a child.
    /// </summary>
    public void hide(OverlayCell cell, bool animated, float delay)
    {
        UnityEngine.GameObject go = cell.gameObject;
        Button button = MenuMonoBehaviour.AsButton((UnityEngine.GameObject)go);
        if (button != null) button.touchEnabled = false;
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseInExpo((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.TweenY((UnityEngine.GameObject)go, (float)0.3, (float)go.transform.localPosition.y - 568f), (float)delay)), animated);
    }

    public void hide_button(OverlayButtonCell button, bool animated, float delay)
    {
        PuzzleOverlayBase _ = this;
        _.hide((OverlayCell)button, animated, (float)delay);
    }

    /// <summary>
    /// Puts the close button on row 0 with fixed colours, the localized Close label, a sound and
    /// close_cell_click_handler. Subclasses relabel it, and PuzzleStoryOverlay also passes its own
    /// click handler.
    /// </summary>
    public OverlayButtonCell show_close(bool animated, float delay)
    {
        PuzzleOverlayBase _ = this;
        _.close_cell = _.show_button_at((float)0, animated, (float)delay);
        _.close_cell.Color(3355443).LabelColor(15658734).LabelText(I18NModule._("Close")).SE("menu_cansel").ClickHandler(delegate { close_cell_click_handler(); });
        return _.close_cell;
    }

    public void hide_close(bool animated, float delay)
    {
        PuzzleOverlayBase _ = this;
        if (!(_.close_cell == null)) _.hide_button(_.close_cell, animated, (float)delay);
    }

    /// <summary>
    /// Queued callbacks run from Closed, after the dismissal animation. This lets an action such as
    /// presenting another overlay wait until this one has gone.
    /// </summary>
    public void call_when_closed(CompilerGenerated.jo f)
    {
        if ((object)close_callbacks == null) close_callbacks = new Boo.Lang.List<CompilerGenerated.jo>();
        close_callbacks.Add((CompilerGenerated.jo)(object)f);
    }

    public override void Close()
    {
        if (!((object)closeRequestedHandler == (object)null)) closeRequestedHandler.Invoke(this);
    }

    /// <summary>
    /// Called by the layer's dismissal callback before the overlay object is destroyed. Callbacks
    /// run first, in queue order, then closeHandler.
    /// </summary>
    public void Closed()
    {
        if ((object)close_callbacks != null)
        {
            CompilerGenerated.jo f;
            System.Collections.Generic.IEnumerator<CompilerGenerated.jo> enumerator = close_callbacks.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    f = enumerator.Current;
                    f();
                }
            }
            finally
            {
                ((System.IDisposable)(enumerator)).Dispose();
            }
        }
        if (!((object)closeHandler == (object)null)) closeHandler.Invoke(this);
    }
}

[System.Serializable]
public partial class PuzzleOverlayLayer : MenuMonoBehaviour
{
    public UnityEngine.GameObject backgroundPrefab;

    /// <summary>
    /// Parallel to overlaies: backgrounds[i] belongs to overlaies[i]. dismiss_at removes both at
    /// the same index to keep the pairs aligned.
    /// </summary>
    protected Boo.Lang.List<UnityEngine.GameObject> backgrounds = new Boo.Lang.List<UnityEngine.GameObject>();
    /// <summary>
    /// Overlays on the layer; Dismiss without an overlay argument takes the last entry.
    /// </summary>
    protected Boo.Lang.List<PuzzleOverlayBase> overlaies = new Boo.Lang.List<PuzzleOverlayBase>();
    /// <summary>
    /// Read when the last overlay is dismissed: if true, puzzle touch is turned back on and this
    /// flag is cleared.
    /// </summary>
    protected bool puzzle_controller_touch_enabled;
    /// <summary>
    /// Read together with the touch flag: when false, emptying the stack sets Player.isPausing to
    /// false.
    /// </summary>
    protected bool player_pausing;

    /// <summary>
    /// Removes any children present at load, so the layer starts as empty as its lists.
    /// </summary>
    public void Awake()
    {
        PuzzleOverlayLayer _ = this;
        _.RemoveAllChildren();
    }

    /// <summary>
    /// Shorthand that passes null as the second argument of the two-argument Present.
    /// </summary>
    public T Present<T>(bool animated)
            where T : PuzzleOverlayBase
    {
        PuzzleOverlayLayer _ = this;
        return _.Present<T>(animated, (CompilerGenerated.jp)null);
    }

    /// <summary>
    /// Dismisses the entry at Count - 1; the list must hold at least one overlay.
    /// </summary>
    public void Dismiss(bool animated)
    {
        PuzzleOverlayLayer _ = this;
        _.dismiss_at(((System.Collections.ICollection)overlaies).Count - 1, animated);
    }

    /// <summary>
    /// Overlays not in the list are ignored, so dismissing one that was already removed does
    /// nothing.
    /// </summary>
    public void Dismiss(PuzzleOverlayBase overlay, bool animated)
    {
        PuzzleOverlayLayer _ = this;
        int i = overlaies.IndexOf(overlay);
        if (i >= 0) _.dismiss_at(i, animated);
    }

    /// <summary>
    /// The pair leaves both lists before any animation, so later Dismiss calls during the fade
    /// already see the shorter stack. The overlay runs its hide animations while its background
    /// fades to alpha 0 over 0.4 s. DismissFinishedCallback then finishes the job.
    /// </summary>
    public void dismiss_at(int index, bool animated)
    {
        UnityEngine.GameObject background;
        DismissClosure _ = new DismissClosure();
        _.o = overlaies[index];
        _.g = _.o.gameObject;
        background = backgrounds[index];
        overlaies.RemoveAt(index);
        backgrounds.RemoveAt(index);
        // Taken at removal time, so it records whether this dismissal emptied the stack.
        _.empty = ((System.Collections.ICollection)overlaies).Count == 0;
        _.o.Hide(animated);
        MenuMonoBehaviour.AnimateAndThen((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.TweenA(background, 0.4f, 0)), animated, (CompilerGenerated.jo)new DismissFinishedCallback(this, _).Invoke);
    }

    /// <summary>
    /// Carries the background and the animated flag for ShowBackgroundCallback.
    /// </summary>
    [System.Serializable]
    internal class BackgroundClosure
    {
        internal UnityEngine.GameObject background;
        internal bool animated;

        public BackgroundClosure()
        {
        }
    }

    /// <summary>
    /// Carries the dismissed overlay, its GameObject and whether the stack became empty to
    /// DismissFinishedCallback.
    /// </summary>
    [System.Serializable]
    internal class DismissClosure
    {
        internal PuzzleOverlayBase o;
        internal UnityEngine.GameObject g;
        internal bool empty;

        public DismissClosure()
        {
        }
    }

    /// <summary>
    /// Activates the background widget, then fades it from alpha 0 to 1 over 0.4 s using the stored
    /// animated flag.
    /// </summary>
    [System.Serializable]
    internal class ShowBackgroundCallback
    {
        internal BackgroundClosure _ref;

        public ShowBackgroundCallback(BackgroundClosure _ref)
        {
            this._ref = _ref;
        }

        public void Invoke()
        {
            MenuMonoBehaviour.SetWidgetActive(_ref.background, true);
            MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA(_ref.background, (float)0.4, 1f), 0)), _ref.animated);
        }
    }

    /// <summary>
    /// Runs when the background fade of a dismissal ends; holds the layer and the DismissClosure.
    /// </summary>
    [System.Serializable]
    internal class DismissFinishedCallback
    {
        internal PuzzleOverlayLayer _ref;
        internal DismissClosure _refO1;

        public DismissFinishedCallback(PuzzleOverlayLayer _ref, DismissClosure _refO1)
        {
            this._ref = _ref;
            this._refO1 = _refO1;
        }

        public void Invoke()
        {
            // Only the dismissal that empties the stack restores puzzle touch and pause state.
            // Dismissals that leave overlays behind leave both as they are.
            if (_refO1.empty)
            {
                if (_ref.puzzle_controller_touch_enabled)
                {
                    PuzzleController puzzle_controller;
                    if ((puzzle_controller = MenuMonoBehaviour.GetPuzzleController()) != null)
                        puzzle_controller.isTouchEnable = true;
                    _ref.puzzle_controller_touch_enabled = false;
                }
                // Only false is ever written here: when player_pausing is true, Player.isPausing
                // is left untouched.
                if (!_ref.player_pausing)
                    Player.isPausing = _ref.player_pausing;
            }
            // Closed runs before Destroy, so close callbacks still see a live overlay. Destroying
            // the object also removes the cells parented under it.
            _refO1.o.Closed();
            UnityEngine.Object.Destroy(_refO1.g);
        }
    }

    /// <summary>
    /// Fits an overlay's closeRequestedHandler: it always dismisses that overlay with animation.
    /// </summary>
    public void overlay_close_requested_handler(PuzzleOverlayBase o)
    {
        PuzzleOverlayLayer _ = this;
        _.Dismiss(o, true);
    }
}

/// <summary>
/// Reward screen with a title, a message, a lightning mark and an amount. The chained setters fill
/// the public fields before Prepare writes them into the labels.
/// </summary>
[System.Serializable]
public class PuzzleRewardOverlay : PuzzleOverlayBase
{
    /// <summary>
    /// Null makes Prepare use the localized default title; message_string behaves the same way.
    /// </summary>
    public string title_name;
    public string message_string;
    public int amount;

    protected UnityEngine.GameObject message;
    protected UILabel message_label;
    protected UnityEngine.GameObject mark;
    protected UnityEngine.GameObject amount_g;
    protected UILabel amount_label;

    /// <summary>
    /// Calls base.Awake first so that title is ready for Prepare. The Message and Amount children
    /// must carry UILabel components.
    /// </summary>
    public override void Awake()
    {
        PuzzleRewardOverlay _ = this;
        base.Awake();
        _.message = _.GetChild("Message");
        _.message_label = _.message.GetComponent<UILabel>();
        _.mark = _.GetChild("MarkLightning");
        _.amount_g = _.GetChild("Amount");
        _.amount_label = _.amount_g.GetComponent<UILabel>();
    }

    public override void Prepare()
    {
        PuzzleRewardOverlay _ = this;
        base.Prepare();
        _.title.GetComponent<UILabel>().text = ((_.title_name != (string)null) ? (_.title_name) : (I18NModule._("SPECIAL REWARD")));
        _.message_label.text = ((_.message_string != (string)null) ? (_.message_string) : (I18NModule._("Thanks for playing.\nYou’ve earned your special reward.")));
        // Shown with an x prefix, so 30 becomes "x30"; it is written even when 0.
        _.amount_label.text = new System.Text.StringBuilder("x").Append(_.amount).ToString();
    }

    /// <summary>
    /// Carries the animated flag from show_children into the bounce callback.
    /// </summary>
    [System.Serializable]
    internal class ShowClosure
    {
        internal bool animated;

        public ShowClosure()
        {
        }
    }

    /// <summary>
    /// Runs after the mark's grow-in and settles its scale from 1.5 back to 1 over 0.8 s with an
    /// elastic ease.
    /// </summary>
    [System.Serializable]
    internal class MarkBounceCallback
    {
        internal ShowClosure _ref;
        internal PuzzleRewardOverlay _refO1;

        public MarkBounceCallback(ShowClosure _ref, PuzzleRewardOverlay _refO1)
        {
            this._ref = _ref;
            this._refO1 = _refO1;
        }

        public UITweener Invoke()
        {
            return MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseOutElastic((UITweener)MenuMonoBehaviour.FromS((UITweener)MenuMonoBehaviour.TweenS(_refO1.mark, (float)0.8, 1f), 1.5f)), _ref.animated);
        }
    }

    /// <summary>
    /// Timeline after Show: at 0.3 s the mark spins in from 180 degrees and grows from 0 to 1.5
    /// over 0.3 s, then bounces back to 1. The amount fades in at 0.3 s and the message at 0.5 s.
    /// The close button rises at 0.55 s, relabelled receive. The sound plays at once.
    /// </summary>
    public override void show_children(bool animated)
    {
        PuzzleRewardOverlay _ = this;
        bool animated1 = animated;
        // Stored in a closure object so the bounce, which starts later, uses the same flag.
        ShowClosure state = new ShowClosure();
        state.animated = animated1;
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseInSine((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.FromR((UITweener)MenuMonoBehaviour.TweenR(_.mark, (float)0.3, 0), 180f), (float)0.3)), animated1);
        MenuMonoBehaviour.AnimateAndThen((UITweener)MenuMonoBehaviour.EaseInSine((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.FromS((UITweener)MenuMonoBehaviour.TweenS(_.mark, (float)0.3, 1.5f), 0), (float)0.3)), (bool)animated1, CompilerGenerated.lb.Adapt((CompilerGenerated.kk)new MarkBounceCallback(state, this).Invoke));
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA(_.amount_g, (float)0.3, 1f), 0), (float)0.3)), animated1);
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA(_.message, (float)0.3, 1f), 0), (float)0.5)), animated1);
        _.show_close(animated1, (float)0.55).LabelText(I18NModule._("receive"));
        SoundEffector.Play("thunder_charge");
    }

    /// <summary>
    /// The mark moves to a fixed local position while shrinking to 0 over 0.2 s, after 0.03 s.
    /// Amount and message fade out from 0.04 s, and the button leaves at 0.05 s.
    /// </summary>
    public override void hide_children(bool animated)
    {
        PuzzleRewardOverlay _ = this;
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.EaseInSine((UITweener)MenuMonoBehaviour.TweenP(_.mark, (float)0.2, -186f, -543f)), (float)0.03), animated);
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.EaseInCubic((UITweener)MenuMonoBehaviour.FromS((UITweener)MenuMonoBehaviour.TweenS(_.mark, (float)0.2, (float)0), 1f)), (float)0.03), animated);
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA(_.amount_g, (float)0.3, 0), 1f)), (float)0.04), animated);
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA(_.message, (float)0.3, 0), 1f)), (float)0.04), animated);
        _.hide_close(animated, (float)0.05);
        // Searches the scene by name on each hide. If nothing is found, the blink is skipped; if
        // something is found, it must carry a Lightning component.
        UnityEngine.GameObject lightning = UnityEngine.GameObject.Find("Lightning");
        if (!(lightning == null)) lightning.GetComponent<Lightning>().Blink((float)0.2);
    }

    /// <summary>
    /// Setters return this so calls can be chained before the overlay is shown.
    /// </summary>
    public PuzzleRewardOverlay TitleName(string t)
    {
        title_name = t;
        return this;
    }

    public PuzzleRewardOverlay MessageString(string m)
    {
        message_string = m;
        return this;
    }

    public PuzzleRewardOverlay Amount(int a)
    {
        amount = a;
        return this;
    }
}

/// <summary>
/// Pages through a list of story images, one per OK press, and closes after the last one.
/// </summary>
[System.Serializable]
public class PuzzleStoryOverlay : PuzzleOverlayBase
{
    public string storyName;
    /// <summary>
    /// Each entry is appended to menu/texture/story/ to form a resource path. The list must hold
    /// the entry at image_index before Show.
    /// </summary>
    public Boo.Lang.List images;

    protected UILabel title_label;
    protected UnityEngine.GameObject image;
    protected UnityEngine.GameObject image_prefab;
    /// <summary>
    /// Index of the image on screen; starts at 0 and only grows.
    /// </summary>
    protected int image_index;

    public override void Awake()
    {
        base.Awake();
        // Loaded once here and instantiated for each page by show_image.
        image_prefab = (UnityEngine.GameObject)(object)UnityEngine.Resources.Load("menu/prefab/PuzzleStoryOverlayImage");
        title_label = title.GetComponent<UILabel>();
    }

    public override void Prepare()
    {
        PuzzleStoryOverlay _ = this;
        base.Prepare();
        // When storyName is null, the Title label keeps its existing text.
        if (!(storyName == (string)null)) _.title_label.text = storyName;
    }

    /// <summary>
    /// Keeps the outgoing image so its destroy callback still finds it after the image field has
    /// been replaced.
    /// </summary>
    [System.Serializable]
    internal class ImageClosure
    {
        internal UnityEngine.GameObject current;

        public ImageClosure()
        {
        }
    }

    public override void show_children(bool animated)
    {
        PuzzleStoryOverlay _ = this;
        _.show_image(_.image_index);
        // Passes ok_click_handler as the button's click handler so each press advances one page.
        // Close is reached through it after the last page.
        _.show_close(animated, (float)0.55).LabelText(I18NModule._("OK")).ClickHandler(delegate { ok_click_handler(); });
    }

    [System.Serializable]
    internal class DestroyImageCallback
    {
        internal ImageClosure _ref;

        public DestroyImageCallback(ImageClosure _ref)
        {
            this._ref = _ref;
        }

        public void Invoke()
        {
            UnityEngine.Object.Destroy(_ref.current);
        }
    }

    /// <summary>
    /// Fades only the current image; an outgoing image still sliding away is destroyed by its own
    /// callback.
    /// </summary>
    public override void hide_children(bool animated)
    {
        PuzzleStoryOverlay _ = this;
        MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA(_.image, (float)0.3, 0), 1f)), (float)0.04), animated);
        _.hide_close(animated, (float)0.05);
    }

    /// <summary>
    /// With three images, presses move to index 1, then 2. The third press makes the index 3, equal
    /// to Count, which closes instead of loading.
    /// </summary>
    public void ok_click_handler()
    {
        PuzzleStoryOverlay _ = this;
        _.image_index = _.image_index + 1;
        if (_.image_index >= ((System.Collections.ICollection)images).Count) Close();
        else _.show_image(_.image_index);
    }

    /// <summary>
    /// Any previous image slides from x 0 to -640 over 0.4 s and is destroyed when done. The new
    /// one is created at the centre under this overlay.
    /// </summary>
    public void show_image(int index)
    {
        ImageClosure _ = new ImageClosure();
        _.current = image;
        if (!(_.current == null)) MenuMonoBehaviour.AnimateAndThen((UITweener)MenuMonoBehaviour.EaseInOutSine((UITweener)MenuMonoBehaviour.FromX((UITweener)MenuMonoBehaviour.TweenX(_.current, (float)0.4, -640f), 0)), true, (CompilerGenerated.jo)new DestroyImageCallback(_).Invoke);
        image = (UnityEngine.GameObject)(object)UnityEngine.Object.Instantiate(image_prefab);
        // Setting the parent keeps the world position, so position and scale are reset after.
        image.transform.parent = this.transform;
        image.transform.localPosition = UnityEngine.Vector3.zero;
        image.transform.localScale = UnityEngine.Vector3.one;
        image.GetComponent<UITexture>().mainTexture = (UnityEngine.Texture)(object)MenuMonoBehaviour.LoadResource(new System.Text.StringBuilder().Append("menu/texture/story/").Append(((Boo.Lang.List<object>)images)[index]).ToString());
        // The first image fades in after a 0.4 s delay. Later images move from x 640 to 0 over 0.4
        // s, the same time the old image takes to leave.
        if (_.current == null) MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.EaseInOutSine((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA(image, (float)0.4, 1f), 0)), (float)0.4);
        else MenuMonoBehaviour.EaseInOutSine((UITweener)MenuMonoBehaviour.FromX((UITweener)MenuMonoBehaviour.TweenX(image, (float)0.4, 0), 640f));
    }

    public PuzzleStoryOverlay StoryName(string s)
    {
        storyName = s;
        return this;
    }

    /// <summary>
    /// Sets the image names that show_image pages through; returns this for chaining.
    /// </summary>
    public PuzzleStoryOverlay Images(Boo.Lang.List i)
    {
        images = i;
        return this;
    }
}

/// <summary>
/// Detail screen for a unit or, when unit is null, for a master alone. It offers Leave, Other Gods,
/// Deploy or Unlock buttons depending on the case.
/// </summary>
[System.Serializable]
public class PuzzleUnitDetailOverlay : PuzzleUnitOverlay
{
    /// <summary>
    /// Passed to Player.RemoveUnit on Leave. 0 or more enables the Leave and Other Gods buttons;
    /// -1, the default, does not.
    /// </summary>
    public int index = -1;
    public Unit unit;
    /// <summary>
    /// When true, a unit with a negative index gets no Deploy button.
    /// </summary>
    public bool isDeployed;
    /// <summary>
    /// Called with this overlay after it closes following a confirmed Leave.
    /// </summary>
    public CompilerGenerated.ka removeHandler;
    /// <summary>
    /// Set when a deploy or unlock is confirmed, just before closing.
    /// </summary>
    public bool isPerformedAction;

    protected UnityEngine.GameObject share;
    protected OverlayButtonCell remove;
    protected OverlayButtonCell gods;
    protected OverlayLightningCell deploy;

    public override void Awake()
    {
        PuzzleUnitDetailOverlay _ = this;
        base.Awake();
        _.share = _.GetChild("Share");
        // The share button stays visible only in the unit case; show_children deactivates it
        // otherwise.
        MenuMonoBehaviour.AsButton(_.share).clickHandler = (CompilerGenerated.jo)share_click_handler;
    }

    public override void Prepare()
    {
        PuzzleUnitDetailOverlay _ = this;
        base.Prepare();
        _.title.GetComponent<UILabel>().text = I18NModule._("GOD DETAIL");
    }

    public override float baseDelay
    {
        get
        {
            return 0.1f;
        }
    }

    /// <summary>
    /// With a unit, adds level, attack and EXP to the base comment. Attack is cut to one decimal of
    /// a percent: atk 0.1234 gives (int)123.4 = 123, then /10 = 12.3, shown as 12.3%.
    /// </summary>
    public override string comment
    {
        get
        {
            return ((this.unit != null) ? (I18NModule._("%0\n\nStatus:\nLevel %1\nAttack %2%\nEXP %3/%4", base.comment, new System.Text.StringBuilder().Append(this.unit.lv).ToString(), new System.Text.StringBuilder().Append((int)(this.unit.atk * 1000f) / 10f).ToString(), new System.Text.StringBuilder().Append(this.unit.exp).ToString(), new System.Text.StringBuilder().Append(this.unit.maxExp).ToString())) : (base.comment));
        }
    }

    /// <summary>
    /// Close rises on row 0 at 0.65 s and share fades in at 0.7 s. A unit with index 0 or more gets
    /// Other Gods on row 1 and Leave on row 2. A unit with a negative index, not deployed, gets
    /// Deploy on row 1.5 once lightning is unlocked. With no unit, Deploy appears only if the
    /// master allows unlocking.
    /// </summary>
    public override void show_children(bool animated)
    {
        PuzzleUnitDetailOverlay _ = this;
        if (_.unit != null)
        {
            MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA(_.share, (float)0.4, 1f), 0)), (float)0.7), animated);
            if (_.index >= 0)
            {
                _.remove = _.show_button_at((float)2, animated, (float)0.67).LabelText(I18NModule._("Leave")).ClickHandler(delegate { remove_click_handler(); });
                _.gods = _.show_button_at((float)1, animated, (float)0.66).LabelText(I18NModule._("Other Gods")).ClickHandler(delegate { gods_click_handler(); });
            }
            else if (!_.isDeployed && Player.isLightningUnlocked)
            {
                PuzzleUnitDetailOverlay _refO1 = this;
                // Stored in deploy so hide_children can tell whether it was shown; the price is
                // the unit master's cost.
                _refO1.show((OverlayCell)(_.deploy = _.make<OverlayLightningCell>().LabelText(I18NModule._("Deploy Now")).Lightning(_.unit.master.cost).ClickHandler(delegate { deploy_click_handler(); })), (float)1.5, animated, (float)0.67);
            }
        }
        else
        {
            MenuMonoBehaviour.SetWidgetActive(_.share, false);
            if (_.master.canUnlockforce && Player.isLightningUnlocked)
            {
                PuzzleUnitDetailOverlay _refO2 = this;
                // Same cell for a master without a unit, priced at unlockCost and routed to
                // unlock_click_handler.
                _refO2.show((OverlayCell)(_.deploy = _.make<OverlayLightningCell>().LabelText(I18NModule._("Deploy Now")).Lightning(_.master.unlockCost).ClickHandler(delegate { unlock_click_handler(); })), (float)1.5, animated, (float)0.67);
            }
        }
        _.show_close(animated, (float)0.65).LabelText(I18NModule._("Close"));
    }

    /// <summary>
    /// Mirrors show_children's branches. The deploy cell is checked with Unity's object truth test,
    /// which is false when it was never created.
    /// </summary>
    public override void hide_children(bool animated)
    {
        PuzzleUnitDetailOverlay _ = this;
        if (_.unit != null)
        {
            MenuMonoBehaviour.Animate((UITweener)MenuMonoBehaviour.Delay((UITweener)MenuMonoBehaviour.EaseOutSine((UITweener)MenuMonoBehaviour.FromA((UITweener)MenuMonoBehaviour.TweenA(_.share, (float)0.3, 0), 1f)), (float)0.07), animated);
            if (_.index >= 0)
            {
                _.hide_button(_.remove, animated, (float)0.04);
                _.hide_button(_.gods, animated, (float)0.045);
            }
            else if (!_.isDeployed && (bool)(_.deploy)) _.hide(_.deploy, animated, (float)0.04);
        }
        else if (_.master.canUnlockforce && (bool)(_.deploy)) _.hide(_.deploy, animated, (float)0.04);
        _.hide_close(animated, (float)0.05);
    }

    /// <summary>
    /// Overrides the base force with a zero vector.
    /// </summary>
    public override UnityEngine.Vector3 random_force()
    {
        return UnityEngine.Vector3.zero;
    }

    public void share_click_handler()
    {
        PuzzleUnitDetailOverlay _ = this;
        _.Share(I18NModule._("Checkout my %0 in @playMUJO! #mujo", _.master.localizedName));
    }

    public void remove_click_handler()
    {
        // Asks for confirmation with the positive button marked as dangerous; the answer goes to
        // remove_confirm_handler.
        MenuMonoBehaviour.PresentConfirm(I18NModule._("Are you sure?\n\n* %0's level doesn't reset and you can get the god from box again.", this.master.localizedName)).PositiveLabelText(I18NModule._("OK, Leave %0", this.master.localizedName)).PositiveIsDanger().ConfirmHandler((CompilerGenerated.jv)remove_confirm_handler);
    }

    /// <summary>
    /// On yes, removes the unit at index, queues removeHandler for after this overlay closes, then
    /// closes. The confirm overlay is closed in both cases.
    /// </summary>
    public void remove_confirm_handler(ConfirmOverlay overlay, bool positive)
    {
        PuzzleUnitDetailOverlay _ = this;
        if (positive)
        {
            Player.RemoveUnit(_.index);
            _.call_when_closed((CompilerGenerated.jo)(() =>
            {
                if (!((object)removeHandler == (object)null)) removeHandler.Invoke(this);
            }));
            Close();
        }
        overlay.Close();
    }

    /// <summary>
    /// Presents the unit list only after this overlay is fully dismissed, since the callback runs
    /// from Closed.
    /// </summary>
    public void gods_click_handler()
    {
        PuzzleUnitDetailOverlay _ = this;
        _.call_when_closed((CompilerGenerated.jo)(() =>
        {
            MenuMonoBehaviour.PresentOverlay<UnitListOverlay>();
        }));
        Close();
    }

    public void unlock_click_handler()
    {
        PuzzleUnitDetailOverlay _ = this;
        _.deploy_now(_.master.unlockCost, "Unlock");
    }

    public void deploy_click_handler()
    {
        PuzzleUnitDetailOverlay _ = this;
        _.deploy_now(_.unit.master.cost, "Deploy");
    }

    /// <summary>
    /// Passed to PresentPuzzleOverlay so the new-unit overlay is given this screen's master.
    /// </summary>
    internal PuzzleUnitOverlay unit_adapter(PuzzleNewUnitOverlay o)
    {
        return o.Master(master);
    }

    /// <summary>
    /// Holds the lightning cost and the action label, Deploy or Unlock, shared by the three
    /// confirmation callbacks.
    /// </summary>
    [System.Serializable]
    internal class DeployClosure
    {
        internal int cost;
        internal string type;

        public DeployClosure()
        {
        }
    }

    /// <summary>
    /// Runs from Closed after the detail overlay has gone. It spends the lightning, initialises the
    /// unit by master name and shows the new-unit overlay. It then logs, for example,
    /// "deploy/&lt;name&gt;" or "unlock/&lt;name&gt;", and tracks an event with the cost.
    /// </summary>
    [System.Serializable]
    internal class DeployCallback
    {
        internal DeployClosure _ref;
        internal PuzzleUnitDetailOverlay _refO1;

        public DeployCallback(DeployClosure _ref, PuzzleUnitDetailOverlay _refO1)
        {
            this._ref = _ref;
            this._refO1 = _refO1;
        }

        public void Invoke()
        {
            Player.UseLightning(_ref.cost);
            Player.InitUnit(_refO1.master.name);
            MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleNewUnitOverlay>(CompilerGenerated.mb.Adapt((CompilerGenerated.kt)_refO1.unit_adapter));
            MenuMonoBehaviour.SendPlayLog(new System.Text.StringBuilder().Append(_ref.type.ToLower()).Append("/").Append(_refO1.master.name).ToString());
            FiveRocksUnity.FiveRocks.TrackEvent("Lightning", _ref.type, _refO1.master.name, (string)null, _ref.cost);
        }
    }

    /// <summary>
    /// Second confirmation: on yes, queues DeployCallback, sets isPerformedAction and closes the
    /// detail overlay. The confirm overlay is closed either way.
    /// </summary>
    [System.Serializable]
    internal class ConfirmDeployCallback
    {
        internal PuzzleUnitDetailOverlay _refO1;
        internal DeployClosure _ref;

        public ConfirmDeployCallback(PuzzleUnitDetailOverlay _refO1, DeployClosure _ref)
        {
            this._refO1 = _refO1;
            this._ref = _ref;
        }

        public void Invoke(ConfirmOverlay overlay, bool positive)
        {
            if (positive)
            {
                _refO1.call_when_closed((CompilerGenerated.jo)new DeployCallback(_ref, _refO1).Invoke);
                _refO1.isPerformedAction = true;
                _refO1.Close();
            }
            overlay.Close();
        }
    }

    /// <summary>
    /// First confirmation: on yes, opens a second one showing the player's lightning and the cost
    /// with grouped digits, such as 12,345 for 12345.
    /// </summary>
    [System.Serializable]
    internal class AskDeployCallback
    {
        internal PuzzleUnitDetailOverlay _refO1;
        internal DeployClosure _ref;

        public AskDeployCallback(PuzzleUnitDetailOverlay _refO1, DeployClosure _ref)
        {
            this._refO1 = _refO1;
            this._ref = _ref;
        }

        public void Invoke(ConfirmOverlay overlay, bool positive)
        {
            if (positive)
                MenuMonoBehaviour.PresentConfirm(I18NModule._("Your lightning will be used.\n\nHave:%0\nNeed:%1", Boo.Lang.Runtime.RuntimeServices.op_Modulus("{0:#,0}", new int[] { Player.totalLightning }), Boo.Lang.Runtime.RuntimeServices.op_Modulus("{0:#,0}", new int[] { _ref.cost }))).ConfirmHandler(new ConfirmDeployCallback(_refO1, _ref).Invoke);
            overlay.Close();
        }
    }

    /// <summary>
    /// Starts the chain ask, confirm, close, deploy; nothing is spent unless both confirmations are
    /// positive.
    /// </summary>
    public void deploy_now(int cost, string type)
    {
        DeployClosure _ = new DeployClosure();
        _.cost = cost;
        _.type = type;
        MenuMonoBehaviour.PresentConfirm(I18NModule._("Are you sure want to deploy %0 now?", master.localizedName)).ConfirmHandler(new AskDeployCallback(this, _).Invoke);
    }

    /// <summary>
    /// Setters return this so index, unit and deployed state can be chained before the overlay is
    /// shown.
    /// </summary>
    public PuzzleUnitDetailOverlay Index(int i)
    {
        index = i;
        return this;
    }

    public PuzzleUnitDetailOverlay Unit(Unit u)
    {
        unit = u;
        return this;
    }

    public PuzzleUnitDetailOverlay IsDeployed(bool d)
    {
        isDeployed = d;
        return this;
    }
}
