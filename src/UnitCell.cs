/*
 * Drives the widgets of one unit slot in a grid. Awake caches the child widgets, and Update then
 * refreshes the level text, experience bar, cool-down overlay, skill button and power label each
 * frame from the held unit. Each part has a visibility flag, so show and hide tweens run only when
 * its state changes. The Notify methods change the unit or the replace mode and then call update
 * to apply these transitions. update_exp_meter grows the bar, and on a level change it pauses
 * itself and opens a level-up overlay fed by the stats saved in remember_status. Clicks go to one
 * of three external callbacks, chosen by the replace mode.
 */
using System.Text;
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class UnitCell : GridCell<Unit> {

	/// <summary>
	/// Initialize picks a color from this list by the cell's index. A cell whose index is at or
	/// past the list's count keeps its current experience bar and shadow colors.
	/// </summary>
	public static System.Collections.Generic.List<uint> COLORS = new uint[] {
		0x4A9FA7, 0x175D60, 0xECE632,
	}.ToList();

	protected GameObject skill_fire_prefab;
	
	/// <summary>
	/// All visibility flags start true, so the first update or dismiss call on an empty cell runs
	/// each hide branch once. With a unit present, nothing is re-shown at first.
	/// </summary>
	protected GameObject unit_image;
	protected UISprite unit_image_sprite;
	protected bool unit_image_visible = true;
	/// <summary>
	/// Resting local y, recorded so the drop-in tween in update always lands back at the same
	/// height.
	/// </summary>
	protected float unit_image_y;
	
	protected GameObject exp_meter;
	protected UIWidget exp_meter_widget;
	protected GameObject exp_meter_background;
	protected bool exp_meter_visible = true;
	/// <summary>
	/// Turned off while the level-up overlay is open. It blocks update_exp_meter until the
	/// overlay's close handler turns it back on.
	/// </summary>
	protected bool exp_meter_updatable = true;
	
	protected GameObject level;
	protected UILabel level_label;
	protected bool level_visible = true;
	
	protected GameObject shadow;
	protected UIWidget shadow_widget;
	protected bool shadow_visible = true;
	
	protected bool is_replacing;
	protected bool is_replace_selectable;
	protected GameObject replace;
	protected bool replace_visible = true;
	
	protected GameObject cool_down;
	protected UILabel cool_down_label;
	protected GameObject cool_down_frame;
	protected GameObject cool_down_fill;
	protected UISprite cool_down_fill_sprite;
	protected bool cool_down_visible = true;
	
	protected GameObject skill_name;
	protected UILabel skill_name_label;
	protected bool skill_name_visible = true;
	
	protected GameObject use_skill;
	protected GameObject use_skill_label;
	protected GameObject use_skill_lightning;
	protected UILabel use_skill_lightning_label;
	protected bool use_skill_visible = true;
	
	protected GameObject power;
	protected GameObject power_mark;
	protected GameObject power_label_g;
	protected UILabel power_label;
	protected bool power_visible = true;
	
	/// <summary>
	/// Snapshot taken by remember_status. update_exp_meter compares cur_lv with the unit's level to
	/// detect a level-up, and passes all three to the overlay as the previous values.
	/// </summary>
	protected int cur_lv;
	protected float cur_atk;
	protected int cur_cooldown;
	
	public Unit unit { get { return data; } set { data = value; } }

	public void Awake() {
		skill_fire_prefab = (GameObject)Resources.Load("menu/prefab/WindFire");
		
		unit_image = GetChild("UnitImage");
		unit_image_sprite = unit_image.GetComponent<UISprite>();
		// A bottom pivot puts the sprite's lower edge at the transform origin, so the scale tweens
		// grow and shrink it from its base.
		unit_image_sprite.pivot = UIWidget.Pivot.Bottom;
		unit_image_y = unit_image.transform.localPosition.y;
		
		exp_meter = GetChild("EXPMeter");
		// The bar's x scale is its fill fraction from 0 to 1, and it starts empty.
		exp_meter.transform.localScale = exp_meter.transform.localScale.With(x: 0);
		exp_meter_widget = exp_meter.GetComponent<UIWidget>();
		exp_meter_background = GetChild("EXPMeterBackground");
		
		level = GetChild("Level");
		level_label = level.GetComponent<UILabel>();
		
		shadow = GetChild("Shadow");
		shadow_widget = shadow.GetComponent<UIWidget>();
		
		replace = GetChild("Replace");
		
		cool_down = GetChild("CoolDown");
		cool_down_label = cool_down.GetComponent<UILabel>();
		cool_down_frame = GetChild("CoolDownFrame");
		cool_down_fill = GetChild("CoolDownFill");
		cool_down_fill_sprite = cool_down_fill.GetComponent<UISprite>();
		
		skill_name = GetChild("SkillName");
		skill_name_label = skill_name.GetChild("Label").GetComponent<UILabel>();
		
		use_skill = GetChild("UseSkill");
		use_skill_label = use_skill.GetChild("Label");
		use_skill_lightning = use_skill.GetChild("Lightning");
		use_skill_lightning_label = use_skill_lightning.GetChild("Label").GetComponent<UILabel>();
		
		power = GetChild("Power");
		power_label_g = power.GetChild("Label");
		power_label = power_label_g.GetComponent<UILabel>();
		power_mark = power.GetChild("Mark");
	}

	public void Start() {
		use_skill_label.GetComponent<UILabel>().text = I18NModule._("Use Skill");
		
		// The flags start true, so each dismiss runs here and hides its part at once.
		dismiss_cool_down(false);
		dismiss_skill_name(false);
		dismiss_use_skill(false);
	}
	
	public void Update() {
		if (unit != null)
			level_label.text = unit.isLevelMax ? "Lv.Max" : new StringBuilder("Lv.").Append(unit.lv).ToString();
		else
			level_label.text = string.Empty;
		
		// update_exp_meter reads unit directly, so it is only called when a unit is present.
		if (unit != null)
			update_exp_meter(animated: true);
		
		if (unit != null) {
			float fillAmount;
			// While a cool-down is counting, the overlay fades in and the image is tinted grey.
			// ColorButton's color change is switched off during this and back on when the count
			// reaches zero.
			if (unit.coolDownCount > 0) {
				if (!cool_down_visible) {
					cool_down_visible = true;
					SetWidgetActive(cool_down, true);
					SetWidgetActive(cool_down_frame, true);
					SetWidgetActive(cool_down_fill, true);
					cool_down_fill_sprite.fillAmount = 0;
					
					cool_down.TweenA(dur: 0.4f, to: 1f).FromA(0).Delay(0.25f).EaseInOutSine();
					cool_down_frame.TweenA(dur: 0.4f, to: 1f).FromA(0).Delay(0.25f).EaseInOutSine();
					cool_down_fill.TweenA(dur: 0.4f, to: 1f).FromA(0).Delay(0.25f).EaseInOutSine();
					
					unit_image.GetComponent<ColorButton>().colorChangeEnabled = false;
					unit_image.TweenCA(dur: 0.4f, to: MenuMonoBehaviour.RGBA(0x888888u, 1f)).Delay(0.25f).EaseInOutSine();
				}
				
				cool_down_label.text = new StringBuilder().Append(unit.coolDownCount).ToString();
				// The cast makes this float division. With coolDown 5 and a count of 2, the target
				// fill is 1 - 2/5 = 0.6.
				fillAmount = 1f - (float)unit.coolDownCount / unit.master.coolDown;
			} else {
				if (cool_down_visible) {
					cool_down_visible = false;
					cool_down_label.text = "0";
					
					// Hiding waits 0.6s where showing waits 0.25s.
					cool_down.TweenA(dur: 0.3f, to: 0).FromA(1f).Delay(0.6f).EaseInOutSine().AnimateAndThen(true, delegate { SetWidgetActive(cool_down, false); });
					cool_down_frame.TweenA(dur: 0.3f, to: 0).FromA(1f).Delay(0.6f).EaseInOutSine().AnimateAndThen(true, delegate { SetWidgetActive(cool_down_frame, false); });
					cool_down_fill.TweenA(dur: 0.3f, to: 0).FromA(1f).Delay(0.6f).EaseInOutSine().AnimateAndThen(true, delegate { SetWidgetActive(cool_down_fill, false); });
					
					unit_image.GetComponent<ColorButton>().colorChangeEnabled = true;
					unit_image.TweenC(dur: 0.3f, to: MenuMonoBehaviour.RGB(0xFFFFFFu)).Delay(0.6f).EaseInOutSine();
				}
				
				fillAmount = 1f;
			}
			
			// The fill eases toward its target by 6 * deltaTime of the remaining gap each frame,
			// and snaps once within 0.01. At 60 fps a gap of 0.4 closes by 0.04 in one frame.
			var diff = fillAmount - cool_down_fill_sprite.fillAmount;
			if (Mathf.Abs(diff) > 0.01f)
				cool_down_fill_sprite.fillAmount += diff * 6.0f * Time.deltaTime;
			else
				cool_down_fill_sprite.fillAmount = fillAmount;
		}
		
		if (unit != null) {
			// Use Skill pops in only when the unit can use its skill, UnitSkill reports it active,
			// and no replace is in progress. Otherwise it scales away.
			if (unit.canUseSkill && UnitSkill.IsActive(unit) && !is_replacing) {
				if (!use_skill_visible) {
					use_skill_visible = true;
					use_skill.GetComponent<UseSkill>().Reset();
					use_skill
						.TweenS(dur: 0.4f, to: 1f).FromS(0).Delay(0.6f)
						.EaseOutBack();
				}
			} else
				dismiss_use_skill(true);
		}
		
		if (unit != null) {
			// The attack value is cut to one decimal. For example, atk 0.1234 becomes (int)123.4 =
			// 123, then 123 / 10 = 12.3.
			power_label.text = I18NModule._("+%0%", new object[] { new StringBuilder().Append((int)(unit.atk * 1000) / 10f).ToString() });
			
			var labelWidth = power_label.printedSize.x;
			// The mark and label are laid out as one row centered on x = 0. With a label width of
			// 50, markWidth is 74 and markLeft is -37 + 13 = -24, then labelLeft is -24 + 11 + 25
			// = 12. The row therefore spans -37 to 37.
			var markWidth = labelWidth + 26 - 2;
			var markLeft = -markWidth / 2 + 13;
			power_mark.transform.localPosition = power_mark.transform.localPosition.With(x: markLeft);
			
			var labelLeft = power_mark.transform.localPosition.x + 13 - 2 + labelWidth / 2;
			power_label_g.transform.localPosition = power_label_g.transform.localPosition.With(x: labelLeft);
		}
	}

	/// <summary>
	/// Guarded by its flag, so repeated calls do nothing. Unlike the hide in Update, this runs with
	/// no delay, and it also restores the white tint and color changes.
	/// </summary>
	public void dismiss_cool_down(bool animated) {
		if (cool_down_visible) {
			cool_down_visible = false;
			cool_down.TweenA(dur: 0.3f, to: 0).FromA(1f).EaseInOutSine().AnimateAndThen(animated, delegate { SetWidgetActive(cool_down, false); });
			cool_down_frame.TweenA(dur: 0.3f, to: 0).FromA(1f).EaseInOutSine().AnimateAndThen(animated, delegate { SetWidgetActive(cool_down_frame, false); });
			cool_down_fill.TweenA(dur: 0.3f, to: 0).FromA(1f).EaseInOutSine().AnimateAndThen(animated, delegate { SetWidgetActive(cool_down_fill, false); });
			
			unit_image.GetComponent<ColorButton>().colorChangeEnabled = true;
			unit_image.TweenC(dur: 0.3f, to: MenuMonoBehaviour.RGB(0xFFFFFFu)).EaseInOutSine().Animate(animated);
		}
	}

	public void dismiss_skill_name(bool animated) {
		if (skill_name_visible) {
			skill_name_visible = false;
			skill_name.TweenA(dur: 0.4f, to: 0).FromA(1f).EaseInOutSine().AnimateAndThen(animated, delegate { SetWidgetActive(skill_name, false); });
		}
	}
	
	/// <summary>
	/// Only scales the button to zero. The object is not deactivated, and Update re-shows it with a
	/// fresh Reset.
	/// </summary>
	public void dismiss_use_skill(bool animated) {
		if (use_skill_visible) {
			use_skill_visible = false;
			use_skill.TweenS(dur: 0.4f, to: 0).FromS(1f).EaseInBack().Animate(animated);
		}
	}

	/// <summary>
	/// Wires the image and Replace buttons to the click routers and applies the index color. It
	/// then syncs the widgets to the current unit without animation, setting the bar straight to
	/// the unit's experience.
	/// </summary>
	public override void Initialize() {
		unit_image
			.AsButton()
			.clickHandler = () => unit_click_handler();
		
		replace
			.AsButton()
			.clickHandler = () => replace_click_handler();
		
		replace
			.AsButton()
			.se = "menu_done";
		
		if ((int)index < COLORS.Count) {
			var color = MenuMonoBehaviour.RGB(COLORS[(int)index]);
			exp_meter_widget.color = color;
			shadow_widget.color = color;
		}
		
		update(animated: false);
		
		if (unit != null)
			update_exp_meter(animated: false);
	}

	/// <summary>
	/// First clearing the unit and hiding everything at once resets the visibility flags. This
	/// makes the new unit replay its entry animations even if a unit was already shown.
	/// update_exp_meter(false) then takes a fresh stats snapshot, so the new unit's level never
	/// triggers a level-up overlay.
	/// </summary>
	public void NotifyUnitAdded(Unit u) {
		unit = null;
		update(animated: false);
		dismiss_cool_down(false);
		dismiss_skill_name(false);
		dismiss_use_skill(false);
		unit = u;
		
		update_exp_meter(animated: false);
		update(animated: true);
	}
	
	public void NotifyUnitRemoved() {
		// The skill name is hidden instantly, while the other parts fade or shrink out.
		unit = null;
		update(animated: true);
		dismiss_cool_down(true);
		dismiss_skill_name(false);
		dismiss_use_skill(true);
	}

	/// <summary>
	/// Once the first scale tween ends, the optional fire effect is spawned as a child of this
	/// cell, 68 units above its origin. The chained tweens then settle the image back at scale 1.
	/// </summary>
	public void NotifyUnitInvokedSkill(bool with_fire) {
		unit_image
			.TweenS(dur: 0.1f, 1.2f, then: 0.8f).EaseOutExpo()
			.AnimateAndThen(
				true,
				delegate {
					if (with_fire) {
						var fire = (GameObject)Instantiate(skill_fire_prefab);
						fire.transform.parent = transform;
						fire.transform.localPosition = new Vector3(0, 68, 0);
						fire.transform.localScale = Vector3.one;
					}
					
					unit_image.TweenS(dur: 0.18f, 0.75f, then: 1.25f).EaseInSine()
						.AnimateAndThen(animated: true, then: () => unit_image.TweenS(dur: 0.2f, to: 1f).EaseOutBack());
				}
			);
	}

	public void NotifyUnitReplaceBegan(bool selectable) {
		is_replacing = true;
		is_replace_selectable = selectable;
		update(animated: true);
	}
	
	public void NotifyUnitReplaceEnd() {
		is_replacing = false;
		update(animated: true);
	}

	public void update(bool animated) {
		// Goes false only when the image starts its shrink-out. The sprite name is then left
		// unchanged, so the old character stays visible while it shrinks.
		var flag = true;
		
		if (unit != null) {
			if (!unit_image_visible) {
				unit_image_visible = true;
				activate(unit_image);
				// Scale is reset to 1 at once, because the hide tween leaves it at 0.
				unit_image.TweenS(dur: 1f, 1f).Animate(false);
				unit_image.TweenA(dur: 0.3f, 1f).FromA(0).EaseOutSine().Delay(0).Animate(animated);
				// The image drops in from 80 units above its resting y with a bounce.
				unit_image.TweenY(dur: 0.5f, to: unit_image_y).FromY(unit_image_y+80).EaseOutBounce().Delay(0).Animate(animated);
			}
		} else {
			if (unit_image_visible) {
				unit_image_visible = false;
				unit_image
					.TweenS(dur: 0.4f, to: 0).FromS(1f).EaseInBack()
					.AnimateAndThen(animated, () => deactivate(unit_image));
				
				flag = false;
			}
		}
		
		if (unit != null) {
			if (!exp_meter_visible) {
				exp_meter_visible = true;
				activate(exp_meter);
				activate(exp_meter_background);
				exp_meter.TweenA(dur: 0.3f, 1f).EaseOutSine().Animate(animated);
				exp_meter_background.TweenA(dur: 0.3f, 1f).EaseOutSine().Animate(animated);
			}
			
			if (!level_visible) {
				level_visible = true;
				activate(level);
				level.TweenA(dur: 0.3f, 1f).EaseOutSine().Animate(animated);
			}
		} else {
			if (level_visible) {
				level_visible = false;
				level.TweenA(dur: 0.3f, 0).EaseOutSine().AnimateAndThen(animated, () => deactivate(level));
			}
			
			if (exp_meter_visible) {
				exp_meter_visible = false;
				exp_meter.TweenA(dur: 0.3f, 0).EaseOutSine().AnimateAndThen(animated, () => deactivate(exp_meter));
				exp_meter_background.TweenA(dur: 0.3f, 0).EaseOutSine().AnimateAndThen(animated, () => deactivate(exp_meter_background));
			}
		}
		
		// The shadow also shows on an empty cell during a replace.
		if (is_replacing || unit != null) {
			if (!shadow_visible) {
				shadow_visible = true;
				activate(shadow);
				shadow.TweenA(dur: 0.3f, 1f).EaseOutSine().Delay(0.45f).Animate(animated);
			}
		} else if (shadow_visible) {
			shadow_visible = false;
			shadow.TweenA(dur: 0.3f, 0).EaseOutSine().AnimateAndThen(animated, () => deactivate(shadow));
		}
		
		if (is_replacing && is_replace_selectable) {
			if (!replace_visible) {
				replace_visible = true;
				activate(replace);
				replace.TweenA(dur: 0.1f, 1f).Animate(false);
				replace.TweenS(dur: 0.3f, 1f).FromS(0).Delay(0.7f);
			}
		} else if (replace_visible) {
			replace_visible = false;
			replace.TweenA(dur: 0.3f, 0).EaseOutSine().AnimateAndThen(animated, () => deactivate(replace));
		}
		
		// A positive skill cost raises the Use Skill label by 8 and shows the lightning cost, for
		// example "x3" for a cost of 3. Otherwise the label sits centered and the lightning is
		// hidden.
		if (unit != null && unit.master.skillCost > 0) {
			var e = use_skill_label.transform.localPosition.With(y: 8);
			use_skill_label.transform.localPosition = e;
			SetWidgetActive(use_skill_lightning, true);
			use_skill_lightning_label.text = I18NModule._("x%0", new object[] { new StringBuilder().Append(unit.master.skillCost).ToString() });
		} else {
			var e = use_skill_label.transform.localPosition.With(y: 0);
			use_skill_label.transform.localPosition = e;
			SetWidgetActive(use_skill_lightning, false);
		}
		
		// The power label is hidden during a replace.
		if (unit != null && !is_replacing) {
			if (!power_visible) {
				power_visible = true;
				activate(power);
				power.TweenA(dur: 0.3f, 1f).EaseOutSine().Delay(0.45f).Animate(animated);
			}
		} else if (power_visible) {
			power_visible = false;
			power.TweenA(dur: 0.3f, 0).EaseOutSine().AnimateAndThen(animated, () => deactivate(power));
		}
		
		if (flag)
			unit_image_sprite.spriteName = unit == null ? null : "character_"+unit.name.Replace(" ", "_");
	}

	/// <summary>
	/// unit must be non-null here. In animated mode, each call moves the bar toward its target by
	/// 3.2 * deltaTime of the gap and returns. The target is the unit's expScale, or 1 when the
	/// level changed since the last snapshot.
	/// </summary>
	public void update_exp_meter(bool animated) {
		if (exp_meter_updatable) {
			if (animated) {
				if (cur_lv != unit.lv || Mathf.Abs(unit.expScale - exp_meter.transform.localScale.x) >= 0.001) {
					var scale = cur_lv == unit.lv ? unit.expScale : 1f;
					var d = exp_meter.transform.localScale.x + (scale - exp_meter.transform.localScale.x) * 3.2f * Time.deltaTime;
					exp_meter.transform.localScale = exp_meter.transform.localScale.With(x: d);
					
					// Once the bar is nearly full after a level change, it is locked at 1 and the
					// overlay opens from the image position, converted to root space and raised by
					// 72. Closing the overlay takes a new snapshot, empties the bar and unlocks
					// it, so later frames grow it to the new expScale.
					if (cur_lv != unit.lv && exp_meter.transform.localScale.x >= 0.99f) {
						exp_meter.transform.localScale = exp_meter.transform.localScale.With(x: 1f);
						exp_meter_updatable = false;
						
						var position = unit_image.transform.TransformPoint(Vector3.zero);
						position = transform.GetComponent<UIWidget>().root.transform.InverseTransformPoint(position) + new Vector3(0, 72, 0);
						
						MenuMonoBehaviour
							.PresentPuzzleOverlay<PuzzleUnitLevelupOverlay>(o => o
								.PrevLv(cur_lv)
								.PrevAtk(cur_atk)
								.PrevCoolDown(cur_cooldown)
								.Unit(unit)
								.Master(unit.master)
								.FirstPosition(position)
							)
							.closeHandler = delegate {
								remember_status();
								
								float scaleX = 0;
								Vector3 localScale = exp_meter.transform.localScale;
								localScale.x = scaleX;
								exp_meter.transform.localScale = localScale;
								
								exp_meter_updatable = true;
							};
					}
					return;
				}
			}
			
			// Reached when not animated, or when no level was gained and the bar is already within
			// 0.001 of expScale. The baseline is refreshed and the bar jumps straight to its value.
			remember_status();
			var scaleX = unit.expScale;
			var localScale = exp_meter.transform.localScale;
			localScale.x = scaleX;
			exp_meter.transform.localScale = localScale;
		}
	}
	
	/// <summary>
	/// The stored values are the baseline for detecting and presenting the next level-up.
	/// </summary>
	public void remember_status() {
		cur_lv = unit.lv;
		cur_atk = unit.atk;
		cur_cooldown = unit.maxCoolDownCount;
	}
	
	/// <summary>
	/// Paired with deactivate: showing a widget also makes its button touchable, if it has one.
	/// </summary>
	public void activate(GameObject g) {
		SetWidgetActive(g, true);
		var btn = g.AsButton();
		if (btn != null)
			btn.touchEnabled = true;
	}
	
	public void deactivate(GameObject g) {
		SetWidgetActive(g, false);
		var btn = g.AsButton();
		if (btn != null)
			btn.touchEnabled = false;
	}

	public Action<UnitCell> infoClickHandler;
	public Action<UnitCell> skillClickHandler;
	public Action<UnitCell> replaceClickHandler;
	
	/// <summary>
	/// In replace mode a tap on the image selects the cell for replacement, and otherwise it
	/// requests the skill. An unset callback is ignored.
	/// </summary>
	public void unit_click_handler() {
		if (is_replacing)
			replaceClickHandler?.Invoke(this);
		else
			skillClickHandler?.Invoke(this);
	}
	
	/// <summary>
	/// The Replace button does nothing outside replace mode.
	/// </summary>
	public void replace_click_handler() {
		if (is_replacing)
			replaceClickHandler?.Invoke(this);
	}
}
