/*
 * Coordinates the garage screen. After the framework starts it locks input, and on every reset
 * from the slot store it requests the garage data and the slot price separately. IsReady holds
 * only once both answers have arrived and a view is set. Queued WhenReady callbacks then run once
 * and push slots, names and price to the view. Leaving the screen while SelectedSlot differs from
 * pendingSlot sets SelectedSlot to pendingSlot, notifies listeners, clears cubes and loads that
 * slot's robot.
 */
using UnityEngine;
using Svelto.Context;
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.IoC;
using System.Runtime.CompilerServices;
using UI.Popups;
using System;

sealed class GarageController : IWaitForFrameworkInitialization
{
    public GarageController()
    {
        // Every event starts as an empty delegate, so raising it never needs a null check, even
        // with no listeners.
        _onGarageConnected = delegate { };
        _garages = new List<GarageSlotDependency>();

        _onGarageNameChanged = delegate { };
        _onSlotChanged = delegate { };
        _onCancel = delegate { };
        _onReady = delegate { };
        _onUpgrade = delegate { };
        _onRefresh = delegate { };
    }

    /// <summary>
    /// SelectedSlot indexes _garages directly in many methods, so it must stay below the slot count
    /// once data has loaded.
    /// </summary>
    public uint SelectedSlot;
    public uint pendingSlot;

    /// <summary>
    /// MethodImplOptions.Synchronized locks the instance for each call, so concurrent adds and
    /// removes on these delegates do not lose listeners.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddNameListener(Action<string> _value)
    {
        _onGarageNameChanged += _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveNameListener(Action<string> _value)
    {
        _onGarageNameChanged -= _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddSlotListener(Action<uint> _value)
    {
        _onSlotChanged += _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveSlotListener(Action<uint> _value)
    {
        _onSlotChanged -= _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCancelListener(Action _value)
    {
        _onCancel += _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCancelListener(Action _value)
    {
        _onCancel -= _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddReadyListener(Action _value)
    {
        _onReady += _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveReadyListener(Action _value)
    {
        _onReady -= _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddUpgradeListener(Action _value)
    {
        _onUpgrade += _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveUpgradeListener(Action _value)
    {
        _onUpgrade -= _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddRefreshListener(Action _value)
    {
        _onRefresh += _value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveRefreshListener(Action _value)
    {
        _onRefresh -= _value;
    }

    [Inject]
    public IServiceRequestFactory RequestFactory { private get; set; }

    [Inject]
    public ChunkStorage CubeCollection { private get; set; }

    [Inject]
    public IRobotTier RobotTierService { private get; set; }

    [Inject]
    public IGarageSlotStore InitialisationSignal { private get; set; }

    [Inject]
    public AutoRepairModel PropLoader { private get; set; }

    [Inject]
    public GameObjectFactory ObjectFactory { private get; set; }

    [Inject]
    public GuiScreenManager ScreenState { private get; set; }

    [Inject]
    public IContainer Container { private get; set; }

    [Inject]
    public CubeRegistry GarageSaver { private get; set; }

    [Inject]
    public ToggleOptions CameraControl { private get; set; }

    [Inject]
    public CubeTypeDatabase RewardService { private get; set; }

    [Inject]
    public RobotShopPresenter GarageStatus { private get; set; }

    public void SetGarageView(GarageView _garageView)
    {
        _view = _garageView;
    }

    public void SetPropActivator(GaragePropActivator propActivator)
    {
        _propActivator = propActivator;
    }

    public void SetViewPosition(Vector3 _pos)
    {
        _viewPosition = _pos;
    }

    public void SetViewRotation(Vector3 _pos)
    {
        _viewRotation = _pos;
    }

    /// <summary>
    /// Requires garage data. Until then _garages is the empty list from the constructor, and
    /// indexing it throws.
    /// </summary>
    public bool GetCanBeRewarded()
    {
        return _garages[(int)SelectedSlot].canBeRewarded;
    }

    public void SetCanBeRewarded(bool competede)
    {
        _garages[(int)SelectedSlot].canBeRewarded = competede;
    }

    public RobotClass GetRobotClass()
    {
        return _garages[(int)SelectedSlot].roboClass;
    }

    public bool IsInteractionLocked()
    {
        return _isWorking;
    }

    public void SetInteractionLocked(bool isWorking)
    {
        _isWorking = isWorking;

        // When unlocking, the shortcut mode depends on whether a screen is open: AllShortCuts with
        // none open, OnlyGUINoSwitching otherwise. Locking blocks keyboard input and disables
        // camera control in every case.
        var modeForTrue = (ScreenState.GetOpenScreen() == GuiScreens.None) ? ShortCutMode.AllShortCuts : ShortCutMode.OnlyGUINoSwitching;
        ScreenState.SetShortCutMode(isWorking ? ShortCutMode.NoKeyboardInputAllowed : modeForTrue);
        CameraControl.enabled = !isWorking;
    }

    public bool IsReady()
    {
        // Needs both server answers and a view. Price and garage data come from separate requests
        // that may answer in either order.
        return _isGarageDataAvailable && _isPriceLoaded && _view != null;
    }

    public bool IsRemovingRobot()
    {
        return _isRemovingRobot;
    }

    /// <summary>
    /// Runs the callback at once when ready. Otherwise it is queued, and the queue runs only from
    /// invokeIfGarageIsActivated, which is called when the price arrives.
    /// </summary>
    public void WhenReady(Action _functionToCallWhenReady)
    {
        if (IsReady())
            _functionToCallWhenReady();
        else
            _onGarageConnected += _functionToCallWhenReady;
    }

    private void invokeIfGarageIsActivated()
    {
        if (IsReady())
        {
            _onGarageConnected();
            // The queue is replaced after running, so each callback fires once.
            _onGarageConnected = delegate { };
        }
    }

    public void AddNameObserver(Action<string> _functionToCallWhenReady)
    {
        _onGarageNameChanged += _functionToCallWhenReady;

        // A late observer is called at once with the current name and does not wait for the next
        // change.
        if(_isGarageDataAvailable)
            _functionToCallWhenReady(_garages[(int)SelectedSlot].name);
    }

    public void RemoveNameObserver(Action<string> _functionToCallWhenReady)
    {
        _onGarageNameChanged -= _functionToCallWhenReady;
    }

    public ScreenResult TryEnterGarage()
    {
        if (IsReady() && IsInteractionLocked() == false)
        {
            // Records the slot on entry so TryLeaveGarage can tell whether the selection differs
            // when leaving.
            pendingSlot = SelectedSlot;
            _view.Show();
            _propActivator.SwitchToGarageProp();

            // Writes the current robot tier and cube count into the selected slot before the view
            // shows it.
            updateCurrentGarageData();

            Analytics.TrackReset();

            return ScreenResult.Opened;
        }
        else
            return ScreenResult.NotShown;
    }

    public bool TryLeaveGarage()
    {
        if (IsGarageActive() && IsInteractionLocked() == false)
        {
            var didActiveGarageChanged = false;
            // When the selection differs from pendingSlot, SelectedSlot is set to pendingSlot.
            // Unless the shop is active, listeners are then told, current cubes are cleared and
            // that slot's robot is loaded.
            if (pendingSlot != SelectedSlot)
            {
                SelectedSlot = pendingSlot;
                didActiveGarageChanged = true;
            }

            _view.Hide();
            _propActivator.OnLeaveGarageScreen();
            if(didActiveGarageChanged && GarageStatus.IsShopActive() == false)
            {
                _onSlotChanged(SelectedSlot);
                GarageSaver.ClearCubes();
                LoadNewGarage();
                RefreshName();
            }

            return true;
        }
        else
            return false;
    }

    public void BuySlot()
    {
        pendingSlot = SelectedSlot;

        ShowLoadingDialog();

        SetInteractionLocked(true);

        // Input stays locked until onSlotBought unlocks it. Failures go to _onWorkFailed, which,
        // with the loading dialog up, offers a retry that shows the dialog again and reissues this
        // request.
        var newRequest = RequestFactory.Create<BuySlotRequest, uint>(SelectedSlot);
        newRequest.SetAnswer(new ServiceAnswer<uint>(onSlotBought, _onWorkFailed));
        newRequest.Execute();
    }

    public void OnFrameworkInitialized()
    {
        // Input stays locked from startup until the ready callback queued in onGarageInfoRetrieved
        // unlocks it.
        SetInteractionLocked(true);

        // Keeps the latest tier so updateCurrentGarageData can stamp it on the selected slot.
        RobotTierService.OnRobotTierChanged(tier => _robotTier = tier);

        // Once the slot store's counts are ready, the garage data and the price are loaded. The two
        // requests are independent and either may answer first.
        InitialisationSignal.WhenReady(() =>
                                        {
                                            getDataFromServer();
                                            retrieveSlotPrice();
                                        }); 
    }

    void getDataFromServer()
    {
        var newRequest = RequestFactory.Create<LoadGarageRequest>();
        
        // On failure, onWorkFailed hides the loading dialog, shows an error and unlocks input.
        newRequest.SetAnswer(new ServiceAnswer<GarageLoadResult>(onGarageInfoRetrieved, onWorkFailed));

        newRequest.Execute();
    }

    private void retrieveSlotPrice()
    {
        var newRequest = RequestFactory.Create<LoadPriceRequest>();

        newRequest.SetAnswer(new ServiceAnswer<uint>(onSlotPriceRetrieved, onWorkFailed));

        newRequest.Execute();
    }

    void onGarageInfoRetrieved(GarageLoadResult data)
    {
        _isGarageDataAvailable = true;
        // The slot index and list are set before sunk cubes are applied and before any callback
        // indexes _garages with SelectedSlot.
        SelectedSlot = data.slotIndex;

        _garages = data.dependencies;

        updateSunkCubesCount();

        // _onReady fires as soon as garage data is in, possibly before the price has arrived. The
        // view work below waits for full readiness.
        _onReady();

        WhenReady(() =>
                  {
                      HideLoadingDialog();
                      SetInteractionLocked(false);
                      _view.PopulateSlots(_garages, SelectedSlot, _newGarageSlotPrice);
                      _onGarageNameChanged(_garages[(int)SelectedSlot].name);
                      _propActivator.SetGarageNameAndBay(_garages[(int)SelectedSlot].name, SelectedSlot);
                      // A new pricer and presenter are built on every ready pass, replacing those
                      // from any earlier reset.
                      _slotPricer = new SlotPricer(_view, Container);
                      _garagePresenter = new GaragePresenter(_view, Container);
                      _view.SetNewGarageSlotPrice(_newGarageSlotPrice);
                      _slotPricer.UpdatePrice(_newGarageSlotPrice);
                  });
    }

    void onSlotPriceRetrieved(uint price)
    {
        _isPriceLoaded          = true;
        _newGarageSlotPrice     = price;

        // Runs queued callbacks if the garage data came first. Otherwise onGarageInfoRetrieved
        // finds everything ready and runs its callback directly.
        invokeIfGarageIsActivated();
    }

    /// <summary>
    /// Listeners fire only on a real change. SetSlotWithoutNotify changes the slot silently.
    /// </summary>
    public void SelectSlot(uint _slot)
    {
        if (_slot != SelectedSlot)
        {
            SelectedSlot = _slot;
            
            _onSlotChanged(SelectedSlot);
        }
    }

    public void SetSlotWithoutNotify(uint _slot)
    {
        SelectedSlot = _slot;
    }

    public void DemolishSlot()
    {
        // _garagePresenter exists only after the ready callback has run, so this must not be
        // called earlier.
        _garagePresenter.SendSelection(SelectedSlot);

        updateCurrentGarageData();
    }

    public void AddSlot(GarageSlotDependency newGarageInfo)
    {
        // The view is rebuilt from the whole list, so the new slot appears alongside the current
        // price.
        _garages.Add(newGarageInfo);

        _view.PopulateSlots(_garages, SelectedSlot, _newGarageSlotPrice);
        _view.ShowSlots();
    }

    private void updateSunkCubesCount()
    {
        foreach (GarageSlotDependency cubeList in _garages)
            ApplySlotCubes(cubeList);
    }

    public void ApplySlotCubes(GarageSlotDependency cubeList)
    {
        foreach (KeyValuePair<uint, uint> item in cubeList.sunkCubes)
        {
            // A stored count is applied only for cube types that both the type database and the
            // slot store know. Other entries are skipped.
            if (RewardService.HasCubeType((CubeTypeID)item.Key) && InitialisationSignal.HasCube((CubeTypeID)item.Key))
                InitialisationSignal.SetCubeCount((CubeTypeID)item.Key, item.Value);
        }
    }

    public bool IsGarageActive()
    {
        return _view.IsActive();
    }

    public void OnRobotNameFocus(GameObject _input, bool selected)
    {
        if (selected)
        {
            // Focusing the name field fills it with the stored name and blocks keyboard shortcuts
            // while typing. Losing focus restores GUI-only shortcuts.
            _view.robotNameInput.value = _garages[(int)SelectedSlot].name;
            ScreenState.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
        }
        else 
            ScreenState.SetShortCutMode(ShortCutMode.OnlyGUINoSwitching);
    }

    void updateCurrentGarageData()
    {
        int normalizedGarageSlot = (int)SelectedSlot;
        _garages[normalizedGarageSlot].robotTier = _robotTier;
        // The cube count is taken from every block now in CubeCollection, that is, the robot
        // currently loaded.
        _garages[normalizedGarageSlot].numberCubes = (uint)CubeCollection.GetAllBlocks().Count;
        
        _view.SetCurrentGarageData(SelectedSlot, _garages[normalizedGarageSlot]);
        _view.ForceUpdateCurrentSlot(SelectedSlot);

        RefreshName();
    }

    public void RefreshName()
    {
        SetSlotName(_garages[(int)SelectedSlot].name);
    }

    /// <summary>
    /// Writes the name into the selected slot, then updates listeners, the view and the garage prop
    /// so all show the same text.
    /// </summary>
    public void SetSlotName(string _text)
    {
        int normalizedGarageSlot            = (int)SelectedSlot;
        _garages[normalizedGarageSlot].name = _text;
        
        _onGarageNameChanged(_text);

        _view.SetCurrentGarageData(SelectedSlot, _garages[normalizedGarageSlot]);

        _propActivator.SetGarageNameAndBay(_text, SelectedSlot);
    }

    public void RemoveRobot()
    {
        // Stays true until the profile load finishes and onRobotRemoved clears it and raises
        // cancel.
        _isRemovingRobot = true;

        var profileLoader = new ProfileLoader();
        Container.Inject(profileLoader);
        profileLoader.LoadProfile(onRobotRemoved);
    }

    public void LoadNewGarage()
    {
        ShowLoadingDialog();
        SetInteractionLocked(true);

        // Repair data for the slot loads first, and the robot profile only after it. The dialog is
        // hidden and input unlocked only once the profile load completes.
        PropLoader.RequestRepairDataFor(SelectedSlot, () =>
                                        {
                                            var profileLoader = new ProfileLoader();
                                            Container.Inject(profileLoader);
                                            profileLoader.LoadProfileById(SelectedSlot, () =>
                                                                          {
                                                                              HideLoadingDialog();
                                                                              _onUpgrade();
                                                                              SetInteractionLocked(false);
                                                                          });
                                        });
    }

    public void ShowLoadingDialog()
    {
        // Only one dialog exists at a time, so a second call while it is shown does nothing.
        if (_loadingScreenOverDialog == null)
        {
            _loadingScreenOverDialog = ObjectFactory.Build(Prefabs.GenericLoadingDialog);
            _loadingScreenOverDialog.name = "GarageLoadingScreen";
            _loadingScreenOverDialog.SetActive(true);
            _loadingScreenOverDialog.GetComponent<GenericLoadingScreen>().text = TextUtil.GetText(TextCategory.WORLD_INFO_SIGNS, "title_eight");
        }
    }

    public void HideLoadingDialog()
    {
        // Destroy takes effect at the end of the frame. After that, Unity's overloaded == reports
        // the kept field as null, and ShowLoadingDialog builds a new dialog.
        if(_loadingScreenOverDialog != null)
            GameObject.Destroy(_loadingScreenOverDialog);
    }

    public void RefreshSlots()
    {
        _onRefresh();
    }

    public bool IsMothershipPropActive()
    {
        return _propActivator.mothershipProp.activeSelf;
    }

    public bool IsGaragePropActive()
    {
        return _propActivator.garageProp.activeSelf;
    }

    void onErrorRequest(ServiceBehaviour request)
    {
        // Retry shows the loading dialog again before reissuing the request, so the request's
        // answer handlers can hide it as usual.
        ErrorWindow.ShowErrorWindow(new GenericErrorData(request.errorTitle, request.errorBody, TextUtil.GetText(TextCategory.SPLAT_SCREEN, "retry"), request.alternativeText, () => 
                {
                    ShowLoadingDialog();
                    request.Retry(); 
                }, request.Alternative));
        HideLoadingDialog();
    }

    void onWorkFailed(ServiceBehaviour request)
    {
        HideLoadingDialog();
        _onWorkFailed(request);
        SetInteractionLocked(false);
    }

    void _onWorkFailed(ServiceBehaviour request)
    {
        // With a loading dialog in place the error offers a retry. Otherwise the standard error
        // window is shown.
        if(_loadingScreenOverDialog != null)
            onErrorRequest(request);
        else
            ErrorWindow.ShowStandardErrorWindow(request);
    }

    void onSlotBought(uint slot)
    {
        HideLoadingDialog();
        SetInteractionLocked(false);
        ScreenState.RequestScreen(GuiScreens.None, GuiInputType.Toggle);
    }

    void onRobotRemoved()
    {
        _isRemovingRobot = false;
        _onCancel();
    }

    /// <summary>
    /// Callbacks queued by WhenReady until both answers are in and a view exists.
    /// </summary>
    Action _onGarageConnected;
    bool _isWorking;
    List<GarageSlotDependency> _garages;
    SlotPricer _slotPricer;
    GaragePresenter _garagePresenter;
    uint _newGarageSlotPrice;
    uint _robotTier;
    GameObject _loadingScreenOverDialog;
    bool _isPriceLoaded;
    bool _isGarageDataAvailable;
    bool _isRemovingRobot;

    Action<string> _onGarageNameChanged;
    Action<uint> _onSlotChanged;
    Action _onCancel;
    Action _onReady;
    Action _onUpgrade;
    Action _onRefresh;

    GarageView _view;
    GaragePropActivator _propActivator;
    Vector3 _viewPosition;
    Vector3 _viewRotation;
}
