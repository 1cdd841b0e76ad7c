/*
 * Drives an upgrade-by-stacking button. Start writes the upgrade percentage, the lightning count
 * and the inactive message. SetStackSize shows the current stack, and SetInactive toggles the
 * inactive overlay and disables touch. CantStack only swaps the inactive message, so it has to run
 * before Start for the new text to appear.
 */
using System;
using System.Text;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LightningStack : MenuMonoBehaviour
{
	/// <summary>
	/// Null until CantStack runs; Start falls back to the default message while it is null.
	/// </summary>
	protected string inactive_text;

	public void Start()
	{
		LightningStack lightningStack = this;
		// The default scale of 0.3 becomes 30, which is substituted for %0%. The checked cast
		// throws if the product overflows int.
		lightningStack.GetChild("Label").GetComponent<UILabel>().text = I18NModule._("Upgrade for %0%\nof your highscore", new StringBuilder().Append((object)checked((int)(GameEnv.const_single("stack_lightning_scale", 0.3f) * 100f))).ToString());
		lightningStack.GetChild("Lightning").GetComponent<UILabel>().text = new StringBuilder().Append((object)GameEnv.const_int("stack_lightning", 3)).ToString();
		lightningStack.GetChild("InactiveLabel").GetComponent<UILabel>().text = ((inactive_text != null) ? inactive_text : I18NModule._("Can upgrade only\nSwords"));
	}

	public void SetStackSize(int s)
	{
		LightningStack lightningStack = this;
		// Boo's % operator applies the format, so 12345 becomes "12,345" with thousands separators
		// and no decimals.
		lightningStack.GetChild("StackSize").GetComponent<UILabel>().text = RuntimeServices.op_Modulus("{0:#,0}", new int[1]
		{
			s
		});
	}

	public void SetInactive(bool v)
	{
		LightningStack lightningStack = this;
		MenuMonoBehaviour.SetWidgetActive(lightningStack.GetChild("Inactive"), v);
		MenuMonoBehaviour.SetWidgetActive(lightningStack.GetChild("InactiveLabel"), v);
		MenuMonoBehaviour.AsButton(base.gameObject).touchEnabled = !v;
	}

	public void CantStack()
	{
		inactive_text = I18NModule._("You have enough\nstacked sword");
	}
}
