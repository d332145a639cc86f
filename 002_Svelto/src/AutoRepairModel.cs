/*
 * Loads a robot's damaged parts from a server reply, prices their repair and plays a timed repair
 * animation once a repair is bought. OnDependenciesInjected sends the first damaged-cubes request.
 * The reply is stored in _machine and fires the actions queued by WhenRepairDataReady.
 * LoadDamagedParts matches damaged keys to the machine's cubes and fills two lists, and
 * ApplyPartDarkening marks those parts. RequestAutoRepair or TryRepairWithCredits then run
 * _TimedRepair while asking the server to charge. The timer display and health bar view must be
 * supplied through their setters before these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mothership;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class AutoRepairModel : ControllerBase, IWaitForFrameworkDestruction
{
	float _healthBarFlashRate;
	float _healthBarFlashFactor;
	bool _isRepairing;
	DamagedCubesResponse _machine;
	uint _internalRepairCost;
	uint _resourceRepairCost;
	/// <summary>
	/// LoadDamagedParts fills both lists together. _TimedRepair drains this list one part at a
	/// time, while the copy below stays intact so ApplyPartDarkening can still reach every damaged
	/// part.
	/// </summary>
	FasterList<CubeOrientationState> _machinePartsToRepair;
	FasterList<CubeOrientationState> _machinePartsToRepairCopy;
	/// <summary>
	/// Set when the garage slot changes; _TimedRepair polls it between frames to cut a running
	/// repair short.
	/// </summary>
	bool _repairInterrupted;
	/// <summary>
	/// Cached from the wallet callback and 0 until the first call, so the CanAfford checks fail
	/// then unless the cost is also 0.
	/// </summary>
	uint _spendableInternalResources;
	uint _spendableResources;
	float _repairDelay;
	Action _onRepairPathCreated;
	Action _onMachineDataInitialized;
	Action _onHide;
	ChunkStorage _partProvider;
	IEditorCubeFactory _editorCubeFactory;
	IServiceRequestFactory _serviceFactory;
	IWallet _localPlayer;
	AvatarVisibility _resources;
	GuiScreenManager _gui;
	GarageController _hullEvents;
	ICubeCatalog _cubeCatalog;
	CubeTypeDatabase _cubeHealth;
	AutoRepairSettings _autoRepairSettings;
	PremiumPresenter _tuning;
	IRobotTier _robotTier;
	SellRobotController _stateEvents;
	RobotShopScreen _repairScheduler;
	ICameraPosition _cameraPosition;
	RepairTimerDisplay _timerDisplay;
	MothershipHealthBarView _healthBarView;

	/// <summary>
	/// Every delegate starts non-null so it can be invoked without a null check. The repair delay
	/// is 2 seconds until SetRepairAnimationParams replaces it.
	/// </summary>
	public AutoRepairModel()
	{
		_machinePartsToRepair = new FasterList<CubeOrientationState>();
		_machinePartsToRepairCopy = new FasterList<CubeOrientationState>();
		_repairDelay = 2f;
		_onRepairPathCreated = delegate{};
		_onMachineDataInitialized = _EmptyDelegate;
		_onHide = delegate {};
	}

	/// <summary>
	/// Synchronized locks the instance while delegates are combined, so concurrent add and remove
	/// calls do not drop listeners.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddHasRepairsListener(Action callback)
	{
		_onMachineDataInitialized += callback;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveHasRepairsListener(Action callback)
	{
		_onMachineDataInitialized -= callback;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddNoRepairsListener(Action callback)
	{
		_onHide += callback;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveNoRepairsListener(Action callback)
	{
		_onHide -= callback;
	}

	[Inject] public ChunkStorage PartProvider { private get { return _partProvider; } set { _partProvider = value; } }
	[Inject] public IEditorCubeFactory EditorCubes { private get { return _editorCubeFactory; } set { _editorCubeFactory = value; } }
	[Inject] public IServiceRequestFactory ServiceRequests { private get { return _serviceFactory; } set { _serviceFactory = value; } }
	[Inject] public IWallet Wallet { private get { return _localPlayer; } set { _localPlayer = value; } }
	[Inject] public AvatarVisibility Resources { private get { return _resources; } set { _resources = value; } }
	[Inject] public GuiScreenManager GuiNavigation { private get { return _gui; } set { _gui = value; } }
	[Inject] public GarageController HullEvents { private get { return _hullEvents; } set { _hullEvents = value; } }
	[Inject] public ICubeCatalog CubeCatalog { private get { return _cubeCatalog; } set { _cubeCatalog = value; } }
	[Inject] public CubeTypeDatabase CubeHealth { private get { return _cubeHealth; } set { _cubeHealth = value; } }
	[Inject] public AutoRepairSettings AutoRepairSettings { private get { return _autoRepairSettings; } set { _autoRepairSettings = value; } }
	[Inject] public PremiumPresenter Tuning { private get { return _tuning; } set { _tuning = value; } }
	[Inject] public IRobotTier RobotTier { private get { return _robotTier; } set { _robotTier = value; } }
	[Inject] public SellRobotController StateEvents { private get { return _stateEvents; } set { _stateEvents = value; } }
	[Inject] public RobotShopScreen RepairScheduler { private get { return _repairScheduler; } set { _repairScheduler = value; } }

	public void SetCameraPosition(ICameraPosition position)
	{
		_cameraPosition = position;
	}

	private ICameraPosition _GetCameraPosition()
	{
		return _cameraPosition;
	}

	public void SetRepairTimerDisplay(RepairTimerDisplay display)
	{
		_timerDisplay = display;
	}

	private RepairTimerDisplay _GetRepairTimerDisplay()
	{
		return _timerDisplay;
	}

	public void SetHealthBarView(MothershipHealthBarView view)
	{
		_healthBarView = view;
	}

	private MothershipHealthBarView _GetMothershipHealthBarView()
	{
		return _healthBarView;
	}

	/// <summary>
	/// Returns false during a repair even while parts remain, so no prompt or auto repair starts a
	/// second run.
	/// </summary>
	public bool HasPartsToRepair()
	{
		return _machinePartsToRepair.Count > 0 && !_isRepairing;
	}

	public bool HasRepairData()
	{
		return _machine != null;
	}

	public bool CanAffordGoldRepair()
	{
		return _spendableInternalResources >= _internalRepairCost;
	}

	public bool CanAffordCreditRepair()
	{
		return _spendableResources >= _resourceRepairCost;
	}

	public uint GetGoldCost()
	{
		return _internalRepairCost;
	}

	public uint GetCreditCost()
	{
		return _resourceRepairCost;
	}

	public bool IsRepairing()
	{
		return _isRepairing;
	}

	/// <summary>
	/// Runs the action at once if a reply is stored, otherwise queues it. _OnRepairRequestComplete
	/// fires the queue and then empties it.
	/// </summary>
	public void WhenRepairDataReady(Action action)
	{
		if (HasRepairData())
		{
			action();
		}
		else
		{
			_onRepairPathCreated += action;
		}
	}

	/// <summary>
	/// Keeps the delay and the two flash values that ApplyPartDarkening and _TimedRepair read, so
	/// call it before those.
	/// </summary>
	public void SetRepairAnimationParams(float repairRate, Material robotFrameMaterial, float damageFlickerRate, float flickerScaling)
	{
		_repairDelay = repairRate;
		_healthBarFlashRate = damageFlickerRate;
		_healthBarFlashFactor = flickerScaling;
	}

	public void OnDependenciesInjected()
	{
		_DoInitialServerRequest();
		HullEvents.AddSlotListener(_OnSlotChanged);
		Wallet.AddWalletChangedListener(_OnBalanceChanged);
		AutoRepairSettings.OnValueChanged += _OnAutoRepairSettingsChanged;
		GuiNavigation.AddMenuClosedListener(_OnMenuClosed);
		StateEvents.AddSellCompleteListener(_ShowCurrentRobotAsDamagedRobot);
		RepairScheduler.AddClosedListener(_HideTimerDisplay);
	}

	void _HideTimerDisplay()
	{
		_GetRepairTimerDisplay().gameObject.SetActive(false);
	}

	public void OnFrameworkDestroyed()
	{
		HullEvents.RemoveSlotListener(_OnSlotChanged);
		Wallet.RemoveWalletChangedListener(_OnBalanceChanged);
		AutoRepairSettings.OnValueChanged -= _OnAutoRepairSettingsChanged;
		GuiNavigation.RemoveMenuClosedListener(_OnMenuClosed);
		StateEvents.RemoveSellCompleteListener(_ShowCurrentRobotAsDamagedRobot);
		RepairScheduler.RemoveClosedListener(_HideTimerDisplay);
	}

	/// <summary>
	/// When a sale completes, drops pending parts from both lists, hides the timer and notifies the
	/// no-repairs listeners.
	/// </summary>
	void _ShowCurrentRobotAsDamagedRobot()
	{
		_machinePartsToRepair.Clear();
		_machinePartsToRepairCopy.Clear();
		_GetRepairTimerDisplay().gameObject.SetActive(false);
		_onHide();
	}

	void _OnMenuClosed()
	{
		// An automatic repair after a menu closes needs all four conditions: the setting on,
		// enough gold-side balance, no open screen, and pending parts that are not already
		// repairing.
		if (AutoRepairSettings.IsAutoRepairEnabled() && CanAffordGoldRepair() && GuiNavigation.GetOpenScreen() == GuiScreens.None && HasPartsToRepair())
		{
			RequestAutoRepair();
		}
	}

	void _OnAutoRepairSettingsChanged(bool enabled)
	{
		if (enabled && HasPartsToRepair())
		{
			RequestAutoRepair();
		}
	}

	/// <summary>
	/// Only raises the flag. The running coroutine sees it at its next wait and still finishes
	/// through _OnRepairComplete.
	/// </summary>
	void _OnSlotChanged(uint slot)
	{
		_repairInterrupted = true;
		_GetRepairTimerDisplay().gameObject.SetActive(false);
	}

	void _OnBalanceChanged(uint internal_resources, uint resources)
	{
		_spendableInternalResources = internal_resources;
		_spendableResources = resources;
	}

	public bool ShouldShowAutoRepairPrompt()
	{
		// The counterpart of _OnMenuClosed: with pending parts and no open screen, the prompt is
		// wanted exactly when auto repair is off or unaffordable.
		return HasPartsToRepair() && (!AutoRepairSettings.IsAutoRepairEnabled() || !CanAffordGoldRepair()) && GuiNavigation.GetOpenScreen() == GuiScreens.None;
	}

	public void OpenAutoRepairDialogue()
	{
		GuiNavigation.RequestScreen(GuiScreens.AutoRepairDialogue, GuiInputType.Show);
	}

	/// <summary>
	/// Reads _machine, so it needs stored repair data. It only appends to the lists; clearing them
	/// is the job of RequestRepairDataFor and _ShowCurrentRobotAsDamagedRobot.
	/// </summary>
	public void LoadDamagedParts(MachineModel machineModel)
	{
		Dictionary<Byte3, CubeOrientationState> key_to_machine_part = new Dictionary<Byte3, CubeOrientationState>();
		foreach (CubeOrientationState part in machineModel.GetCubeMap().GetCubes())
		{
			// Each part is unlocked and indexed by grid position, and its Version is set to its
			// type's slot value. A duplicate position makes Dictionary.Add throw outside the try
			// below.
			part.IsLocked = false;
			key_to_machine_part.Add(part.Position, part);
			part.Version = (uint) CubeHealth.GetSlots((CubeTypeID) part.Id);
		}

		//fills list with the machine damaged parts 
		foreach (uint damaged_key in _machine.enemyCubesDestroyed.Keys)
		{
			// A key with no part at its position throws KeyNotFoundException, which is logged and
			// the key skipped. A matched part's Version takes the reply's value, which
			// _TimedRepair subtracts from the slot value: slot value 10 and stored 4 add 6 to the
			// health bar.
			try
			{
				Byte3 key = Byte3.KeyGrid(damaged_key);
				CubeOrientationState desc = key_to_machine_part[key];
				desc.Version = _machine.enemyCubesDestroyed[damaged_key];
				
				_machinePartsToRepair.Add(desc);
				_machinePartsToRepairCopy.Add(desc);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		_internalRepairCost = _machine.playerBreadPiecesDestroyed;
		_resourceRepairCost = _machine.enemyBreadPiecesDestroyed;
		_isRepairing = false;
	}

	/// <summary>
	/// Iterates a copy so the stored copy list survives. Each damaged part gets the
	/// MachinePartDarkener that _TimedRepair later looks up. With no loaded parts nothing happens,
	/// not even a health bar update.
	/// </summary>
	public void ApplyPartDarkening()
	{
		if (_machinePartsToRepairCopy.Count > 0)
		{
			FasterList<CubeOrientationState> damaged_machine_parts = new FasterList<CubeOrientationState>(_machinePartsToRepairCopy);
			while (damaged_machine_parts.Count > 0)
			{
				CubeOrientationState machine_part = damaged_machine_parts[0];
				Cell cell = PartProvider.GetBlockAtIndex(machine_part.Position);
				Cube item = cell.GetCube();
				GameObject victim = cell.GetGameObject();
				MachinePartDarkener darkener = victim.AddComponent<MachinePartDarkener>();
				// Float ratio of health to max health, capped at 0.2: 50 of 100 gives 0.2, and 10
				// of 100 gives 0.1.
				float percent = Math.Min((float) item.Health / item.MaxHealth, 0.2f);
				darkener.Initialize(_healthBarFlashFactor, _healthBarFlashRate, percent);
				damaged_machine_parts.UnorderredRemoveAt(0);
			}
			_UpdateHealthBar();
		}
	}

	public void RefreshRepairState()
	{
		_GetRepairTimerDisplay().gameObject.SetActive(HasPartsToRepair());
		if (HasPartsToRepair())
		{
			_onMachineDataInitialized();
		}
		else
		{
			_onHide();
		}
	}

	private void _UpdateHealthBar()
	{
		// Sums every cube in the provider, damaged or not, so the bar shows the whole machine's
		// health.
		int current_health = 0;
		int max_health = 0;
		HashSet<Cube> editor_cubes = PartProvider.GetCubeSet();
		foreach (Cube c in editor_cubes)
		{
			current_health += c.Health;
			max_health += c.MaxHealth;
		}
		_GetMothershipHealthBarView().InitializeValues(current_health, max_health);
	}

	public void RequestAutoRepair()
	{
		// The animation starts before the server answers, and false selects the gold-side repair.
		// If the balance falls short, the repair dialogue opens instead.
		if (CanAffordGoldRepair())
		{
			_StartRepairAnimations();
			_Server_ExecuteRepairMachinePath(false);
			Analytics.TrackLevelScore(_internalRepairCost);
		}
		else
		{
			GuiNavigation.RequestScreen(GuiScreens.AutoRepairDialogue, GuiInputType.Show);
		}
	}

	/// <summary>
	/// Returns false and changes nothing when credits fall short; otherwise it sends the request
	/// with true, which selects a credit repair.
	/// </summary>
	public bool TryRepairWithCredits()
	{
		if (CanAffordCreditRepair())
		{
			_StartRepairAnimations();
			_Server_ExecuteRepairMachinePath(true);
			Analytics.TrackLevelTime(_resourceRepairCost);
			return true;
		}
		return false;
	}

	private void _StartRepairAnimations()
	{
		// onStart sets _isRepairing, which turns HasPartsToRepair false. _OnRepairComplete runs
		// whenever the coroutine ends, whether the repair was interrupted or not.
		TaskRunner.Instance.Run(_TimedRepair(_repairDelay, delegate
		{
			_isRepairing = true;
			_onMachineDataInitialized();
			_GetRepairTimerDisplay().StartRepairCostAnimation(_repairDelay);
		}, _OnRepairComplete));
	}

	IEnumerator _TimedRepair(float totalRepairTime, Action onStart, Action onComplete)
	{
		onStart();

		// Cleared after onStart so that a slot change from before this run does not cancel it.
		_repairInterrupted = false;
		Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62488814), Fabric.EventAction.PlaySound, null, null);
		// Each step lasts the remaining time divided by the remaining parts plus one, and the
		// slice is the number of parts fixed per step, at least 1. With 2 s and 9 parts a step is
		// 0.2 s; at a 0.016 s frame the ratio 0.08 rounds to 0, so 1 part is fixed per step. With
		// 199 parts a step is 0.01 s, and 1.6 rounds to 2 parts.
		float health_update_time = totalRepairTime / (_machinePartsToRepair.Count + 1);
		int health_bar_slice = Mathf.Max(Mathf.RoundToInt(Time.deltaTime / health_update_time), 1);
		int binned_cubes_count = 0;

		while (_machinePartsToRepair.Count > 0)
		{
			CubeOrientationState desc = _machinePartsToRepair[0];
			GameObject cube = PartProvider.GetObjectAtIndex(desc.Position);
			CubeTypeData machine_part_data = CubeCatalog.CubeTypeDataOf((CubeTypeID) desc.Id);

			// Needs the MachinePartDarkener that ApplyPartDarkening added to this part's object.
			_GetMothershipHealthBarView().AddHealth(CubeHealth.GetSlots(machine_part_data.cubeData.cubeType) - (int)desc.Version);
			MachinePartDarkener machine_part_darkener = cube.GetComponent<MachinePartDarkener>();
			machine_part_darkener.PlayRepairAnimation();
			_machinePartsToRepair.RemoveAt(0);

			binned_cubes_count++;
			if (binned_cubes_count >= health_bar_slice)
			{
				health_update_time = totalRepairTime / (_machinePartsToRepair.Count + 1);
				health_bar_slice = Mathf.Max(Mathf.RoundToInt(Time.deltaTime / health_update_time), 1);
				binned_cubes_count = 0;
				float wait_time = health_update_time;
				while (wait_time > 0f)
				{
					totalRepairTime = totalRepairTime - Time.deltaTime;
					wait_time = wait_time - Time.deltaTime;

					if (_repairInterrupted)
					{
						break;
					}
					yield return null;
				}

				// An interruption stops the cost animation, exits with the unrepaired parts still
				// listed, and skips the one-second linger below.
				if (_repairInterrupted)
				{
					_GetRepairTimerDisplay().StopRepairCostAnimation();
					break;
				}
			}
		}

		if (!_repairInterrupted)
		{
			float linger_for_animation = 1.0f;
			while (linger_for_animation > 0.0f)
			{
				linger_for_animation = linger_for_animation - Time.deltaTime;
				yield return null;
			}
		}

		onComplete();
	}

	void _OnRepairComplete()
	{
		// Stops the sound posted with the same id when _TimedRepair began, then resets both flags
		// so later checks see no running repair.
		Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62488796), Fabric.EventAction.PlaySound, null, null);
		Fabric.EventManager.Instance.PostEvent(StringDecoder.GetString(-62488814), Fabric.EventAction.StopSound, null, null);
		_repairInterrupted = false;
		_isRepairing = false;
		_GetRepairTimerDisplay().gameObject.SetActive(false);
		_onHide();
	}

	void _DoInitialServerRequest()
	{
		IEmptyRequest request = ServiceRequests.Create<IEmptyRequest>();
		request.SetAnswer(new ServiceAnswer<DamagedCubesResponse>(_OnRepairRequestComplete, DefaultServiceErrorHandler));
		request.Execute();
	}

	void _Server_ExecuteRepairMachinePath(bool resourceRepair)
	{
		IExecutable request = ServiceRequests.Create<IExecutable, bool>(resourceRepair);
		request.SetAnswer(new ServiceAnswer<ProfileData2>(_OnConfirmRepairRequestComplete, DefaultServiceErrorHandler));
		request.Execute();
	}

	void _OnConfirmRepairRequestComplete(ProfileData2 get_balance_response)
	{
		// Swaps in an empty reply, so HasRepairData stays true. The wallet takes the returned
		// balances, and analytics record the cost only when the repair was charged.
		_machine = new DamagedCubesResponse();
		Wallet.SetBalance(new Balance(get_balance_response.rpBalance, get_balance_response.gcBalance));
		if (get_balance_response.repairCharged)
		{
			Analytics.TrackProgress(_internalRepairCost, RobotTier.currentTier);
		}
	}

	public void RequestRepairDataFor(uint robotId, Action callback)
	{
		// Clears the lists first because LoadDamagedParts only appends. The callback runs after
		// the reply is stored and the queued actions have fired.
		_machinePartsToRepair.Clear();
		_machinePartsToRepairCopy.Clear();
		IRetrieveDamagedCubesRequest request = ServiceRequests.Create<IRetrieveDamagedCubesRequest, uint>(robotId);
		request.SetAnswer(new ServiceAnswer<DamagedCubesResponse>(delegate(DamagedCubesResponse machine)
		{
			_OnRepairRequestComplete(machine);
			callback();
		}, DefaultServiceErrorHandler));
		request.Execute();
	}

	void _OnRepairRequestComplete(DamagedCubesResponse machine)
	{
		_machine = machine;
		_onRepairPathCreated();
		_onRepairPathCreated = delegate {};
	}

	void DefaultServiceErrorHandler(ServiceBehaviour error)
	{
		ErrorWindow.ShowStandardErrorWindow(error);
	}

	static void _EmptyDelegate() {}
}
