/*
 * Serializable weapon effect settings: muzzle flash prefabs and their location, camera shake
 * duration and magnitude, and audio names with string defaults.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class WeaponEffects
{
	public GameObject	MuzzleFlashPrefab;
	public GameObject	MuzzleFlashPrefab_E;
	public Transform	MuzzleFlashLocation;
	public float		CameraShakeDuration;
	public float		CameraShakeMag;
	public string		AudioFire							= "Fx_Weapon_Fire_Projectile";
	public string		AudioImpactCube						= "Fx_Weapon_Impact_Cube_Gold";
	/// <summary>
	/// Shares its default with AudioImpactCube, just as AudioImpactSelf shares the default of
	/// AudioImpactMiss.
	/// </summary>
	public string		AudioImpactPlayerCube				= "Fx_Weapon_Impact_Cube_Gold";
	public string		AudioImpactElectroplate				= "Fx_Weapon_Laser_Electroplate_Gold";
	public string		AudioImpactFeedbackElectroplate		= "Fx_Status_Positive_Materialization";
	public string		AudioImpactMiss						= "Fx_Weapon_Impact_Miss";
	public string		AudioImpactSelf						= "Fx_Weapon_Impact_Miss";
}
