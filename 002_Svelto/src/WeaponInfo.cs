/*
 * Serializable weapon stats for damage, aim speed, recoil and projectile behaviour; unset fields
 * default to zero or false.
 */
using System;

[Serializable]
public sealed class WeaponInfo
{
	public float			DamageRatioPassedToChasis;
	public float			AimSpeed							= 360.0f;
	public float			RecoilForce;
	public int				DamageInflicted						= 1;
	public int				Level								= 1;
	public float			ProjectileImpactForce				= 5.0f;
	public float			ProjectileSpeed						= 10.0f;
	public float			ProjectileRange						= 25.0f;
	public bool				ShootThrough;
};
