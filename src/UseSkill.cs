/*
 * Pulses its object's alpha endlessly: reset fades in and schedules fade after 2 s, and fade dims,
 * then brightens and calls reset again. fade is scheduled by name through Invoke, so renaming it
 * breaks the loop.
 */
using UnityEngine;
using System;

[System.Serializable]
public class UseSkill : MenuMonoBehaviour
{
		// Use this for initialization
		public void Start()
		{
				reset();
		}

		public void Reset()
		{
		}

		public void reset()
		{
				Animate(TweenA(gameObject, 0.3f, 1.0f), false);
				this.Invoke("fade", 2.0f);
		}

		public void fade()
		{
				AnimateAndThen(
						EaseInOutSine(
								TweenA(gameObject, 2.0f, 0)
						),
						true,
						() =>
						{
								AnimateAndThen(
										Delay(
												EaseInOutSine(
														TweenA(gameObject, 2.0f, 1.0f)
												),
												2.0f
										),
										true,
										() =>
										{
												this.reset();
										}
								);
						}
				);
		}
}
