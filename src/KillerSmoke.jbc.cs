/*
 * Plays a short burst: scale grows from 0 to 1.5, a rotation tween turns toward 180, alpha fades
 * to 0 after 0.2 s, and the object destroys itself once the fade ends.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class KillerSmoke : MenuMonoBehaviour
{
	public void Start()
	{
		MenuMonoBehaviour.EaseOutCubic(MenuMonoBehaviour.FromS(MenuMonoBehaviour.TweenS(base.gameObject, 0.4f, 1.5f), 0f));
		MenuMonoBehaviour.EaseInCubic(MenuMonoBehaviour.TweenR(base.gameObject, 0.5f, 180f));
		MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.Delay(MenuMonoBehaviour.EaseOutCubic(MenuMonoBehaviour.TweenA(base.gameObject, 0.3f, 0f)), 0.2f), true, delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		});
	}
}
