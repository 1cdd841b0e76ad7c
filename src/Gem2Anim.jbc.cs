/*
 * Plays a one-shot smoke puff: after `delay` seconds a scale tween from 0.5 toward 0.8 and an
 * alpha tween toward 0 run together, and the object destroys itself when the alpha tween finishes.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BrokenSmoke : MenuMonoBehaviour
{
	/// <summary>
	/// Read only once in Start, so changing it later has no effect.
	/// </summary>
	public float delay;

	public void Start()
	{
		MenuMonoBehaviour.EaseOutCubic(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromS(MenuMonoBehaviour.TweenS(base.gameObject, 0.4f, 0.8f), 0.5f), this.delay));
		MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseOutCubic(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenA(base.gameObject, 0.38f, 0f), this.delay)), true, delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		});
	}
}
