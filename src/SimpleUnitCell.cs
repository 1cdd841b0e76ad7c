/*
 * Grid cell that shows one Unit as a sprite standing on a tinted shadow. Initialize picks the
 * shadow color by the cell's index and then calls update(false). update compares whether a unit is
 * present with the two visibility flags, tweens the image and shadow in or out, and deactivates
 * each part only after its hide tween ends. congratulations is a hop animation that schedules
 * itself again with a random delay, so it loops.
 */
using System;
using UnityEngine;

[Serializable]
public class SimpleUnitCell : GridCell<Unit> {

    protected GameObject unit_image;
    protected UISprite unit_image_sprite;
    protected bool unit_image_visible = true;
    protected float unit_image_y;
    protected GameObject shadow;
    protected UIWidget shadow_widget;
    protected bool shadow_visible = true;

    public Unit unit {
        get { return data; }
        set { data = value; }
    }

    public void Awake() {
        unit_image = GetChild("UnitImage");
        unit_image_sprite = unit_image.GetComponent<UISprite>();
        // With a bottom pivot, vertical squash keeps the character's feet on the shadow.
        unit_image_sprite.pivot = UIWidget.Pivot.Bottom;
        // Stores the resting y, which the hops and the drop-in animation return to.
        unit_image_y = unit_image.transform.localPosition.y;
        shadow = GetChild("Shadow");
        shadow_widget = shadow.GetComponent<UIWidget>();
    }

    public override void Initialize() {
        // The uint cast turns a negative index into a large value, so it fails this check too.
        // Cells past the color count keep their default shadow color.
        if ((uint)index < UnitCell.COLORS.Count) {
            uint color_code = Boo.Lang.Runtime.RuntimeServices.UnboxUInt32(UnitCell.COLORS[(int)index]);
            Color color = color_code.RGB();
            shadow_widget.color = color;
        }
        update(false);
    }

    public void NotifyCongratulations() {
        start_congratulations();
    }

    public void start_congratulations() {
        // A random 0 to 0.5 s start stops neighbouring cells from hopping in sync.
        Invoke("congratulations", UnityEngine.Random.Range(0, 0.5f));
    }

    public void congratulations() {
        // The vertical scale dips to 0.72 and then eases to 0.8. At the same time the y position
        // dips 3, rises 36 and bounces back over 0.55 s in total, and only then does the next hop
        // get scheduled.
        unit_image.TweenSY(0.05f, 0.72f).EaseOutSine().AnimateAndThen(true, () => unit_image.TweenSY(0.1f, 0.8f).EaseInSine());
        unit_image.TweenY(0.05f, unit_image_y - 3).EaseOutSine().AnimateAndThen(true,
                                  () => unit_image.TweenY(0.3f, unit_image_y + 36).EaseInSine().AnimateAndThen(true,
                                                                  () => unit_image.TweenY(0.2f, unit_image_y).EaseOutBounce().AnimateAndThen(true,
                                                                                                  delegate() { start_congratulations(); })));
    }

    public void update(bool animated) {
        // Stays false while the image hides, so the sprite keeps its character until the shrink
        // finishes.
        bool animate_image = true;

        if (unit != null) {
            var delay = 0;
            if (!unit_image_visible) {
                unit_image_visible = true;
                activate(unit_image);

                // Resets the scale to 1 at once, because an earlier hide left it at 0.
                unit_image.TweenS(1.0f, 1.0f).Animate(false);
                unit_image.TweenA(0.3f, 1.0f).FromA(0).Delay(delay).EaseOutSine().Animate(animated);
                // The image drops in from 80 units above its resting y and bounces.
                unit_image.TweenY(0.5f, unit_image_y).FromY(unit_image_y + 80).Delay(delay).EaseOutBounce().Animate(animated);
            }
        } else {
            if (unit_image_visible) {
                unit_image_visible = false;
                unit_image.TweenS(0.4f, 0).FromS(1.0f).EaseInBack().
                    AnimateAndThen(animated, delegate() { deactivate(unit_image); });
                animate_image = false;
            }
        }
        if (unit != null) {
            if (!shadow_visible) {
                shadow_visible = true;
                activate(shadow);
                // The shadow fades in 0.45 s after the image starts to appear.
                shadow.TweenA(0.3f, 1.0f).Delay(0.45f).EaseOutSine().Animate(animated);
            }
        } else if (shadow_visible) {
            shadow_visible = false;
            shadow.TweenA(0.3f, 0.0f).EaseOutSine().AnimateAndThen(animated, delegate() { deactivate(shadow); });
        }

        // The sprite name is "character_" plus the unit name with spaces turned into underscores,
        // e.g. "A B" → "character_A_B".
        if (animate_image)
            unit_image_sprite.spriteName = unit == null ? null : "character_" + unit.name.Replace(" ", "_");
    }

    /// <summary>
    /// Shows the object and, if it has a button, turns touch on as well. deactivate reverses both.
    /// </summary>
    public void activate(GameObject g) {
        MenuMonoBehaviour.SetWidgetActive(g, true);
        var b = g.AsButton();
        if (b != null)
            b.touchEnabled = true;
    }

    public void deactivate(GameObject g) {
        MenuMonoBehaviour.SetWidgetActive(g, false);
        var b = g.AsButton();
        if (b != null)
            b.touchEnabled = false;
    }
}
