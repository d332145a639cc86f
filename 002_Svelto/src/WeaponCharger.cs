/*
 * Charges a group of railgun-type machines one after another and releases one shot per fire press.
 * ProcessFrame drives a state machine each frame. Idle waits for the lobby countdown lock;
 * Charging counts each slot's time from the static charge table in turn; Charged fires the first
 * charged machine on each fresh press until none remain, then returns to Idle. StartWatching and
 * StopWatching change the machine list, which is kept sorted by level and limits the active slots
 * to the table's length. TriggerFire can restart charging for spent slots.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using Svelto.DataStructures;
using UnityEngine;

internal sealed partial class WeaponCharger : FireTiming
{
	private ChunkRepository _chunkRepository;
	private LobbyCountdown _lobbyCountdown;
	private PlayerInventory _inventory;
	public static float ChargeRate;
	/// <summary>
	/// Both tables are static and shared by every instance: charge times are indexed by slot in
	/// charge order, and reserve times by the number of missing shots minus one.
	/// </summary>
	private static ObscuredFloat[] _chargeTimes;
	private static ObscuredFloat[] _reserveChargeTimes;
	private RailGunAudio _audio;
	private ChargeState _state;
	private ObscuredFloat _currentChargeTime;
	private float _chargeTimer;
	private bool _fireLatched;
	private bool _firedThisFrame;
	private bool _canRecharge;
	private int _chargedIndex;
	private float _slotProgress;
	private IMachineControl _machineControl;
	private List<IRailgun> _machines = new List<IRailgun>();
	private FasterList<IRailgun> _chargedMachines = new FasterList<IRailgun>();
	private ObscuredFloat _totalCharge = 1f;
	private int _activeSlots = 1;
	private int _slot = -1;
	/// <summary>
	/// Listeners, such as the scope controller's empty handler, run when the machine list empties.
	/// </summary>
	private Action _onChargeComplete = () => { };

	public WeaponCharger(FireTimingMonoBehaviour owner)
	{
		if (_chargeTimes == null)
		{
			// An empty table keeps Length reads valid before SetChargeTimes runs.
			_chargeTimes = new ObscuredFloat[0];
		}
		_audio = owner.MotorRegistry;
		_lobbyCountdown = owner.AnimationBridge;
		_chunkRepository = owner.WeaponSwitcher;
		_inventory = owner.InventoryLink;
		_state = ChargeState.Idle;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddEmptyHandler(Action listener)
	{
		_onChargeComplete += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveEmptyHandler(Action listener)
	{
		_onChargeComplete -= listener;
	}

	public void SetMachineControl(IMachineControl machineControl)
	{
		_machineControl = machineControl;
	}

	private IMachineControl GetMachineControl()
	{
		return _machineControl;
	}

	public static ObscuredFloat[] GetChargeTimes()
	{
		return _chargeTimes;
	}

	public static void SetChargeTimes(ObscuredFloat[] chargeTimes)
	{
		_chargeTimes = chargeTimes;
	}

	public static ObscuredFloat[] GetReserveChargeTimes()
	{
		return _reserveChargeTimes;
	}

	public static void SetReserveChargeTimes(ObscuredFloat[] reserveChargeTimes)
	{
		_reserveChargeTimes = reserveChargeTimes;
	}

	public float TotalCharge
	{
		get { return _totalCharge; }
	}

	public int MachineCount
	{
		get { return _machines.Count; }
	}

	public int GetShotCount()
	{
		if (_state == ChargeState.Idle)
		{
			return 0;
		}
		// While charging, this is the number of slots finished so far; once charged, firing
		// shrinks the charged list and the count follows it.
		return Mathf.Min(_chargedIndex, _chargedMachines.Count);
	}

	/// <summary>
	/// Backed by the static ChargeRate, so all instances share one field of view.
	/// </summary>
	public float ScopeFieldOfView
	{
		get { return ChargeRate; }
		set { ChargeRate = value; }
	}

	public bool HasFired
	{
		get { return _fireLatched; }
	}

	public bool FiredThisFrame
	{
		get { return _firedThisFrame; }
	}

	public float GetCharge()
	{
		if (_state == ChargeState.Idle)
		{
			return 0f;
		}
		if (_state == ChargeState.Charged)
		{
			return 1f;
		}
		return _slotProgress;
	}

	public void SetOwnerId(int slot)
	{
		_slot = slot;
		_canRecharge = _chunkRepository.DoesPlayerHaveAnyAmmunitionCubes(_slot);
		_inventory.RegisterDurationProvider(this, _slot);
	}

	public IRailgun GetFirstMachine()
	{
		if (_machines.Count > 0)
		{
			return _machines[0];
		}
		return null;
	}

	public float ComputeRemainingCharge()
	{
		int chargedCount = 0;
		for (int i = 0; i < _machines.Count; i++)
		{
			if (_machines[i].GetChargeState() == ChargeState.Charged)
			{
				chargedCount++;
			}
		}
		// With 3 active slots and 1 machine charged, remaining is 2 and the result is reserve[1] +
		// chargeTimes[1]; with all charged, the index clamps to reserve[0]. SetReserveChargeTimes
		// must have been called first.
		if (chargedCount == 0)
		{
			return _totalCharge;
		}
		int remaining = _activeSlots - chargedCount;
		float total = GetReserveChargeTimes()[Mathf.Max(0, remaining - 1)];
		for (int i = 1; i < remaining; i++)
		{
			total += _chargeTimes[i];
		}
		return total;
	}

	public void StartWatching(WeaponBase machine)
	{
		AddMachine(machine);
	}

	private void AddMachine(WeaponBase machine)
	{
		_machines.Add(machine as IRailgun);
		RefreshMachines();
	}

	public void StopWatching(WeaponBase machine)
	{
		RemoveMachine(machine as IRailgun);
	}

	private void RemoveMachine(IRailgun machine)
	{
		_machines.Remove(machine);
		_chargedMachines.Remove(machine);
		RefreshMachines();
	}

	private void RefreshMachines()
	{
		// A WeaponBase that is not an IRailgun becomes null through the as cast and is dropped
		// here.
		_machines.RemoveAll(machine => machine == null);
		// Highest level comes first, so charging and firing start with the highest-level machine;
		// equal levels keep no fixed order, since List.Sort is unstable.
		_machines.Sort(CompareByLevel);
		if (MachineCount <= 0)
		{
			_onChargeComplete();
			_state = ChargeState.Idle;
			_chargeTimer = 0f;
			for (int i = 0; i < _machines.Count; i++)
			{
				_audio.StopChargeAndComplete(_machines[i].WeaponTransform.gameObject);
				_audio.PlayFullyCharged(_machines[i].WeaponTransform.gameObject);
			}
		}
		if (_state == ChargeState.Charged && _chargedMachines.Count <= 0)
		{
			_state = ChargeState.Idle;
		}
		// Slots shrink when machines leave, and a charge already past the new slot count completes
		// at once.
		_activeSlots = Mathf.Min(MachineCount, _chargeTimes.Length);
		if (_state == ChargeState.Charging && _chargedIndex >= _activeSlots)
		{
			CompleteCharge();
		}
		RecalculateTotalCharge();
	}

	private void RecalculateTotalCharge()
	{
		int count = Mathf.Min(_activeSlots, _chargeTimes.Length);
		_totalCharge = 0f;
		for (int i = 0; i < count; i++)
		{
			// Example: times [1.0, 0.5, 0.5] with two machines give a total of 1.5.
			_totalCharge = (float)_totalCharge + (float)_chargeTimes[i];
		}
	}

	public void ProcessFrame(GameObject owner)
	{
		if (GetMachineControl() == null)
		{
			FindMachineControl(owner);
		}
		if (GetMachineControl() == null)
		{
			return;
		}
		// List.Remove drops only the first null entry.
		_machines.Remove(null);
		if (MachineCount <= 0)
		{
			return;
		}
		// This is reset only after the early returns, so a frame with no control or no machines
		// keeps the last value.
		_firedThisFrame = false;
		switch (_state)
		{
		case ChargeState.Idle:
			TryStartCharging();
			break;
		case ChargeState.Charging:
			ContinueCharging();
			break;
		case ChargeState.Charged:
			HandleFiring();
			break;
		}
	}

	private void TryStartCharging()
	{
		if (_lobbyCountdown.IsLocked())
		{
			StartCharging();
		}
	}

	private void StartCharging()
	{
		_state = ChargeState.Charging;
		_chargedIndex = 0;
		_fireLatched = false;
		_currentChargeTime = _chargeTimes[0];
		for (int i = 0; i < _activeSlots; i++)
		{
			// The charged list takes the first _activeSlots machines in sorted order, matching the
			// indices ContinueCharging walks.
			_chargedMachines.Add(_machines[i]);
		}
		_audio.PlayChargeStart(_machines[0].WeaponTransform.gameObject);
		_machines[0].BeginCharge();
	}

	public void TriggerFire()
	{
		// Recharging needs the ammunition cubes checked in SetOwnerId, the Charged state and at
		// least one spent slot; the wait is the reserve time for the number of missing shots, so 2
		// missing uses reserve[1].
		if (_canRecharge && _state == ChargeState.Charged && _chargedMachines.Count < _activeSlots)
		{
			_state = ChargeState.Charging;
			_chargedIndex = _chargedMachines.Count;
			_fireLatched = false;
			int missing = _activeSlots - _chargedIndex;
			_currentChargeTime = GetReserveChargeTimes()[missing - 1];
			_chargedMachines.Clear();
			for (int i = 0; i < _activeSlots; i++)
			{
				_chargedMachines.Add(_machines[i]);
			}
			_audio.PlayChargeStart(_machines[0].WeaponTransform.gameObject);
			_machines[0].BeginCharge();
			_inventory.TriggerAction(_slot);
		}
	}

	private void ContinueCharging()
	{
		_chargeTimer += Time.deltaTime;
		// Time past the threshold is dropped when the timer resets, and each slot waits for its
		// own table entry.
		if (_chargeTimer >= (float)_currentChargeTime && _chargedIndex < _machines.Count)
		{
			_machines[_chargedIndex].EndCharge();
			_machines[_chargedIndex].MarkCharged();
			_audio.PlayChargeComplete(_machines[_chargedIndex].WeaponTransform.gameObject);
			_audio.StopChargeAndComplete(_machines[_chargedIndex].WeaponTransform.gameObject);
			_chargedIndex++;
			_chargeTimer = 0f;
			_slotProgress = 0f;
			if (_chargedIndex == _activeSlots)
			{
				CompleteCharge();
			}
			else
			{
				_currentChargeTime = _chargeTimes[_chargedIndex];
				_machines[_chargedIndex].BeginCharge();
				_audio.PlayChargeStart(_machines[_chargedIndex].WeaponTransform.gameObject);
			}
		}
		// Example: 0.25 s into the second slot of [1.0, 0.5] gives a progress of 0.5 and a pitch
		// input of 0.25 / 1.5.
		_slotProgress = _chargeTimer / (float)_currentChargeTime;
		int index = Mathf.Min(_chargedIndex, MachineCount - 1);
		if (index >= 0)
		{
			_audio.UpdateChargePitch(_chargeTimer / (float)_totalCharge, _machines[index].WeaponTransform.gameObject);
		}
	}

	private void CompleteCharge()
	{
		_state = ChargeState.Charged;
		foreach (IRailgun machine in _chargedMachines)
		{
			// Machines not yet charged, as when a refresh cuts the slot count mid-charge, are
			// finished here.
			if (machine.GetChargeState() != ChargeState.Charged)
			{
				machine.EndCharge();
				machine.MarkCharged();
			}
			_audio.StopChargeAndComplete(machine.WeaponTransform.gameObject);
		}
	}

	private void HandleFiring()
	{
		if (IsFirePressed())
		{
			// The latch makes a held button fire only once; it must be released before the next
			// machine fires.
			if (!_fireLatched)
			{
				IRailgun machine = _chargedMachines[0];
				_chargedMachines.RemoveAt(0);
				Fire(machine);
				machine.EndCharge();
				_fireLatched = true;
				if (_chargedMachines.Count <= 0)
				{
					// Once the last shot is gone, the charger goes Idle and a later frame may
					// start a fresh charge.
					ResetCharge();
				}
			}
		}
		else
		{
			_fireLatched = false;
		}
	}

	private void ResetCharge()
	{
		_state = ChargeState.Idle;
		_chargedIndex = 0;
		_slotProgress = 0f;
	}

	private bool IsFirePressed()
	{
		return GetMachineControl().fire1 > 0f;
	}

	private void Fire(IRailgun machine)
	{
		machine.IsArmed = true;
		_firedThisFrame = true;
	}

	private void FindMachineControl(GameObject owner)
	{
		// Takes the first behaviour on the owner that implements IMachineControl; ProcessFrame
		// retries each frame until one is found.
		MonoBehaviour[] behaviours = owner.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour behaviour in behaviours)
		{
			if (behaviour is IMachineControl)
			{
				SetMachineControl(behaviour as IMachineControl);
				break;
			}
		}
	}

	private int CompareByLevel(IRailgun first, IRailgun second)
	{
		int firstLevel = first.Stats.Level;
		int secondLevel = second.Stats.Level;
		if (firstLevel > secondLevel)
		{
			return -1;
		}
		if (secondLevel > firstLevel)
		{
			return 1;
		}
		return 0;
	}

	public bool TryFire(WeaponBase machine)
	{
		// Always returns false, whatever machine is passed.
		return false;
	}
}
