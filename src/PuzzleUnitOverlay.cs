/*
 * Overlay that presents one unit: its image, name, comment text and three weapon slots. The caller
 * sets master, useMoving and firstPosition through the chained setters. Prepare then fills the
 * labels and the texture, and resets every slot that has no equipped weapon. show_builtins and
 * hide_builtins animate these parts, and the timings are offset by baseDelay. In moving mode,
 * Update pushes the image with a decaying random force and a damped spring toward destination()
 * until it comes within 0.3 units. Subclasses override comment, baseDelay, random_force and
 * destination.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class PuzzleUnitOverlay : PuzzleOverlayBase {

    public UnitMaster master;
    public bool useMoving = true;
    public Vector3 firstPosition;
    
    protected GameObject unit_image;
    protected UITexture unit_image_texture;
    protected GameObject unit_name;
    protected UILabel unit_name_label;
    protected GameObject unit_comment;
    protected UILabel unit_comment_label;
    /// <summary>
    /// Holds the three slot objects Weapon_0 to Weapon_2. Null entries are skipped wherever the
    /// list is used.
    /// </summary>
    protected List weapons;
    protected float elapsed_time;
    protected Vector3 velocity = Vector3.zero;
    protected Vector3 force = Vector3.zero;
    /// <summary>
    /// Set when the image reaches its destination, after which Update no longer moves it. Nothing
    /// in this class clears it.
    /// </summary>
    protected bool goal;

    public override void Awake() {
        base.Awake();
        unit_image  = GetChild("UnitImage");
        unit_image_texture = unit_image.GetComponent<UITexture>();
        unit_name   = GetChild("UnitName");
        unit_name_label = unit_name.GetComponent<UILabel>();
        unit_comment  = GetChild("UnitComment");
        unit_comment_label = unit_comment.GetComponent<UILabel>();
        weapons = new List(new object[]{GetChild("Weapon_0"), GetChild("Weapon_1"), GetChild("Weapon_2")}, true);
    }

    public virtual string comment {
        get { return master.localizedComment; }
    }

    public override void Prepare() {
        unit_name_label.text = master.localizedName;
        unit_comment_label.text = comment;
        unit_image_texture.mainTexture = master == null ? null : (Texture)MenuMonoBehaviour.LoadCharacterTexture(master.name);
        // Player.weapons is looked up by the master's name. The "as" cast yields null when the
        // entry is not a List.
        var _weapons = Player.weapons[master.name] as List;
        for (var i = 0; i < weapons.Count; i++) {
            var weapon = weapons[i] as GameObject;
            if (weapon == null) continue;
            // A slot counts as empty when there is no list, when its index is past the list's end,
            // or when its value is ≤ 0. Empty slots get the "mark_equip_base" sprite. For example,
            // the list [2, 0] leaves slot 0 as it is and resets slots 1 and 2.
            if (((_weapons != null && i < _weapons.Count) ? (int)_weapons[i] : 0) <= 0) {
                weapon.GetComponent<UISprite>().spriteName = "mark_equip_base";
            }
        }
    }

    public virtual float baseDelay {
        get {
            return 0.5f;
        }
    }

    /// <summary>
    /// The title follows the background by 0.3 s.
    /// </summary>
    public override float titleDelay {
        get {
            return baseDelay + 0.3f;
        }
    }

    public override float backgroundDelay {
        get {
            return baseDelay;
        }
    }

    public override void show_builtins(bool animated) {
        base.show_builtins(animated);
        // In moving mode the image starts at firstPosition with a fresh random push, and its
        // rotation tweens to 0 from RandomAbs(405, 450). Otherwise it is placed directly at its
        // destination.
        if (useMoving) {
            force = random_force();
            unit_image.transform.localPosition = firstPosition;
            EaseOutBack(FromR(TweenR(unit_image, 0.8f, 0), RandomAbs(405, 450))).Animate(animated);
        }
        else unit_image.transform.localPosition = destination();
        // In both modes the image grows from zero scale.
        unit_image.transform.localScale = Vector3.zero;
        EaseOutBack(FromS(TweenS(unit_image, 0.4f, 1.0f), 0)).Animate(animated);
        EaseOutSine(FromA(TweenA(unit_name, 0.4f, 1.0f), 0).Delay(baseDelay + 0.32f)).Animate(animated);
        // The name rises 20 units into its layout position while it fades in.
        EaseInOutSine(FromY(TweenY(unit_name, 0.4f, unit_name.transform.localPosition.y), unit_name.transform.localPosition.y - 20).Delay(baseDelay + 0.32f)).Animate(animated);
        EaseOutSine(FromA(TweenA(unit_comment, 0.4f, 1.0f), 0).Delay(baseDelay + 0.33f)).Animate(animated);
        foreach (GameObject weapon in weapons) {
            if (weapon == null) continue;
            EaseOutSine(FromA(TweenA(weapon, 0.4f, 1.0f), 0).Delay(baseDelay + 0.45f)).Animate(animated);
        }
    }

    public override void hide_builtins(bool animated) {
        base.hide_builtins(animated);
        EaseInBack(TweenS(unit_image, 0.3f, 0)).Animate(animated);
        EaseOutSine(FromA(TweenA(unit_name, 0.3f, 0), 1.0f).Delay(0.04f)).Animate(animated);
        EaseOutSine(FromA(TweenA(unit_comment, 0.3f, 0), 1.0f).Delay(0.06f)).Animate(animated);
        foreach (GameObject weapon in weapons) {
            if (weapon == null) continue;
            EaseOutSine(FromA(TweenA(weapon, 0.3f, 0), 1.0f).Delay(0.06f)).Animate(animated);
        }
    }

    /// <summary>
    /// Returns a push in a random direction with a magnitude of 40 to 90 units.
    /// </summary>
    public virtual Vector3 random_force() {
        float angle = UnityEngine.Random.Range(0, Mathf.PI * 2.0f);
        float speed = UnityEngine.Random.Range(40.0f, 90.0f);
        var vx = speed * Mathf.Cos(angle);
        var vy = speed * Mathf.Sin(angle);
        return new Vector3(vx, vy, 0);
    }

    public override void Update() {
        float deltaTime = Time.deltaTime;
        // The clock keeps advancing even after goal is reached.
        elapsed_time += deltaTime;

        if (goal) return;
        
        Vector3 p = destination();
        Vector3 dp = Vector3.zero;

        dp += force;
        // The push decays per frame, not per second, e.g. 60 → 42 → 29.4, so it is a short initial
        // kick.
        force *= 0.7f;

        // Velocity moves toward 15% of the remaining offset, with a blend factor of 9·deltaTime.
        // Example: 100 units away, velocity 0 and 1/60 s per frame give a target of 15 and a new
        // velocity of 15 × 0.15 = 2.25.
        velocity += ((p - unit_image.transform.localPosition) * 0.15f - velocity) * 0.3f * 30.0f * deltaTime;
        dp += velocity;

        unit_image.transform.localPosition += dp;
        // Within 0.3 units the image snaps exactly onto the target, and the motion stops for good.
        if ((p - unit_image.transform.localPosition).magnitude < 0.3f) {
            goal = true;
            unit_image.transform.localPosition = p;
        }
    }

    public virtual Vector3 destination() {
        return new Vector3(-152, 97, 0);
    }
    
    public PuzzleUnitOverlay Master(UnitMaster m) {
        master = m;
        return this;
    }
    
    public PuzzleUnitOverlay UseMoving(bool m) {
        useMoving = m;
        return this;
    }
    
    public PuzzleUnitOverlay FirstPosition(Vector3 fp) {
        firstPosition = fp;
        return this;
    }
}
