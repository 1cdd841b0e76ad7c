/*
 * Holds the sprite at zero scale for 0.37 s, then snaps it to `scale`. It then rises 60 units,
 * spins, fades and is destroyed. The rise and fade both shrink as `scale` grows.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Peacock : MenuMonoBehaviour
{
	public float scale = 1f;

	public void Start()
	{
		base.transform.localScale = Vector3.zero;
		// A tween from zero to zero that only acts as a 0.37 s timer before the snap.
		MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.TweenS(base.gameObject, 0.37f, 0f), true, delegate
		{
			base.transform.localScale = new Vector3(this.scale, this.scale, 1f);
		});
		MenuMonoBehaviour.Delay(MenuMonoBehaviour.EaseOutCubic(MenuMonoBehaviour.TweenY(base.gameObject, (float)(0.6 / this.scale), base.transform.localPosition.y + 60f)), 0.37f);
		MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenR(base.gameObject, 1f, MenuMonoBehaviour.RandomAbs(330f, 360f)), 0.37f);
		// For scale 1 the fade starts at 0.67 s and lasts 0.05 s; for scale 2 it starts at 0.52 s
		// and lasts 0.025 s.
		MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenA(base.gameObject, (float)(0.05 / this.scale), 0f), (float)(0.3 / this.scale + 0.37)), true, delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		});
	}
}
