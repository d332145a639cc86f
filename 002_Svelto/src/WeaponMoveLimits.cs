/*
 * Serializable horizontal and vertical angle limits, defaulting to ±90 and ±50.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class WeaponMoveLimits
{
	public float MinHorizAngle		= -90.0f;
	public float MaxHorizAngle		= 90.0f;
	public float MinVerticalAngle	= -50.0f;
	public float MaxVerticalAngle	= 50.0f;
};
