/*
 * Decides whether the selected cube may be placed. TryPlaceCube runs a fixed chain of checks and
 * returns true only when all of them pass, raising the event of the first check that fails. Cost
 * values and the damaged-machine flag live in fields fed by listeners that are hooked up in
 * OnDependenciesInjected.
 */
using System;

using Fabric;

using Svelto.IoC;

sealed class CubePlacementController : ControllerBase
{
	/// <summary>
	/// Marks a cost that has not been received; IsWithinCostLimit returns false while either cost
	/// still holds this value.
	/// </summary>
	const float NOT_SET = uint.MaxValue;

	float currentCost     = NOT_SET;
	float maxCost         = NOT_SET;
	bool  isMachineIntact = true;

	/// <summary>
	/// Each event starts with an empty handler, so it can be invoked without a null check before
	/// anyone subscribes.
	/// </summary>
	Action<CubeTypeID> onCubeSelected       = delegate { };
	Action             onCostExceeded       = delegate { };
	Action             onDrivingSeatBlocked = delegate { };
	Action             onLocked             = delegate { };

	public void AddCubeSelectedListener(Action<CubeTypeID> listener)
	{
		onCubeSelected += listener;
	}

	public void RemoveCubeSelectedListener(Action<CubeTypeID> listener)
	{
		onCubeSelected -= listener;
	}

	public void AddCostExceededListener(Action listener)
	{
		onCostExceeded += listener;
	}

	public void RemoveCostExceededListener(Action listener)
	{
		onCostExceeded -= listener;
	}

	public void AddDrivingSeatBlockedListener(Action listener)
	{
		onDrivingSeatBlocked += listener;
	}

	public void RemoveDrivingSeatBlockedListener(Action listener)
	{
		onDrivingSeatBlocked -= listener;
	}

	public void AddLockedListener(Action listener)
	{
		onLocked += listener;
	}

	public void RemoveLockedListener(Action listener)
	{
		onLocked -= listener;
	}

	[Inject]
	internal ICubeHolder           CubeHolder         { private get; set; }
	[Inject]
	internal IRaycastState         PowerChecker       { private get; set; }
	[Inject]
	internal IGarageSlotStore      CubeCounter        { private get; set; }
	[Inject]
	internal CubeTypeCounter       DrivingSeatCounter { private get; set; }
	[Inject]
	internal ComponentBase         TimeProvider       { private get; set; }
	[Inject]
	internal CubeTypeDatabase      CubeCostProvider   { private get; set; }
	[Inject]
	internal AutoRepairModel       ActionRegistry     { private get; set; }
	[Inject]
	internal WeaponCategoryTracker UnlockChecker      { private get; set; }
	[Inject]
	internal HintController        ItemDispenser      { private get; set; }

	public void OnDependenciesInjected()
	{
		TimeProvider.AddPowerObserver((uint value) => maxCost = value);
		TimeProvider.AddCubePowerObserver((uint value) => currentCost = value);
		// isMachineIntact turns false while repairs are pending and back to true in OnNoRepairs.
		ActionRegistry.AddHasRepairsListener(() => isMachineIntact = false);
		ActionRegistry.AddNoRepairsListener(OnNoRepairs);
	}

	public bool TryPlaceCube()
	{
		// The order matters: the first failing check ends the chain and only its event fires. With
		// zero cubes left, for example, neither cost nor lock is reported.
		if (isMachineIntact)
		{
			if (CubeCounter.GetCubeCount(CubeHolder.selectedCubeID) > 0)
			{
				if (IsWithinCostLimit())
				{
					if (IsDrivingSeatAlreadyPlaced() == false)
					{
						if (IsCubeUnlocked())
						{
							// A failure of this final aim check raises no event; the method just
							// returns false.
							if (PowerChecker.IsHitValid() && PowerChecker.IsSelectionValid() == false)
								return true;
						}
						else
							onLocked();
					}
					else
						onDrivingSeatBlocked();
				}
				else
					onCostExceeded();
			}
			else
			{
				onCubeSelected(CubeHolder.selectedCubeID);
				EventManager.Instance.PostEvent(StringDecoder.GetString(-62489960), EventAction.PlaySound);
			}
		}
		else if (PowerChecker.IsHitValid() && PowerChecker.IsSelectionValid() == false)
		{
			// Aiming at a valid spot on a damaged machine plays the sound and notifies
			// ItemDispenser instead of placing.
			EventManager.Instance.PostEvent(StringDecoder.GetString(-62489960), EventAction.PlaySound);
			ItemDispenser.OnAttemptEditDamagedMachine();
		}

		return false;
	}

	void OnNoRepairs()
	{
		isMachineIntact = true;
	}

	bool IsWithinCostLimit()
	{
		if (currentCost != NOT_SET && maxCost != NOT_SET)
		{
			uint cubePrice = CubeCostProvider.GetPrice(CubeHolder.selectedCubeID);

			// Example: currentCost 900, price 150 and maxCost 1000 give 1050 > 1000, so the check
			// fails.
			return currentCost + cubePrice <= maxCost;
		}

		return false;
	}

	bool IsDrivingSeatAlreadyPlaced()
	{
		// Blocks only a second seat; other cube types, and a seat while the count is zero, pass.
		return CubeHolder.selectedCubeID == CubeTypeID.DrivingSeatCubeID && DrivingSeatCounter.GetCount(CubeTypeID.DrivingSeatCubeID) != 0;
	}

	bool IsCubeUnlocked()
	{
		return UnlockChecker.CanPlace(CubeHolder.selectedCubeID);
	}
}
