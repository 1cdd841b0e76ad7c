/*
 * Presents a newly acquired god and lets the player put it in a unit slot. When slots are full, it
 * shows a "choose a place" banner and a decline button. Slot clicks from the scene's UnitLayer are
 * then routed to unit_replace_click_handler. Otherwise the continue button drops the god into the
 * first empty slot. For an occupied slot, unit_replace_click_handler spawns temporary Change,
 * Detail and cancel buttons, and each of them tears all the buttons down before its follow-up
 * runs. Placement always goes through place_at, which updates Player first and then notifies the
 * layer.
 */
using System;
using Boo.Lang;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class PuzzleNewUnitOverlay : PuzzleUnitOverlay
{
	protected UnitLayer unit_layer;
	protected UnityEngine.GameObject share;
	protected UnityEngine.GameObject choose_a_place;
	protected UILabel choose_a_place_label;
	protected UnityEngine.GameObject choose_a_place_ll;
	protected UnityEngine.GameObject choose_a_place_rl;
	protected bool choose_a_place_visible;
	protected UnityEngine.GameObject lightning_cancel_prefab;
	protected UnityEngine.GameObject change_confirm_prefab;
	protected UnityEngine.GameObject use_skill_cancel_prefab;
	protected UnityEngine.GameObject open_detail_prefab;
	public PuzzleNewUnitOverlay()
	{
	}

	public override void Awake()
	{
		PuzzleNewUnitOverlay self = this;
		base.Awake();
		// unit_layer stays null when no object named UnitLayer exists. show_children,
		// hide_children and place_at check for that before using it.
		UnityEngine.GameObject ul = UnityEngine.GameObject.Find("UnitLayer");
		if ( ul != null )
		{
			unit_layer = ul.GetComponent("UnitLayer") as UnitLayer;
		}
		share = self.GetChild("Share");
		MenuMonoBehaviour.AsButton(share).clickHandler = share_click_handler;
		choose_a_place = self.GetChild("ChooseAPlace");
		choose_a_place_label = MenuMonoBehaviour.GetChild(choose_a_place, "Label").GetComponent("UILabel") as UILabel;
		choose_a_place_ll = MenuMonoBehaviour.GetChild(choose_a_place, "LL");
		choose_a_place_rl = MenuMonoBehaviour.GetChild(choose_a_place, "RL");
		// The prefabs are loaded once here and instantiated on every click on an occupied slot.
		lightning_cancel_prefab = (UnityEngine.GameObject) UnityEngine.Resources.Load("menu/prefab/LightningCancel");
		change_confirm_prefab = (UnityEngine.GameObject) UnityEngine.Resources.Load("menu/prefab/ChangeConfirm");
		use_skill_cancel_prefab = (UnityEngine.GameObject) UnityEngine.Resources.Load("menu/prefab/UseSkillCancel");
		open_detail_prefab = (UnityEngine.GameObject) UnityEngine.Resources.Load("menu/prefab/OpenDetail");
	}

	public override void Prepare()
	{
		base.Prepare();
		title.GetComponent<UILabel>().text = I18NModule._("NEW GOD");
		choose_a_place_label.text = I18NModule._("choose a place");
	}

	public override void Update()
	{
		base.Update();
		if ( choose_a_place_visible )
		{
			// ls is each side line's x scale: half the width left in a 640-unit row after the
			// label and 80 units of padding, divided by 640. For example, a 200-wide label gives
			// (640 - 280) / 2 / 640 ≈ 0.28. This runs every frame while the banner is visible, so
			// the lines follow the label's printed size.
			float ls = (640f - (choose_a_place_label.printedSize.x + 80f)) / 2f / 640f;
			UnityEngine.Vector3 ll_scale = choose_a_place_ll.transform.localScale;
			ll_scale.x = ls;
			choose_a_place_ll.transform.localScale = ll_scale;
			UnityEngine.Vector3 rl_scale = choose_a_place_rl.transform.localScale;
			rl_scale.x = ls;
			choose_a_place_rl.transform.localScale = rl_scale;
		}
	}

	public override string comment {
		get {
			// Reads the god's level from Player.allUnits by master.name, or uses 1 when there is
			// no entry.
			Hash u = (Player.allUnits as System.Collections.Hashtable)[master.name] as Hash;
			int level = u != null ? RuntimeServices.UnboxInt32(u["lv"]) : 1;
			return I18NModule._("%0\n\nStatus:\nLevel %1", base.comment, new System.Text.StringBuilder().Append(level).ToString());
		}
	}

	public override void show_children( bool animated )
	{
		PuzzleNewUnitOverlay self = this;
		if ( Player.isUnitSlotFull )
		{
			// Update and hide_children read this flag, so the banner is resized and faded out only
			// when it was shown.
			choose_a_place_visible = true;
			MenuMonoBehaviour.Animate(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(share, 0.4000000f, 1f), 0), 0.9000000f)), animated);
			MenuMonoBehaviour.Animate(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(choose_a_place, 0.4000000f, 1f), 0), 0.8500000f)), animated);
			// With full slots, the close button becomes a decline button. It asks for confirmation
			// through decline_click_handler instead of closing directly.
			self.show_close(animated, 0.8600000f).LabelText(I18NModule._("decline")).Color(4890791u).LabelColor(207436u).SE("god_decline").ClickHandler(delegate { decline_click_handler(); });
		}
		else
		{
			MenuMonoBehaviour.Animate(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(share, 0.4000000f, 1f), 0), 0.9000000f)), animated);
			MenuMonoBehaviour.SetWidgetActive(choose_a_place, false);
			self.show_close(animated, 0.8600000f).LabelText(I18NModule._("continue")).ClickHandler(delegate { continue_click_handler(); });
		}
		if ( !(unit_layer == null) )
		{
			// The handler is assigned before NotifyUnitReplaceBegan and cleared again in
			// hide_children.
			unit_layer.unitReplaceClickHandler = unit_replace_click_handler;
			unit_layer.NotifyUnitReplaceBegan(Player.isUnitSlotFull);
		}
	}

	public override void hide_children( bool animated )
	{
		PuzzleNewUnitOverlay self = this;
		MenuMonoBehaviour.Animate(MenuMonoBehaviour.Delay(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(share, 0.3000000f, 0), 1f)), 0.0700000f), animated);
		if ( choose_a_place_visible )
		{
			MenuMonoBehaviour.Animate(MenuMonoBehaviour.Delay(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(choose_a_place, 0.3000000f, 0), 1f)), 0.0800000f), animated);
		}
		self.hide_close(animated, 0.0500000f);
		if ( !(unit_layer == null) )
		{
			// Unsubscribing here stops slot clicks from reaching this overlay once it is hidden.
			unit_layer.NotifyUnitReplaceEnd();
			unit_layer.unitReplaceClickHandler = null;
		}
	}

	public void share_click_handler(  )
	{
		PuzzleNewUnitOverlay self = this;
		Achievement.FirstShare("collected_a_god");
		self.Share(I18NModule._("I got %0 in @playMUJO! #mujo", master.localizedName));
	}

	public void place_at( int index )
	{
		// Player.PlaceUnit runs first, so reading Player.units[index] afterwards yields the newly
		// placed unit for NotifyUnitAdded.
		Player.PlaceUnit(index, master.name);
		if ( !(unit_layer == null) )
		{
			UnitLayer layer = unit_layer;
			int slot_index = index;
			Unit[] units = Player.units;
			layer.NotifyUnitAdded(slot_index, units[RuntimeServices.NormalizeArrayIndex(units, index)]);
		}
		SoundEffector.Play("god_slot_in");
	}

	/// <summary>
	/// An empty slot (u null) is filled at once and the overlay closes. An occupied slot gets the
	/// Change/Detail/cancel buttons stacked over its image.
	/// </summary>
	public void unit_replace_click_handler( int slot, Unit u )
	{
		PuzzleNewUnitOverlay self = this;
		// These locals are captured by the closures below and assigned only in the u != null
		// branch, before any button can be clicked.
		UnityEngine.GameObject lightning_cancel = null;
		UnityEngine.GameObject change_confirm = null;
		UnityEngine.GameObject open_detail = null;
		UnityEngine.GameObject use_skill_cancel = null;
		CompilerGenerated.jo replace = delegate ()
		{
			Achievement.FirstTry("god_replaced");
			self.place_at(slot);
			self.Close();
		};
		// Destroys lightning_cancel at once and clears the three button handlers so no second
		// click gets through. It then shrinks each button to zero over 0.2s and destroys it.
		// then_func runs only in use_skill_cancel's completion callback, after the shrink.
		CompilerGenerated.ki dismiss_buttons = delegate (CompilerGenerated.jo then_func)
		{
			UnityEngine.Object.Destroy(lightning_cancel);
			MenuMonoBehaviour.AsButton(change_confirm).clickHandler = null;
			MenuMonoBehaviour.AsButton(open_detail).clickHandler = null;
			MenuMonoBehaviour.AsButton(use_skill_cancel).clickHandler = null;
			MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseInBack(MenuMonoBehaviour.TweenS(change_confirm, 0.2000000f, 0)), true, delegate ()
			{
				UnityEngine.Object.Destroy(change_confirm);
			});
			MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseInBack(MenuMonoBehaviour.TweenS(open_detail, 0.2000000f, 0)), true, delegate ()
			{
				UnityEngine.Object.Destroy(open_detail);
			});
			MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseInBack(MenuMonoBehaviour.TweenS(use_skill_cancel, 0.2000000f, 0)), true, delegate ()
			{
				then_func();
				UnityEngine.Object.Destroy(use_skill_cancel);
			});
		};
		// Replaces only on a positive answer; the dialog closes either way.
		CompilerGenerated.jv confirm_handler = delegate (ConfirmOverlay o, bool positive)
		{
			if ( positive )
			{
				replace();
			}
			o.Close();
		};
		CompilerGenerated.jo confirm_replace = delegate ()
		{
			MenuMonoBehaviour.PresentConfirm(I18NModule._("Are you sure you wish to replace %0 with %1?\n\n* %0's level doesn't reset and you can get the god from box again.", u.master.localizedName, master.localizedName)).PositiveLabelText(I18NModule._("OK")).ConfirmHandler(confirm_handler);
		};
		// Defers to the slot cell's own info handler, if it has one.
		CompilerGenerated.jo open_info = delegate ()
		{
			UnitCell uc = unit_layer.cellAt(slot);
			if ( uc.infoClickHandler != null )
			{
				uc.infoClickHandler(uc);
			}
		};
		if ( u != null )
		{
			lightning_cancel = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(lightning_cancel_prefab);
			lightning_cancel.transform.parent = this.transform;
			lightning_cancel.transform.localPosition = UnityEngine.Vector3.zero;
			lightning_cancel.transform.localScale = UnityEngine.Vector3.one;
			// p is the slot image's position in this overlay's local space. The buttons sit above
			// it at y offsets of 180, 90 and 15.
			UnityEngine.Vector3 p = self.unit_position_of(slot);
			change_confirm = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(change_confirm_prefab);
			change_confirm.transform.parent = this.transform;
			change_confirm.transform.localPosition = p + new UnityEngine.Vector3(0, 180, 0);
			// Each button starts at scale zero and pops in to 1 with EaseOutBack over 0.25s.
			change_confirm.transform.localScale = UnityEngine.Vector3.zero;
			MenuMonoBehaviour.GetChild(change_confirm, "Label").GetComponent<UILabel>().text = I18NModule._("Change");
			open_detail = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(open_detail_prefab);
			open_detail.transform.parent = this.transform;
			open_detail.transform.localPosition = p + new UnityEngine.Vector3(0, 90, 0);
			open_detail.transform.localScale = UnityEngine.Vector3.zero;
			MenuMonoBehaviour.GetChild(open_detail, "Label").GetComponent<UILabel>().text = I18NModule._("Detail");
			use_skill_cancel = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(use_skill_cancel_prefab);
			use_skill_cancel.transform.parent = this.transform;
			use_skill_cancel.transform.localPosition = p + new UnityEngine.Vector3(0, 15, 0);
			use_skill_cancel.transform.localScale = UnityEngine.Vector3.zero;
			MenuMonoBehaviour.EaseOutBack(MenuMonoBehaviour.TweenS(change_confirm, 0.2500000f, 1f));
			MenuMonoBehaviour.EaseOutBack(MenuMonoBehaviour.TweenS(open_detail, 0.2500000f, 1f));
			MenuMonoBehaviour.EaseOutBack(MenuMonoBehaviour.TweenS(use_skill_cancel, 0.2500000f, 1f));
			MenuMonoBehaviour.AsButton(change_confirm).clickHandler = delegate ()
			{
				dismiss_buttons(confirm_replace);
			};
			MenuMonoBehaviour.AsButton(open_detail).clickHandler = delegate ()
			{
				dismiss_buttons(open_info);
			};
			MenuMonoBehaviour.AsButton(use_skill_cancel).clickHandler = delegate ()
			{
				dismiss_buttons(delegate () { });
			};
			// lightning_cancel behaves the same as the cancel button: it dismisses the buttons and
			// does nothing else.
			MenuMonoBehaviour.AsButton(lightning_cancel).clickHandler = delegate ()
			{
				dismiss_buttons(delegate () { });
			};
		}
		else
		{
			replace();
		}
	}

	/// <summary>
	/// Converts the UnitImage child's origin to world space and then into this overlay's local
	/// space. Children parented to this transform can then be placed over it.
	/// </summary>
	public UnityEngine.Vector3 unit_position_of( int slot )
	{
		UnitCell unit_cell = unit_layer.cellAt(slot);
		UnityEngine.Transform image = unit_cell.gameObject.transform.Find("UnitImage");
		UnityEngine.Vector3 v = image.TransformPoint(UnityEngine.Vector3.zero);
		v = this.transform.InverseTransformPoint(v);
		return v;
	}

	public void continue_click_handler(  )
	{
		PuzzleNewUnitOverlay self = this;
		// Takes the first null slot, places the god there and closes. If no slot is empty, nothing
		// happens and the overlay stays open.
		for ( int i = 0, count = (((System.Array) Player.units).Length); i < count; ++i )
		{
			Unit[] units = Player.units;
			if ( units[RuntimeServices.NormalizeArrayIndex(units, i)] == null )
			{
				self.place_at(i);
				this.Close();
				break;
			}
		}
	}

	public void decline_click_handler(  )
	{
		PuzzleNewUnitOverlay self = this;
		// Declining closes the overlay only on OK, without placing the god.
		MenuMonoBehaviour.PresentConfirm(I18NModule._("Are you sure you wish to decline %0?", master.localizedName)).PositiveLabelText(I18NModule._("OK")).ConfirmHandler(delegate (ConfirmOverlay o, bool positive)
		{
			if ( positive )
			{
				self.Close();
			}
			o.Close();
		});
	}

}
