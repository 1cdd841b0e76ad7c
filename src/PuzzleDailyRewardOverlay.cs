/*
 * Shows a daily-reward panel that fills a row of five lightning icons from a previous count up to
 * a new one. Awake caches the message label and the five "L_0" to "L_4" icons. Prepare sets the
 * localized texts. show_children fades the content in, plays a sound, animates each recovered icon
 * and resets the ones above the new count. OldValue and Amount are chained setters whose fields
 * show_children reads, so they are set before the panel is shown.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class PuzzleDailyRewardOverlay : PuzzleOverlayBase
{
	public int oldValue;
	public int amount;
	protected UnityEngine.GameObject message;
	protected UILabel message_label;
	protected UnityEngine.GameObject lightning;
	protected Boo.Lang.List lightnings;
	public PuzzleDailyRewardOverlay()
	{
	}

	public override void Awake()
	{
		PuzzleDailyRewardOverlay self = this;
		base.Awake();
		message = self.GetChild("Message");
		message_label = message.GetComponent("UILabel") as UILabel;
		lightning = self.GetChild("Lightning");
		lightnings = new Boo.Lang.List();
		// Exactly five icons are fetched, matching the cap of 5 in show_children, which indexes
		// this list directly.
		for ( int i = 0; i < 5; ++i )
		{
			lightnings.Add(MenuMonoBehaviour.GetChild(lightning, new System.Text.StringBuilder().Append("L_").Append(i).ToString()));
		}
	}

	public override void Prepare()
	{
		base.Prepare();
		title.GetComponent<UILabel>().text = I18NModule._("DAILY REWARD");
		message_label.text = I18NModule._("Thanks for playing!\nYour lightnings have all recoverd.");
		// The note about when lightning becomes usable is appended only while lightning is still
		// locked.
		if ( !Player.isLightningUnlocked )
		{
			message_label.text = RuntimeServices.op_Addition(message_label.text, I18NModule._("\n\n*Lightning can be used after you reach stage 4."));
		}
	}

	public override void show_children( bool animated )
	{
		PuzzleDailyRewardOverlay self = this;
		MenuMonoBehaviour.Animate(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(lightning, 0.3000000f, 1f), 0), 0.3000000f)), animated);
		MenuMonoBehaviour.Animate(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(message, 0.3000000f, 1f), 0), 0.5000000f)), animated);
		self.show_close(animated, 0.5500000f).LabelText(I18NModule._("OK"));
		SoundEffector.Play("thunder_charge");
		// Caps the total at five. For example, oldValue 3 and amount 4 give new_value 5, so icons
		// 3 and 4 animate with n = 0 and 1.
		int new_value = UnityEngine.Mathf.Min(5, oldValue + amount);
		// The step turns negative when new_value is below oldValue. The i != test depends on the
		// loop landing exactly on new_value.
		for ( int i = oldValue; i != new_value; i += new_value < oldValue ? -1 : 1 )
		{
			recover_lightning(lightnings[i] as UnityEngine.GameObject, i - oldValue);
		}
		// new_value never exceeds 5, so this counts up over the icons from new_value to 4 and
		// shows them as empty; at new_value 5 it runs zero times.
		for ( int i = new_value; i != 5; i += 5 < new_value ? -1 : 1 )
		{
			(lightnings[i] as UnityEngine.GameObject).GetComponent<UISprite>().spriteName = "mark_lightning_base_l";
		}
	}

	/// <summary>
	/// The rotation tween's duration grows by 0.06s per n (0.8s, 0.86s, ...), so icons finish one
	/// after another. On finishing, each icon swaps to the filled sprite, pops to scale 1.8 in
	/// 0.08s, then eases back to 1 over 0.4s.
	/// </summary>
	public void recover_lightning( UnityEngine.GameObject lightning, int n )
	{
		UISprite _ = lightning.GetComponent<UISprite>();
		_.spriteName = "mark_lightning_base_l";
		MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.TweenR(lightning, 0.8000000f + n * 0.06000000f, 0), true, delegate ()
		{
			_.spriteName = "mark_lightning_l";
			MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseOutExpo(MenuMonoBehaviour.TweenS(lightning, 0.0800000f, 1.8f)), true, delegate ()
			{
				MenuMonoBehaviour.EaseOutBack(MenuMonoBehaviour.TweenS(lightning, 0.4000000f, 1f));
			});
		});
	}

	public override void hide_children( bool animated )
	{
		PuzzleDailyRewardOverlay self = this;
		// These delays are shorter than in show_children, so the content fades out almost at once.
		MenuMonoBehaviour.Animate(MenuMonoBehaviour.Delay(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(lightning, 0.3000000f, 0), 1f)), 0.0400000f), animated);
		MenuMonoBehaviour.Animate(MenuMonoBehaviour.Delay(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(message, 0.3000000f, 0), 1f)), 0.0400000f), animated);
		self.hide_close(animated, 0.0500000f);
	}

	/// <summary>
	/// Both setters return this so a caller can chain OldValue(...).Amount(...).
	/// </summary>
	public PuzzleDailyRewardOverlay OldValue( int o )
	{
		oldValue = o;
		return this;
	}

	public PuzzleDailyRewardOverlay Amount( int a )
	{
		amount = a;
		return this;
	}

}
