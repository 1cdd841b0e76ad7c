/*
 * Spawns a particle 40 units from p at a random angle. Its scale pops to s after a delay staggered
 * by index n, 0.32 + 0.05·n s, so n = 2 waits 0.42 s. When the pop finishes, the particle flies to
 * 5 units below the point d returns, shrinks to zero and is destroyed.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LoveParticle : MenuMonoBehaviour
{
	public void Initialize(float n, Vector3 p, Func<Vector3> d, float s)
	{
		float rotation = 0f;
		float angle = UnityEngine.Random.Range(0f, (float)Math.PI * 2f);
		float distance = 40f;
		float x = p.x + distance * Mathf.Cos(angle);
		float y = p.y + distance * Mathf.Sin(angle);
		base.transform.localPosition = new Vector3(x, y, 0f);
		base.transform.localScale = Vector3.zero;
		base.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
		MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseOutBack(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenS(base.gameObject, (float)(0.1 + UnityEngine.Random.Range(0f, 0.05f)), s), (float)(0.32 + 0.05 * n))), true, delegate
		{
			// The flight starts 0.15 s in and ends at 0.15 + duration. The 0.3 s shrink starts at
			// duration − 0.05, so it finishes 0.1 s after the particle arrives.
			double duration = 0.3 + UnityEngine.Random.Range(0f, 0.05f);
			MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseInBack(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenS(base.gameObject, 0.3f, 0f), (float)(duration - 0.2 + 0.15))), true, delegate
			{
				UnityEngine.Object.Destroy(base.gameObject);
			});
			// d is called only when the flight starts, so a moving target is read at that moment.
			MenuMonoBehaviour.EaseInCubic(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenP(base.gameObject, (float)duration, d().x, d().y - 5f), 0.15f));
		});
	}
}
