/*
 * Serializable weapon accuracy settings edited in the inspector. It holds only public floats and
 * no logic, so how each value is applied depends on the code that reads it.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class WeaponAccuracy
{
    public float BaseInAccuracyDegrees;
    public float MovementInAccuracyDegrees;
	public float GunRotationThresholdSlow;
	public float SlowRotationInAccuracyDecayTime;
	public float QuickRotationInAccuracyDecayTime;	
    public float RepeatFireInAccuracyTotalDegrees;
    public float FireInstantAccuracyDecayDegrees;
    /// <summary>
    /// Both movement thresholds default to 3, so with default values there is no speed range
    /// between them.
    /// </summary>
    public float MovementMaxThresholdSpeed				= 3; // above this speed full in accuracy is applied
    public float MovementMinThresholdSpeed				= 3; // bellow this speed no in accuracy is applied
	public float MovementInAccuracyDecayTime			= 1; // Time it take for the inaccuracy to get to its max value (after fire)
    public float MovementInAccuracyRecoveryTime			= 0.5f; // Time it take (no fire) to recover the inaccuracy
    public float RepeatFireInAccuracyDecayTime			= 1; // An value (between 0-1) to damp repeated accuracy degredation if the gun is constantly firing
    public float RepeatFireInAccuracyRecoveryTime		= 0.5f; // An value (between 0-1) to allow the accuracy to recover overtime when the gun is rapid firing
};
