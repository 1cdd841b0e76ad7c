/*
 * Bursts a sprite piece outward, then homes it in on a target. Initialize sets sprite t and places
 * the piece at p with scale s. It spins the piece and darts it to a random point 40–120 units
 * away, both staggered by 0.05·n s. It then flies the piece to d() over 0.3–0.35 s while shrinking
 * it, and destroys it on arrival.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PieceParticle : MenuMonoBehaviour
{
	public void Initialize(float n, Vector3 p, Func<Vector3> d, float s, string t)
	{
		base.GetComponent<UISprite>().spriteName = t;
		float rotation = UnityEngine.Random.Range(0f, 360f);
		float angle = UnityEngine.Random.Range(0f, (float)Math.PI * 2f);
		// x and y are the burst target; the piece itself starts at p.
		float distance = UnityEngine.Random.Range(40f, 120f);
		float x = p.x + distance * Mathf.Cos(angle);
		float y = p.y + distance * Mathf.Sin(angle);
		base.transform.localPosition = p;
		base.transform.localScale = Vector3.one * s;
		base.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
		// Index 0 shows at full size at once. Index 3 waits 0.1 s and grows over 0.05 s, so it
		// reaches full size just as its burst starts at 0.15 s.
		if (n >= 1f)
		{
			base.transform.localScale = Vector3.zero;
			MenuMonoBehaviour.EaseOutBack(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenS(base.gameObject, 0.05f, s), (float)(0.05 * (n - 1f))));
		}
		MenuMonoBehaviour.EaseOutExpo(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenR(base.gameObject, (float)(0.1 + UnityEngine.Random.Range(0f, 0.05f)), rotation + MenuMonoBehaviour.RandomAbs(180f, 360f)), (float)(0.05 * n)));
		MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseOutCubic(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenP(base.gameObject, (float)(0.05 + UnityEngine.Random.Range(0f, 0.05f)), x, y), (float)(0.05 * n))), true, delegate
		{
			double duration = 0.3 + UnityEngine.Random.Range(0f, 0.05f);
			// The shrink takes 0.1 s and starts at duration − 0.1, so the piece reaches zero scale
			// just as the flight ends.
			MenuMonoBehaviour.EaseInSine(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenS(base.gameObject, 0.1f, 0f), (float)(duration - 0.1)));
			// d is read when the flight starts, not in Initialize.
			MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseInCubic(MenuMonoBehaviour.TweenP(base.gameObject, (float)duration, d().x, d().y)), true, delegate
			{
				UnityEngine.Object.Destroy(base.gameObject);
			});
		});
	}
}
