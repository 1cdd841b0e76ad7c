/*
 * Flies a collected gem to a fixed point and removes it. Initialize places the gem at scale zero,
 * pops it in after `delay`, shrinks it, and spins it. Update then pushes the gem with a decaying
 * initial force. From 0.15 s after the delay, a damped spring also pulls it toward destination().
 * Within 3 units of the target it shrinks to zero and destroys itself.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GotGem : MenuMonoBehaviour
{
	protected float delay;

	protected float elapsed_time;

	protected Vector3 velocity = Vector3.zero;

	protected Vector3 force = Vector3.zero;

	protected bool goal;

	/// <summary>
	/// Must run before the first Update, because Update reads delay and force; without it both stay
	/// zero and the gem heads straight for the target.
	/// </summary>
	public void Initialize(Vector3 p, Vector3 f, float d)
	{
		this.delay = d;
		float rz = 0.75f;
		this.force = f;
		base.transform.localPosition = p;
		base.transform.localScale = Vector3.zero;
		MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.Delay(MenuMonoBehaviour.EaseOutExpo(MenuMonoBehaviour.FromS(MenuMonoBehaviour.TweenS(base.gameObject, 0.3f, rz), 0f)), this.delay), true, delegate
		{
			MenuMonoBehaviour.EaseInSine(MenuMonoBehaviour.FromS(MenuMonoBehaviour.TweenS(base.gameObject, 0.6f, 0.4f), rz));
		});
		MenuMonoBehaviour.EaseOutBack(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromR(MenuMonoBehaviour.TweenR(base.gameObject, 2.5f, 0f), MenuMonoBehaviour.RandomAbs(405f, 450f)), this.delay + 0.1f));
	}

	public void Update()
	{
		float deltaTime = Time.deltaTime;
		this.elapsed_time += deltaTime;
		// Once goal is set, movement stops, so the shrink-and-destroy tween is queued only once.
		if (!(this.elapsed_time < this.delay) && !this.goal)
		{
			Vector3 target = destination();
			Vector3 move = Vector3.zero;
			move += this.force;
			// Decays per frame, not per second. A push of 10 adds 10, then 7, then 4.9, and so on,
			// about 33 units in total.
			this.force *= 0.7f;
			if (!(this.elapsed_time < this.delay + 0.15f))
			{
				Vector3 current = this.velocity;
				// Desired velocity is a quarter of the remaining offset. The velocity closes
				// 0.4·30·deltaTime of that gap each frame, which is 0.4 at 30 fps and 0.2 at 60
				// fps.
				this.velocity = current + ((target - base.transform.localPosition) * 0.25f - this.velocity) * 0.4f * 30f * deltaTime;
				move += this.velocity;
			}
			base.transform.localPosition = base.transform.localPosition + move;
			if ((target - base.transform.localPosition).magnitude < 3f)
			{
				this.goal = true;
				MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromS(MenuMonoBehaviour.TweenS(base.gameObject, 0.3f, 0f), base.gameObject.transform.localScale.x)), true, delegate
				{
					UnityEngine.Object.Destroy(base.gameObject);
				});
			}
		}
	}

	/// <summary>
	/// Static, so every GotGem flies to the same local position.
	/// </summary>
	public static Vector3 destination()
	{
		return new Vector3(-288f, 506f, 0f);
	}
}
