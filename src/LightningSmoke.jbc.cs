/*
 * Plays a smoke burst that always ends at 0.65 s: scale grows from 0 to 1 over 0.65 − delay after
 * `delay`, and alpha fades over 0.35 − delay from delay + 0.3, so a delay of 0.35 or more leaves
 * the fade no time.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LightningSmoke : MenuMonoBehaviour
{
	public float delay;

	public void Start()
	{
		MenuMonoBehaviour.EaseOutCubic(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromS(MenuMonoBehaviour.TweenS(base.gameObject, (float)(0.65 - this.delay), 1f), 0f), this.delay));
		MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseOutCubic(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenA(base.gameObject, (float)(0.35 - this.delay), 0f), (float)(this.delay + 0.3))), true, delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		});
	}
}
