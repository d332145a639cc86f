/*
 * Target filter for plasma cannons whose range comes from launch speeds and gravity.
 */
using UnityEngine;

internal sealed class PlasmaArcFilter : IWeaponTargetFilter
{
	private float _jumpVelocity;

	public PlasmaArcFilter(float x_velocity, float jump_velocity, float x_thrust, int category) : base(0.0f, x_thrust, category, WeaponCategory.PlasmaCannon)
	{
		_jumpVelocity = jump_velocity;
		// Range is x_velocity times jump_velocity, plus half of each gravity component's size
		// times jump_velocity squared. With 10, 2 and gravity (0, -9.81, 0), that is 20 + 19.62 =
		// 39.62.
		range = x_velocity * _jumpVelocity;
		for (int i = 0; i < 3; ++i)
		{
			range += Mathf.Abs(0.5f * Physics.gravity[i] * _jumpVelocity * _jumpVelocity);
		}
	}

	public override float GetTrajectoryHeight(int thrust_volume)
	{
		// The thrust volume is capped at the number of thresholds. A value of zero or below gives
		// zero seconds, so the result becomes max(0, -_jumpVelocity).
		thrust_volume = Mathf.Min(ComboDecayTracker.GetThresholds().Length, thrust_volume);
		float seconds_of_thrust = 0.0f;
		if (thrust_volume > 0)
		{
			float max_seconds_of_thrust = ComboDecayTracker.GetThresholds()[thrust_volume - 1];
			seconds_of_thrust = max_seconds_of_thrust / thrust_volume;
		}
		return Mathf.Max(0.0f, seconds_of_thrust - _jumpVelocity);
	}
}
