/*
 * Fills the labels of a collect-this-tile button with localized text in Start. SetInactive shows
 * or hides the Inactive overlay and its label together, and turns off touch on the button while
 * inactive.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LightningDelete : MenuMonoBehaviour
{
	public void Start()
	{
		LightningDelete lightningDelete = this;
		lightningDelete.GetChild("Label").GetComponent<UILabel>().text = I18NModule._("Collect this tile");
		lightningDelete.GetChild("InactiveLabel").GetComponent<UILabel>().text = I18NModule._("Can not collect\nSwords");
	}

	public void SetInactive(bool v)
	{
		LightningDelete lightningDelete = this;
		MenuMonoBehaviour.SetWidgetActive(lightningDelete.GetChild("Inactive"), v);
		MenuMonoBehaviour.SetWidgetActive(lightningDelete.GetChild("InactiveLabel"), v);
		MenuMonoBehaviour.AsButton(base.gameObject).touchEnabled = !v;
	}
}
