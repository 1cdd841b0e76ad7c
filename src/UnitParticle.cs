/*
 * One-shot effect: shrinks to half of scale, rises 120 units, spins, fades and destroys its
 * GameObject. A larger scale shortens every timing; scale 2 rises in 0.25 s.
 */
using UnityEngine;

[System.Serializable]
public class UnitParticle : MenuMonoBehaviour
{
		public float scale;

		public UnitParticle()
		{
				scale = 1f;
		}

		// Use this for initialization
		public void Start()
		{
				transform.localScale = new Vector3(0.5f * scale, 0.5f * scale, 1.0f);
				EaseOutCubic(
						TweenY(gameObject, 0.5f / scale, transform.localPosition.y + 120.0f)
				);
				TweenR(gameObject, 1f, RandomAbs(330.0f, 360.0f));
				AnimateAndThen(
						Delay(
								TweenA(gameObject, 0.3f / scale, 0),
								0.2f / scale
						),
						true,
						() =>
						{
								UnityEngine.Object.Destroy(this.gameObject);
						}
				);
		}
}
