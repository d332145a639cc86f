/*
 * Each frame, merges the accuracy and readiness of every weapon calculator under this object into
 * one crosshair update. Start gathers the calculators once from child WeaponAccuracyTracker
 * components and hands this object to CrosshairDisplay. Update takes the widest accuracy angle and
 * whether any weapon can fire, drops destroyed calculators and pushes the result. OnDestroy clears
 * this object from the display.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

public sealed class CrosshairWeaponTracker : MonoBehaviour
{
	[Inject]
	internal WeaponTracker CrosshairDisplay
	{
		private get
		{
			return this._crosshairDisplay;
		}
		set
		{
			this._crosshairDisplay = value;
		}
	}

	private void Start()
	{
		WeaponAccuracyTracker[] componentsInChildren = base.GetComponentsInChildren<WeaponAccuracyTracker>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			this._trackers.Add(componentsInChildren[i].GetAccuracy());
		}
		this.CrosshairDisplay.SetWeaponObject(base.gameObject);
	}

	private void Update()
	{
		// These are reset every frame, so with no live calculators the display gets 0 degrees,
		// false and false.
		this._maxAccuracy = 0f;
		this._canFire = false;
		bool hasDestroyedTracker = false;
		bool hasReadyItem = false;
		foreach (WeaponAccuracyCalculator weaponAccuracyTracker in this._trackers)
		{
			if (!weaponAccuracyTracker.IsTrackerDestroyed())
			{
				this._maxAccuracy = Mathf.Max(weaponAccuracyTracker.ComputeAccuracyDegrees(), this._maxAccuracy);
				this._canFire |= weaponAccuracyTracker.CanFire();
				if (weaponAccuracyTracker.CanFire() && weaponAccuracyTracker.GetCurrentItem().GetTag() > 0)
				{
					hasReadyItem = true;
				}
			}
			else
			{
				hasDestroyedTracker = true;
			}
		}
		// Removal waits until after the loop because changing a List while a foreach runs over it
		// throws.
		if (hasDestroyedTracker)
		{
			this._trackers.RemoveAll(CrosshairWeaponTracker.IsDestroyed);
		}
		this.CrosshairDisplay.UpdateAll(this._maxAccuracy, this._canFire, hasReadyItem);
	}

	private void OnDestroy()
	{
		this.CrosshairDisplay.ClearRaycast(base.gameObject);
	}

	private static bool IsDestroyed(WeaponAccuracyCalculator tracker)
	{
		return tracker.IsTrackerDestroyed();
	}

	private float _maxAccuracy;

	private bool _canFire;

	private WeaponTracker _crosshairDisplay;

	private List<WeaponAccuracyCalculator> _trackers = new List<WeaponAccuracyCalculator>();
}
