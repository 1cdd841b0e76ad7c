/*
 * Moves a piece along two spirals, each driven by damped springs stepped once per frame.
 * Initialize records the starting orbit around c. After 0.05 s, Update pulls the orbit radius
 * toward zero while it rotates around the center, and until 0.45 s it springs the scale toward
 * half of final_scale. At 0.45 s it re-centres the orbit on destination() from the current
 * position and starts scale-down tweens, shorter in fast mode. The piece spins throughout and is
 * destroyed at 1.3 s.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PieceSlime : MenuMonoBehaviour
{
	protected Vector3 center;

	protected Func<Vector3> destination;

	protected float final_scale;

	protected float elapsed_time;

	protected float radius;

	protected float radius_velocity;

	protected float scale;

	protected float scale_velocity;

	protected float world_angle;

	protected float world_angle_velocity;

	protected float local_angle_velocity;

	protected bool second_phase;

	protected bool fast_mode;

	public void Initialize(Vector3 p, Vector3 c, float s, Func<Vector3> d, bool fast)
	{
		this.center = c;
		this.final_scale = s;
		this.destination = d;
		this.fast_mode = fast;
		// Radius and angle are taken from p, so the first orbit step continues from where the
		// piece was placed.
		this.radius = (p - this.center).magnitude;
		base.transform.localPosition = p;
		base.transform.localScale = Vector3.zero;
		this.local_angle_velocity = MenuMonoBehaviour.RandomAbs(1f, 2f);
		this.world_angle = Mathf.Atan2(p.y - this.center.y, p.x - this.center.x);
		// World angle is in radians, because it feeds Cos and Sin; this gives 4–6 rad/s in
		// magnitude.
		this.world_angle_velocity = MenuMonoBehaviour.RandomAbs(4f, 6f);
	}

	public void Update()
	{
		float deltaTime = Time.deltaTime;
		this.elapsed_time += deltaTime;
		if (!(this.elapsed_time < 0.05f))
		{
			// Stiffness is 0.2 in the first phase, then 0.5 in fast mode and 0.3 otherwise.
			float stiffness = (this.elapsed_time < 0.45f) ? 0.2f : ((!this.fast_mode) ? 0.3f : 0.5f);
			// This spring drives the radius toward zero. At 30 fps with stiffness 0.2, the
			// velocity closes 20% of its gap to −15% of the radius each frame.
			this.radius_velocity += ((0f - this.radius) * 0.15f - this.radius_velocity) * stiffness * 30f * deltaTime;
			// The velocity is added per frame without deltaTime, so the pull speeds up at higher
			// frame rates.
			this.radius += this.radius_velocity;
			this.world_angle += this.world_angle_velocity * deltaTime;
			base.transform.localPosition = this.center + new Vector3(this.radius * Mathf.Cos(this.world_angle), this.radius * Mathf.Sin(this.world_angle), 0f);
		}
		if (!(this.elapsed_time >= 0.45f))
		{
			// After 0.45 s this spring stops, and the tweens started at the phase switch take over
			// the scale.
			this.scale_velocity += ((0.5f * this.final_scale - this.scale) * 0.15f - this.scale_velocity) * 0.3f * 30f * deltaTime;
			this.scale += this.scale_velocity;
			base.transform.localScale = new Vector3(this.scale, this.scale, 1f);
		}
		// second_phase makes the re-centring and the tweens happen only once.
		if (!(this.elapsed_time < 0.45f) && !this.second_phase)
		{
			this.second_phase = true;
			Vector3 position = base.transform.localPosition;
			// destination is read only here, so later moves of the target are not followed.
			this.center = this.destination();
			this.radius = (position - this.center).magnitude;
			this.world_angle = Mathf.Atan2(position.y - this.center.y, position.x - this.center.x);
			if (this.fast_mode)
			{
				MenuMonoBehaviour.EaseInBack(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenS(base.gameObject, 0.4f, 0f), 0.1f));
			}
			else
			{
				MenuMonoBehaviour.AnimateAndThen(MenuMonoBehaviour.EaseInBack(MenuMonoBehaviour.TweenS(base.gameObject, 0.3f, 0.1f)), true, delegate
				{
					MenuMonoBehaviour.EaseInBack(MenuMonoBehaviour.Delay(MenuMonoBehaviour.TweenS(base.gameObject, 0.4f, 0f), 0.15f));
				});
			}
		}
		Quaternion localRotation = base.transform.localRotation;
		Vector3 euler = localRotation.eulerAngles;
		// Euler angles are in degrees, so this turns the piece only 1–2 degrees per second in
		// magnitude.
		euler.z = localRotation.eulerAngles.z + this.local_angle_velocity * deltaTime;
		localRotation.eulerAngles = euler;
		base.transform.localRotation = localRotation;
		// Fixed lifetime: the object is destroyed at 1.3 s whatever its tweens are still doing.
		if (this.elapsed_time >= 1.3f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
