/*
 * Alternates shots between the watched weapons on the owner's left and right sides. Weapons on
 * each side are tried in descending level order. The cooldown between shots comes from a shared
 * spread table indexed by the number of watched weapons. Adding or removing a weapon recomputes
 * the sides and the spread. ProcessFrame chooses the next weapon once the cooldown expires. Fire
 * succeeds only for that chosen weapon and then restarts the cooldown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

internal sealed class TargetPicker : FireTiming
{
	/// <summary>
	/// Static, so ScopeFieldOfView reads and writes one value shared by every instance.
	/// </summary>
	public static ObscuredFloat AimSpread;
	/// <summary>
	/// Shared by every instance. Entry n-1 gives the cooldown used when n weapons are watched.
	/// </summary>
	static ObscuredFloat[] _spreadTable;
	
	float _currentSpread;
	List<InstantProjectileWeaponController> _targets = new List<InstantProjectileWeaponController>();
	List<InstantProjectileWeaponController> _leftTargets = new List<InstantProjectileWeaponController>();
	List<InstantProjectileWeaponController> _rightTargets = new List<InstantProjectileWeaponController>();
	
	int _leftIndex;
	int _rightIndex;
	
	/// <summary>
	/// A small starting delay, so the first shot waits at least one cooldown tick.
	/// </summary>
	float _cooldown = 0.01f;
	
	/// <summary>
	/// Records which side fired last so that ProcessFrame can alternate between sides.
	/// </summary>
	bool _lastWasLeft;
	InstantProjectileWeaponController _nextWeapon;
	bool _hasFired;
	bool _firedThisFrame;
	IMachineControl _machineControl;
	GameObject _owner;
	
	/// <summary>
	/// Starts as an empty delegate, so it can be invoked without subscribers. It fires when the
	/// last watched weapon is removed.
	/// </summary>
	Action _targetsChanged = delegate {};
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddEmptyHandler(Action a)
	{
		_targetsChanged += a;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveEmptyHandler(Action a)
	{
		_targetsChanged -= a;
	}
	
	public static ObscuredFloat[] GetSpreadTable()
	{
		return _spreadTable;
	}
	
	public static void SetSpreadTable(ObscuredFloat[] a)
	{
		_spreadTable = a;
	}
	
	/// <summary>
	/// Makes sure the shared table exists, so the lookups in UpdateTargets see an empty array
	/// rather than null.
	/// </summary>
	public TargetPicker(GameObject a)
	{
		_owner = a;
		if (_spreadTable == null)
		{
			_spreadTable = new ObscuredFloat[0];
		}
	}
	
	public float CurrentSpread
	{
		get
		{
			return _currentSpread;
		}
	}
	
	public int GetShotCount()
	{
		return _targets.Count;
	}
	
	public int TargetTotal
	{
		get
		{
			return _targets.Count;
		}
	}
	
	public float ScopeFieldOfView
	{
		get
		{
			return AimSpread;
		}
		set
		{
			AimSpread = value;
		}
	}
	
	public bool HasFired
	{
		get
		{
			return _hasFired;
		}
	}
	
	public bool FiredThisFrame
	{
		get
		{
			return _firedThisFrame;
		}
	}
	
	/// <summary>
	/// Reports how far the cooldown has recovered. Example: a spread of 0.5 with 0.25 cooldown left
	/// gives 1 − 0.5 = 0.5.
	/// </summary>
	public float GetCharge()
	{
		return Mathf.Clamp01(1f - _cooldown / _currentSpread);
	}
	
	public void TriggerFire()
	{
	}
	
	public void SetOwnerId(int a)
	{
	}
	
	public void StartWatching(WeaponBase a)
	{
		AddTarget(a as InstantProjectileWeaponController);
	}
	
	void AddTarget(WeaponBase a)
	{
		_targets.Add(a as InstantProjectileWeaponController);
		UpdateTargets();
	}
	
	public void StopWatching(WeaponBase a)
	{
		RemoveTarget(a as InstantProjectileWeaponController);
	}
	
	void RemoveTarget(WeaponBase a)
	{
		InstantProjectileWeaponController target = a as InstantProjectileWeaponController;
		if (_targets.Contains(target))
		{
			_targets.Remove(target);
		}
		UpdateTargets();
	}
	
	void UpdateTargets()
	{
		// Caps the index at the table length. Example: with 3 weapons and a table of 2 entries,
		// table[1] is used.
		int count = Mathf.Min(_targets.Count, _spreadTable.Length);
		if (count == 0)
		{
			_currentSpread = 0f;
		}
		else
		{
			_currentSpread = _spreadTable[count - 1];
		}
		// The centroid of all watched weapon positions is the dividing point for left and right.
		Vector3 positionSum = Vector3.zero;
		int targetCount = _targets.Count;
		for (int i = 0; i < targetCount; i++)
		{
			positionSum += _targets[i].WeaponTransform.position;
		}
		Vector3 center = Vector3.zero;
		
		if (targetCount > 0)
		{
			center = positionSum / targetCount;
		}
		
		_nextWeapon = null;
		_rightTargets.Clear();
		_leftTargets.Clear();
		Vector3 offset;
		float rightDot;
		// Sides are judged along the owner's right axis, so the split follows the machine's
		// orientation.
		Vector3 right = _owner.transform.right;
		Vector3 forward = _owner.transform.forward;
		for (int j = 0; j < targetCount; j++)
		{
			offset = _targets[j].WeaponTransform.position - center;
			rightDot = Vector3.Dot(offset, right);
			float forwardDot = Vector3.Dot(offset, forward);
			// A weapon exactly on the centre line goes right if it is ahead of centre, otherwise
			// left.
			if (rightDot > 0f)
			{
				_rightTargets.Add(_targets[j]);
			}
			else if (rightDot < 0f)
			{
				_leftTargets.Add(_targets[j]);
			}
			else if (forwardDot > 0f)
			{
				_rightTargets.Add(_targets[j]);
			}
			else
			{
				_leftTargets.Add(_targets[j]);
			}
		}
		// All three lists are ordered by descending level, so higher-level weapons fire first on
		// each side.
		_targets.Sort(CompareByLevel);
		_rightTargets.Sort(CompareByLevel);
		_leftTargets.Sort(CompareByLevel);
		if (GetShotCount() == 0)
		{
			_targetsChanged();
		}
	}
	
	/// <summary>
	/// Finds the control component lazily on first use and does nothing until one exists.
	/// </summary>
	public void ProcessFrame(GameObject a)
	{
		if (_machineControl == null)
		{
			FindMachineControl(a);
		}
		if (_machineControl == null)
		{
			return;
		}
		// Indices wrap to 0 here because the side lists can shrink between frames.
		if (_leftIndex >= _leftTargets.Count)
		{
			_leftIndex = 0;
		}
		if (_rightIndex >= _rightTargets.Count)
		{
			_rightIndex = 0;
		}
		if (_cooldown > 0f)
		{
			_cooldown -= Time.deltaTime;
		}
		if (_cooldown <= 0f && _nextWeapon == null)
		{
			// Takes a left weapon if the last shot was not from the left or the right side is
			// empty. Otherwise it takes a right weapon, so shots alternate whenever both sides
			// have weapons.
			if ((!_lastWasLeft || _rightTargets.Count == 0) && _leftTargets.Count > 0)
			{
				_nextWeapon = _leftTargets[_leftIndex++];
				_lastWasLeft = true;
			}
			else if (_rightTargets.Count > 0)
			{
				_nextWeapon = _rightTargets[_rightIndex++];
				_lastWasLeft = false;
			}
		}
		// HasFired stays true until the fire input drops below 0.1.
		if (_machineControl.fire1 < 0.1f)
		{
			_hasFired = false;
		}
		// FiredThisFrame is cleared on every call, so it stays true only until the next
		// ProcessFrame.
		_firedThisFrame = false;
	}
	
	/// <summary>
	/// Keeps the first MonoBehaviour on the object that implements IMachineControl.
	/// </summary>
	void FindMachineControl(GameObject a)
	{
		MonoBehaviour[] components = a.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour monoBehaviour in components)
		{
			if (monoBehaviour is IMachineControl)
			{
				_machineControl = (monoBehaviour as IMachineControl);
				break;
			}
		}
	}
	
	public bool TryFire(WeaponBase a)
	{
		return Fire(a as InstantProjectileWeaponController);
	}
	
	/// <summary>
	/// Only the weapon chosen in ProcessFrame may fire. Firing clears the choice and restarts the
	/// cooldown at the current spread.
	/// </summary>
	bool Fire(InstantProjectileWeaponController a)
	{
		if (_cooldown <= 0f && _nextWeapon == a)
		{
			_nextWeapon = null;
			_cooldown = _currentSpread;
			_hasFired = true;
			_firedThisFrame = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sorts higher levels before lower ones. Equal levels compare as 0.
	/// </summary>
	int CompareByLevel(WeaponBase a, WeaponBase b)
	{
		int level = a.Stats.Level;
		int level2 = b.Stats.Level;
		if (level > level2)
		{
			return -1;
		}
		if (level2 > level)
		{
			return 1;
		}
		return 0;
	}
}
