/*
 * Level-up variant of the unit overlay. The caller sets the unit and its previous level, attack
 * and cooldown through the chained setters before Prepare runs, because Prepare compares those
 * stored values with the unit's current ones to build the "Lv.a → Lv.b" line and the change lines.
 * When shown, the level and description slide in from opposite sides, the share button fades in
 * and the close button reads "OK". A self-rescheduling Invoke loop then keeps spawning fireworks.
 * Because the push is zero and the destination is lower, the unit image only springs toward its
 * target.
 */
using System;
using UnityEngine;

[Serializable]
public class PuzzleUnitLevelupOverlay : PuzzleUnitOverlay {

    public Unit unit;
    public int prevLv;
    public float prevAtk;
    public int prevCoolDown;

    protected GameObject fireworks_prefab;
    protected GameObject level;
    protected UILabel level_label;
    protected GameObject description;
    protected UILabel description_label;

    protected GameObject share;

    public override void Awake() {
        base.Awake();

        fireworks_prefab = (GameObject)Resources.Load("menu/prefab/PuzzleCongratulationsFireworks");

        level   = GetChild("Level");
        level_label = level.GetComponent<UILabel>();
        description = GetChild("Description");
        description_label = description.GetComponent<UILabel>();

        share = GetChild("Share");

        share.AsButton().clickHandler = share_click_handler;
    }

    public override string comment {
        // Adds a status block under the base comment. The attack value is treated as a fraction
        // and truncated to one decimal of a percent, e.g. atk 0.12345 → 123 → "12.3%".
        get { return base.comment + "\n\nStatus:\nLevel " + unit.lv + "\nAttack " + (((int)(unit.atk * 1000)) / 10.0f) + "%\nEXP " + unit.exp + "/" + unit.maxExp; }
    }

    public override void Prepare() {
        base.Prepare();
        title.GetComponent<UILabel>().text = @"LEVEL UP!";

        level_label.text = "Lv." + prevLv + " → Lv." + unit.lv;

        string message = string.Empty;
        // The attack line appears only when the value changed. Its gain is rounded rather than
        // truncated, e.g. 0.155 − 0.12 = 0.035 → 35 → "+3.5%", so float error such as 34.9999
        // still prints 3.5.
        if (unit.atk != prevAtk) {
            message += "attack +" + (((int)(Mathf.Round((unit.atk - prevAtk) * 1000))) / 10.0f) + "%";
        }
        // Reports the reduction as previous minus current, e.g. 5 → 4 prints "cooldown -1". A
        // newline is added only when an attack line already exists. If neither value changed, the
        // description is empty.
        if (unit.maxCoolDownCount != prevCoolDown) {
            if (message != string.Empty) message += "\n";
            message += "cooldown -" + (prevCoolDown - unit.maxCoolDownCount);
        }
        description_label.text = message;
    }

    /// <summary>
    /// The base class derives its timings from this value, so here the background starts at 0.2 s
    /// and the title at 0.5 s, instead of 0.5 s and 0.8 s.
    /// </summary>
    public override float baseDelay {
        get {
            return 0.2f;
        }
    }

    public override void show_children(bool animated) {
        // Level and description both tween to x 0, from −640 and +640 respectively, starting 0.02
        // s apart.
        EaseOutCubic(FromX(TweenX(level, 0.4f, 0), -640)).Delay(0.42f).Animate(animated);
        EaseOutCubic(FromX(TweenX(description, 0.4f, 0), 640)).Delay(0.44f).Animate(animated);
        EaseOutSine(FromA(TweenA(share, 0.4f, 1.0f), 0)).Delay(0.8f).Animate(animated);

        show_close(animated, 0.75f).LabelText(I18NModule._("OK"));
        // The first burst comes 1.1 to 1.6 s after showing: the 1.0 s passed here, plus 0.1 s,
        // plus a random 0 to 0.5 s.
        start_fireworks(1.0f);

        SoundEffector.Play("god_lvup_done");
    }

    public override void hide_children(bool animated) {
        EaseOutSine(FromA(TweenA(level, 0.3f, 0), 1.0f)).Delay(0.02f).Animate(animated);
        EaseOutSine(FromA(TweenA(description, 0.3f, 0), 1.0f)).Delay(0.03f).Animate(animated);
        EaseOutSine(FromA(TweenA(share, 0.3f, 0), 1.0f)).Delay(0.07f).Animate(animated);
        hide_close(animated, 0.05f);
    }

    /// <summary>
    /// A zero push means the image moves only through the base class's spring motion in Update.
    /// </summary>
    public override Vector3 random_force() {
        return Vector3.zero;
    }
  
    public override Vector3 destination() {
        // The target sits lower than the base overlay's (y −163 instead of 97), which makes room
        // for the level and description rows.
        return new Vector3(-152, -163, 0);
    }

    public void share_click_handler() {
        // The master's localized name is passed as the argument for the %0 placeholder in the
        // share text.
        Share(I18NModule._("Checkout my %0 in @playMUJO! #mujo", new object[] { master.localizedName }));
    }

    public void start_fireworks() {
        start_fireworks(0);
    }

    public void start_fireworks(float delay) {
        // Schedules make_fireworks by name after the given delay plus 0.1 s and a random 0 to 0.5
        // s.
        Invoke("make_fireworks", delay + 0.1f + UnityEngine.Random.Range(0, 0.5f));
    }
    
    public void make_fireworks() {
        // Each call fires two bursts. Each burst takes, with even odds, a random entry of
        // UnitCell.COLORS or one fixed color.
        for (int i = 0; i < 2; i++) {
            Color color;
            if (UnityEngine.Random.Range(0, 2.0f) < 1) {
                var colors = UnitCell.COLORS;
                color = Boo.Lang.Runtime.RuntimeServices.UnboxUInt32(colors[UnityEngine.Random.Range(0, colors.Count)]).RGB();
            } else {
                color = 0xEEE8D6u.RGB();
            }
            // Particle count per burst is the floor of a random 8 to 16, and the angle step is 2π
            // divided by that count.
            float max    = Mathf.Floor(UnityEngine.Random.Range(8.0f, 16.0f));
            float origin_x = UnityEngine.Random.Range(-300.0f, 300.0f);
            float origin_y = UnityEngine.Random.Range(-100.0f, 400.0f);
            float div    = UnityEngine.Random.Range( 12.0f,  24.0f);
            float speed  = UnityEngine.Random.Range(300.0f, 600.0f);
            float time   = UnityEngine.Random.Range(0.2f, 0.4f);
            for (int j = 0; j < max; j++) {
                float angle = Mathf.PI * 2.0f / max * j;
                // The start point accumulates: each particle starts div units along its own angle
                // from the previous particle's start. The starts therefore trace a closed polygon
                // of side div, not a circle around the origin.
                origin_x += div * Mathf.Cos(angle);
                origin_y += div * Mathf.Sin(angle);
                var vx = speed * Mathf.Cos(angle);
                var vy = speed * Mathf.Sin(angle);
                // Each particle is a new instance of the prefab loaded in Awake, placed under this
                // overlay's transform and given its start point, outward velocity, lifetime and
                // color.
                var fw = (GameObject)Instantiate(fireworks_prefab);
                fw.transform.parent = transform;
                fw.GetComponent<PuzzleCongratulationsFireworks>().Initialize(
                    new Vector3(origin_x, origin_y, 0),
                    new Vector3(vx, vy, 0),
                    time, color);
            }
        }
        // Reschedules itself, so bursts repeat with 0.1 to 0.6 s gaps. Nothing in this class
        // cancels the loop.
        start_fireworks();
    }
    
    /// <summary>
    /// The fluent setters return this, so they can be chained. All four values must be set before
    /// Prepare and comment read them.
    /// </summary>
    public PuzzleUnitLevelupOverlay Unit(Unit u) {
        unit = u;
        return this;
    }
    
    public PuzzleUnitLevelupOverlay PrevLv(int l) {
        prevLv = l;
        return this;
    }
    
    public PuzzleUnitLevelupOverlay PrevAtk(float a) {
        prevAtk = a;
        return this;
    }
    
    public PuzzleUnitLevelupOverlay PrevCoolDown(int c) {
        prevCoolDown = c;
        return this;
    }
}
