/// <summary>
/// Decides which watched WeaponBase items may fire by splitting a subset into an active group and a
/// waiting group, with a countdown pool gating shots. StartWatching and StopWatching change the
/// selection, which picks a threshold from a static table and rerolls both groups. ProcessFrame
/// locates an IMachineControl on the player object if needed, then advances the timers. TryFire
/// lets an active item fire once the pool reaches zero, or a waiting item after a penalty delay,
/// and sets the flags read by HasFired and FiredThisFrame. The table, penalty duration and
/// SharedMultiplier are static and shared by all instances.
/// </summary>
internal sealed class ComboDecayTracker : FireTiming
{
	public static float SharedMultiplier;

	/// <summary>
	/// Indexed by selection size minus one to give JuiceValue, and replaced as a whole through
	/// SetThresholds.
	/// </summary>
	private static CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] PowerJuiceQuantityFromSelection;

	private static CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat PowerJuiceRechargingTime;

	private float JuiceValue;

	private float mRechargingJuiceTime;

	private bool mSelectionChanged;

	private bool mReloading;

	private bool mQuantityExhausted;

	/// <summary>
	/// Set by an active item's shot and cleared when RefillJuices rebuilds the groups; waiting
	/// items can fire only while it is set.
	/// </summary>
	private bool forceReloadingInventory;

	private IMachineControl myMachineControl;

	private System.Collections.Generic.List<WeaponBase> Selection = new System.Collections.Generic.List<WeaponBase>();

	private Svelto.DataStructures.FasterList<WeaponBase> CurrentlyActiveJuices = new Svelto.DataStructures.FasterList<WeaponBase>();

	private Svelto.DataStructures.FasterList<WeaponBase> CurrentlyWaitingJuices = new Svelto.DataStructures.FasterList<WeaponBase>();

	private float RechargePool = 0.01f;

	private System.Action OnPowerJuiceUpdate = () => { };

	public ComboDecayTracker()
	{
		if (ComboDecayTracker.PowerJuiceQuantityFromSelection == null)
		{
			ComboDecayTracker.PowerJuiceQuantityFromSelection = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[0];
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddEmptyHandler(System.Action handler)
	{
		this.OnPowerJuiceUpdate += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveEmptyHandler(System.Action handler)
	{
		this.OnPowerJuiceUpdate -= handler;
	}

	public void SetMachineControl(IMachineControl value)
	{
		this.myMachineControl = value;
	}

	private IMachineControl GetMachineControl()
	{
		return this.myMachineControl;
	}

	public static CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] GetThresholds()
	{
		return ComboDecayTracker.PowerJuiceQuantityFromSelection;
	}

	public static void SetThresholds(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] value)
	{
		ComboDecayTracker.PowerJuiceQuantityFromSelection = value;
	}

	public static void SetPenaltyDuration(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat value)
	{
		ComboDecayTracker.PowerJuiceRechargingTime = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetCurrentThreshold()
	{
		return this.JuiceValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetShotCount()
	{
		return this.Selection.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetItemTotal()
	{
		return this.Selection.Count;
	}

	public float ScopeFieldOfView
	{
		// Reads and writes the static field, so setting it through one instance changes it for
		// every instance.
		get { return ComboDecayTracker.SharedMultiplier; }
		set { ComboDecayTracker.SharedMultiplier = value; }
	}

	public bool HasFired
	{
		get { return this.mReloading; }
	}

	public bool FiredThisFrame
	{
		get { return this.mQuantityExhausted; }
	}

	private int GetThresholdCount()
	{
		return ComboDecayTracker.PowerJuiceQuantityFromSelection.Length;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetCharge()
	{
		if (this.JuiceValue == 0f && this.RechargePool == 0f)
		{
			return 1f;
		}
		// Example: JuiceValue 4 and RechargePool 1 give 1 - 0.25 = 0.75; with a positive
		// JuiceValue, a pool at or below zero clamps to 1.
		return UnityEngine.Mathf.Clamp01(1f - this.RechargePool / this.JuiceValue);
	}

	public void TriggerFire()
	{
	}

	public void SetOwnerId(int level)
	{
	}

	public void ProcessFrame(UnityEngine.GameObject playerEntity)
	{
		// The control is looked up lazily and retried on each call until one is found; until then
		// no timer advances.
		if (this.GetMachineControl() == null)
		{
			this.FindMachineControl(playerEntity);
		}
		if (this.GetMachineControl() == null)
		{
			return;
		}
		this.UpdateTimers();
	}

	private void UpdateTimers()
	{
		this.RechargePool -= UnityEngine.Time.deltaTime;
		this.mRechargingJuiceTime -= UnityEngine.Time.deltaTime;
		// A successful active shot sets this flag, and the pool is refilled only at the next
		// processed frame, so other active items can still fire until then. Both countdowns drop
		// before the reset, which leaves the pool at exactly JuiceValue.
		if (this.mSelectionChanged)
		{
			this.mSelectionChanged = false;
			this.RechargePool = this.JuiceValue;
			for (int i = 0; i < this.CurrentlyWaitingJuices.Count; i++)
			{
				this.CurrentlyWaitingJuices[i].IsArmed = true;
			}
		}
		// HasFired stays true after a shot until the fire1 input drops below 0.1.
		if (this.GetMachineControl().fire1 < 0.1f)
		{
			this.mReloading = false;
		}
		// FiredThisFrame is true only from a successful TryFire until the next ProcessFrame clears
		// it here.
		this.mQuantityExhausted = false;
		if (this.RefillJuices())
		{
			this.forceReloadingInventory = false;
		}
	}

	private void FindMachineControl(UnityEngine.GameObject playerEntity)
	{
		UnityEngine.MonoBehaviour[] componentsRef = playerEntity.GetComponents<UnityEngine.MonoBehaviour>();
		foreach (UnityEngine.MonoBehaviour item in componentsRef)
		{
			if (item is IMachineControl)
			{
				this.SetMachineControl(item as IMachineControl);
				break;
			}
		}
	}

	public void StartWatching(WeaponBase juice)
	{
		this.AddToSelection(juice);
	}

	private void AddToSelection(WeaponBase juice)
	{
		this.Selection.Add(juice);
		this.UpdateJuiceValue();
	}

	public void StopWatching(WeaponBase juice)
	{
		this.RemoveFromSelection(juice);
	}

	private void RemoveFromSelection(WeaponBase juice)
	{
		this.Selection.Remove(juice);
		this.UpdateJuiceValue();
	}

	internal System.Collections.Generic.List<WeaponBase> GetItems()
	{
		return this.Selection;
	}

	private void UpdateJuiceValue()
	{
		// Example: with thresholds [1, 2, 3] and five selected items, a is 3 and JuiceValue
		// becomes 3; with no items or an empty table it becomes 0.
		int a = UnityEngine.Mathf.Min(this.Selection.Count, ComboDecayTracker.PowerJuiceQuantityFromSelection.Length);
		if (a == 0)
		{
			this.JuiceValue = 0f;
		}
		else
		{
			this.JuiceValue = ComboDecayTracker.PowerJuiceQuantityFromSelection[a - 1];
		}
		if (this.RechargePool > this.JuiceValue)
		{
			this.RechargePool = this.JuiceValue;
		}
		// Any selection change discards both groups and rolls new ones from the updated selection.
		this.CurrentlyActiveJuices.Clear();
		this.CurrentlyWaitingJuices.Clear();
		this.RefillJuices();
		// Listeners are notified only when the selection has become empty.
		if (this.GetShotCount() == 0)
		{
			this.OnPowerJuiceUpdate();
		}
	}

	public bool TryFire(WeaponBase juice)
	{
		return this.ConsumeJuice(juice);
	}

	private bool ConsumeJuice(WeaponBase juice)
	{
		bool result = false;
		if (this.RechargePool <= 0f)
		{
			if (this.CurrentlyActiveJuices.Contains(juice))
			{
				this.CurrentlyActiveJuices.Remove(juice);
				this.mSelectionChanged = true;
				this.forceReloadingInventory = true;
				// Starts the penalty delay that waiting items must wait out before they may fire.
				this.mRechargingJuiceTime = (float)ComboDecayTracker.PowerJuiceRechargingTime;
				result = true;
			}
		}
		else
		{
			// A waiting item fires only while the pool is still above zero, after an active shot
			// has set the flag, once the penalty delay has run out, and before the groups are
			// rebuilt.
			if (this.mRechargingJuiceTime <= 0f && this.forceReloadingInventory && this.CurrentlyWaitingJuices.Contains(juice))
			{
				this.CurrentlyWaitingJuices.Remove(juice);
				result = true;
			}
		}
		if (result)
		{
			this.mReloading = true;
			this.mQuantityExhausted = true;
		}
		return result;
	}

	private bool RefillJuices()
	{
		// Groups are rebuilt only when both are empty and something is selected. In that case it
		// returns true even if the threshold table is empty and no item is picked.
		if (this.CurrentlyActiveJuices.Count == 0 && this.CurrentlyWaitingJuices.Count == 0 && this.Selection.Count > 0)
		{
			WeaponBase juice;
			// Example: five selected items and three thresholds give count 3, so one item waits
			// and two are active.
			int count = UnityEngine.Mathf.Min(this.Selection.Count, ComboDecayTracker.PowerJuiceQuantityFromSelection.Length);
			int num = count / 2;
			WeaponBase item;
			int capacity = count - num;
			this.CurrentlyActiveJuices.Clear();
			this.CurrentlyWaitingJuices.Clear();
			while (this.CurrentlyActiveJuices.Count < capacity)
			{
				item = this.Selection[UnityEngine.Random.Range(0, this.Selection.Count)];
				if (!this.CurrentlyActiveJuices.Contains(item))
				{
					this.CurrentlyActiveJuices.Add(item);
				}
			}
			while (this.CurrentlyWaitingJuices.Count < num)
			{
				juice = this.Selection[UnityEngine.Random.Range(0, this.Selection.Count)];
				if (!this.CurrentlyActiveJuices.Contains(juice) && !this.CurrentlyWaitingJuices.Contains(juice))
				{
					this.CurrentlyWaitingJuices.Add(juice);
				}
			}
			return true;
		}
		return false;
	}
}
