/*
 * Decides whether the player's machine may be launched, showing feedback for the first failed
 * condition. Block add and remove events keep the current driving seat and a list of cells outside
 * the chassis, cosmetic and special categories. CanLaunch checks, in order: a seat exists, no
 * parts need repair, at least one counted cube is connected, no detached cube group exists, and no
 * wrong placements are recorded. Depending on the failed check, it raises a hint event, opens the
 * repair dialogue or shows an error dialogue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;

internal sealed class LaunchValidator : ControllerBase, IWaitForFrameworkDestruction
{
	/// <summary>
	/// Hint event raised by CanLaunch. OnDependenciesInjected subscribes HintDisplay.TriggerEvent
	/// to it.
	/// </summary>
	private Action<HintType> _OnPlayerNotReadyForInGameDrive;

	/// <summary>
	/// The most recently added seat cell. Removing any seat clears it, even if another seat is
	/// still present.
	/// </summary>
	private Cell mDrivingSeat;

	/// <summary>
	/// Cells not in the Chassis, Cosmetic or Special categories and not driving seats, used by the
	/// connectivity check.
	/// </summary>
	private List<Cell> mCubeCounter = new List<Cell>();

	/// <summary>
	/// Synchronized locks on the instance so concurrent subscribe and unsubscribe calls do not lose
	/// delegates.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddHintListener(Action<HintType> value)
	{
		_OnPlayerNotReadyForInGameDrive += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveHintListener(Action<HintType> value)
	{
		_OnPlayerNotReadyForInGameDrive -= value;
	}

	[Inject]
	internal ChunkStorage CubeEvents { private get; set; }

	[Inject]
	internal AutoRepairModel PlacementService { private get; set; }

	[Inject]
	internal GridPathfinder ShipInfoService { private get; set; }

	[Inject]
	internal CubeGroupTracker DetachedCubeRegistry { private get; set; }

	[Inject]
	internal CubeRegistry CubeRemover { private get; set; }

	[Inject]
	internal InfoDialogController ErrorDisplayService { private get; set; }

	[Inject]
	internal WrongPlacementTracker PlayerStatusService { private get; set; }

	[Inject]
	internal HintController HintDisplay { private get; set; }

    public void OnDependenciesInjected()
    {
        CubeEvents.AddBlockAddedListener(OnPluggedIn);
        CubeEvents.AddBlockRemovedListener(OnPluggedOut);
        AddHintListener(HintDisplay.TriggerEvent);
    }

    public void OnFrameworkDestroyed()
    {
        CubeEvents.RemoveCellAddedListener(OnPluggedIn);
        CubeEvents.RemoveCellRemovedListener(OnPluggedOut);
    }

    /// <summary>
    /// Each failing check shows its own feedback and returns false immediately, so the player sees
    /// only the first problem.
    /// </summary>
    public bool CanLaunch()
    {
        if (mDrivingSeat == null)
        {
            TriggerNoPilotSeatHint(HintType.ActivateWithNoPilotSeat);
            return false;
        }
        if (PlacementService.HasPartsToRepair())
        {
            PlacementService.OpenAutoRepairDialogue();
            return false;
        }
        // Fails with a hint when no counted cube is connected, and also when there are none at
        // all.
        if (!CubbiesAreFunctional())
        {
            TriggerNoPilotSeatHint(HintType.DisconnectedFunctionalCubes);
            return false;
        }
        if (DetachedCubeRegistry.GetCubeGroup().Count > 0)
        {
            ShowDetachedCubesError();
            return false;
        }
        if (PlayerStatusService.HasWrongPlacements())
        {
            ShowPlacementGlitchError();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Every debris cube but the last is unregistered silently, and only the last goes through
    /// UnregisterCube. Then the registry's own group list is cleared.
    /// </summary>
    private void ClearThemes()
    {
		FasterList<Cube> debrisCubes = DetachedCubeRegistry.GetCubeGroup();
		// The loop stops one short of the end because the last cube is handled separately below.
		for (int i = 0; i < debrisCubes.Count - 1; i++)
		{
			CubeRemover.UnregisterCubeSilently(debrisCubes[i]);
		}
		if (debrisCubes.Count > 0)
		{
			CubeRemover.UnregisterCube(debrisCubes[debrisCubes.Count - 1]);
		}
		debrisCubes.Clear();
	}

	public void ShowDetachedCubesError()
	{
		// The first callback clears the detached cubes and the second does nothing.
		GenericErrorData info = new GenericErrorData(StringTable.Instance.GetTitle(ServiceCodes.DETACHED_CUBES_DETECTED), StringTable.Instance.GetBody(ServiceCodes.DETACHED_CUBES_DETECTED), StringDecoder.GetString(-62499646), StringDecoder.GetString(-62499589), delegate
		{
			ClearThemes();
		}, delegate
		{
		});
		ErrorDisplayService.ShowError(info);
	}

	public void ShowPlacementGlitchError()
	{
		GenericErrorData info = new GenericErrorData(StringTable.Instance.GetTitle(ServiceCodes.PLACEMENT_GLITCH_DETECTED), StringTable.Instance.GetBody(ServiceCodes.PLACEMENT_GLITCH_DETECTED), StringDecoder.GetString(-62499646), delegate
		{
		});
		ErrorDisplayService.ShowError(info);
	}

	private void TriggerNoPilotSeatHint(HintType drivingModeConditionsFail)
	{
		// Raising the event does nothing when no listener is subscribed.
		if (this._OnPlayerNotReadyForInGameDrive != null)
		{
			this._OnPlayerNotReadyForInGameDrive(drivingModeConditionsFail);
		}
	}

	/// <summary>
	/// Returns true as soon as one counted cube reports IsConnected, and false for an empty list.
	/// </summary>
	private bool CubbiesAreFunctional()
	{
		for (int i = 0; i < mCubeCounter.Count; i++)
		{
			if (mCubeCounter[i].GetCube().IsConnected)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsNotInIgnoreCategories(Cell cell)
	{
		// True only when the category is none of Chassis, Cosmetic and Special.
		return cell.GetCube().GetData().category != CubeCategory.Chassis && cell.GetCube().GetData().category != CubeCategory.Cosmetic && cell.GetCube().GetData().category != CubeCategory.Special;
	}

	private void OnPluggedIn(Byte3 coordinates, Cell cube)
	{
		// Driving seats are never added to mCubeCounter, whatever their category.
		if (cube.GetCube().GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
		{
			mDrivingSeat = cube;
		}
		else if (IsNotInIgnoreCategories(cube))
		{
			mCubeCounter.Add(cube);
		}
	}

	private void OnPluggedOut(Byte3 coordinates, Cell cube)
	{
		if (cube.GetCube().GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
		{
			mDrivingSeat = null;
		}
		else if (IsNotInIgnoreCategories(cube))
		{
			mCubeCounter.Remove(cube);
		}
	}
}
