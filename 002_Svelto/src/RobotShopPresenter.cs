/*
 * Drives the robot shop screen. Opening it shows the view and a loading dialog and fetches the
 * shop item list once. It then loads the selected robot's model from the server and builds it as
 * static cubes for display. Choosing a robot reloads only when its index differs from the one
 * loaded. A purchase sends the loaded index, and the response adds a new garage slot, credits and
 * unlocks cubes, and refreshes wallet, CPU bonus and timers. The view and prop activator must be
 * set before OpenRobotShop, and any request failure hides the loading dialog and shows the
 * standard error window.
 */
using System;
using System.Collections.Generic;
using Mothership;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

sealed class RobotShopPresenter
{
    /// <summary>
    /// ShowLoadingScreen builds a dialog only while this compares equal to null, which under
    /// Unity's equality also holds once the dialog has been destroyed.
    /// </summary>
    GameObject _loadingDialog;
    List<ItemInfo> _robotItems = new List<ItemInfo>();
    /// <summary>
    /// _itemsLoaded makes the item list fetch happen once per presenter. _robotLoaded and
    /// _loadedRobotIndex record which robot's cubes are on screen, so reselecting that robot skips
    /// the request.
    /// </summary>
    bool _itemsLoaded;
    bool _robotLoaded;
    uint _loadedRobotIndex;
    uint _selectedRobotIndex;
    /// <summary>
    /// Cube GameObjects built for the displayed robot; they are destroyed before each rebuild and
    /// when the shop closes.
    /// </summary>
    FasterList<GameObject> _staticCubes = new FasterList<GameObject>();
    /// <summary>
    /// The empty default delegate lets the name be announced with no listeners attached.
    /// </summary>
    Action<string> _onNameChanged = delegate { };
    RobotShopView _shopView;
    GaragePropActivator _propActivator;

    public void AddNameListener(Action<string> listener)
    {
        _onNameChanged += listener;
    }

    public void RemoveNameListener(Action<string> listener)
    {
        _onNameChanged -= listener;
    }

    [Inject] internal GameObjectFactory SceneObjectFactory { private get; set; }
    [Inject] internal IServiceRequestFactory RequestFactory { private get; set; }
    [Inject] internal GuiScreenManager ShortCuts { private get; set; }
    [Inject] internal CubeRegistry GarageStore { private get; set; }
    [Inject] internal GarageController GarageState { private get; set; }
    [Inject] internal IWallet PlayerWallet { private get; set; }
    [Inject] internal ComponentBase RobotCatalog { private get; set; }
    [Inject] internal ICpuBonusService CpuBonuses { private get; set; }
    [Inject] internal IGarageSlotStore GarageSlots { private get; set; }
    [Inject] internal IEditorCubeFactory CubeFactory { private get; set; }
    [Inject] internal IUnlockedCubesData UnlockedCubes { private get; set; }
    [Inject] internal PremiumPresenter ProgressTracker { private get; set; }

    public void SetShopView(RobotShopView view)
    {
        _shopView = view;
    }

    RobotShopView GetShopView()
    {
        return _shopView;
    }

    public void SetPropActivator(GaragePropActivator propActivator)
    {
        _propActivator = propActivator;
    }

    GaragePropActivator GetPropActivator()
    {
        return _propActivator;
    }

    public ScreenResult OpenRobotShop()
    {
        // While garage interaction is locked, nothing is shown and NotShown is returned.
        if (!GarageState.IsInteractionLocked())
        {
            GetShopView().Show();
            GetPropActivator().SwitchToRobotShopProp();
            GarageStore.HideCubes();
            ShowLoadingScreen();

            // The first opening fetches the item list and loads the robot from that callback.
            // Later openings go straight to LoadSelectedRobot.
            if (!_itemsLoaded)
            {
                IRobotShopRequest request = RequestFactory.Create<IRobotShopRequest>();
                request.SetAnswer(new ServiceAnswer<GarageSlotHolder>(OnShopItemsLoaded, OnRequestFailed));
                request.Execute();
            }
            else
            {
                LoadSelectedRobot();
            }

            return ScreenResult.Opened;
        }

        return ScreenResult.NotShown;
    }

    public bool CloseRobotShop()
    {
        // Clearing the flag forces the next opening to rebuild the robot, because its cubes are
        // destroyed below.
        _robotLoaded = false;
        GetShopView().Hide();
        GetPropActivator().OnLeaveRobotShopScreen();
        ClearStaticCubes();
        GarageState.LoadNewGarage();
        GarageState.RefreshName();
        return true;
    }

    public bool IsShopActive()
    {
        return GetShopView().IsActive;
    }

    public void ShowLoadingScreen()
    {
        // Calling this again while a dialog exists does nothing, so input is locked once per
        // dialog.
        if (_loadingDialog == null)
        {
            _loadingDialog = SceneObjectFactory.Build(Prefabs.GenericLoadingDialog);
            _loadingDialog.name = StringDecoder.GetString(-62466189);
            _loadingDialog.SetActive(true);
            _loadingDialog.GetComponent<GenericLoadingScreen>().text = "Loading...";
            ShortCuts.SetInputLocked(true);
        }
    }

    public void HideLoadingScreen()
    {
        if (_loadingDialog != null)
        {
            // The field keeps pointing at the destroyed object, which Unity treats as null, so the
            // next ShowLoadingScreen builds a fresh dialog.
            UnityEngine.Object.Destroy(_loadingDialog);
            ShortCuts.SetInputLocked(false);
        }
    }

    void OnRequestFailed(ServiceBehaviour errorInfo)
    {
        HideLoadingScreen();
        ErrorWindow.ShowStandardErrorWindow(errorInfo);
    }

    void OnShopItemsLoaded(GarageSlotHolder holder)
    {
        _robotItems = holder.Items;
        _itemsLoaded = true;
        GetShopView().SetItems(_robotItems);
        LoadSelectedRobot();
    }

    void LoadSelectedRobot()
    {
        // Example: with robot 2 loaded, SelectRobot(2) only hides the loading dialog, while
        // SelectRobot(3) clears the flag and requests robot 3.
        if (!_robotLoaded || _selectedRobotIndex != _loadedRobotIndex)
        {
            _robotLoaded = false;
            ShowLoadingScreen();

            IRobotSelectRequest request = RequestFactory.Create<IRobotSelectRequest, uint>(_selectedRobotIndex);
            request.SetAnswer(new ServiceAnswer<RawDataHolder>(data =>
            {
                // Old cubes are cleared in the response rather than before the request, so the
                // previous robot stays visible while loading.
                ClearStaticCubes();
                MachineModel model = new MachineModel(data.Bytes);
                BuildStaticCubes(model);
                HideLoadingScreen();
                _robotLoaded = true;
                _loadedRobotIndex = _selectedRobotIndex;

                // The selected index is used directly as a position in the item list, so indices
                // must follow the order of the shop response.
                ItemInfo item = _robotItems[(int)_selectedRobotIndex];
                GetPropActivator().SetRobotName(item.GetTitle(), item.GetCost());
                GetShopView().ShowItem(item);
                _onNameChanged(item.GetTitle());
            }, OnRequestFailed));
            request.Execute();
        }
        else
        {
            HideLoadingScreen();
        }
    }

    public void SelectRobot(uint index)
    {
        _selectedRobotIndex = index;
        LoadSelectedRobot();
    }

    public void WatchWalletChanges()
    {
        // The handler removes itself on the first wallet change, so each call watches for exactly
        // one change.
        PlayerWallet.AddWalletChangedListener(OnWalletChanged);
    }

    void OnWalletChanged(uint previousBalance, uint currentBalance)
    {
        PlayerWallet.RemoveWalletChangedListener(OnWalletChanged);

        ItemInfo item = _robotItems[(int)_selectedRobotIndex];
        // Example: a cost of 500 with a new balance of 600 opens the confirmation dialog, while a
        // balance of 400 opens the not-enough-money dialog.
        if (item.GetCost() <= currentBalance)
        {
            GetShopView().ShowConfirmationDialog(item.GetCost());
        }
        else
        {
            GetShopView().ShowNotEnoughMoneyDialog();
        }
    }

    public void PurchaseRobot()
    {
        GetShopView().CloseConfirmationDialog();
        ShowLoadingScreen();

        // The purchase targets the robot whose cubes were last loaded, tracked by
        // _loadedRobotIndex.
        IRobotPurchaseRequest request = RequestFactory.Create<IRobotPurchaseRequest, uint>(_loadedRobotIndex);
        request.SetAnswer(new ServiceAnswer<BuyRobotResponse>(OnRobotPurchased, OnRequestFailed));
        request.Execute();
    }

    public void CloseBuyConfirmation()
    {
        GetShopView().CloseConfirmationDialog();
    }

    public void CloseNotEnoughMoney()
    {
        GetShopView().CloseNotEnoughMoneyDialog();
    }

    void OnRobotPurchased(BuyRobotResponse response)
    {
        HideLoadingScreen();

        ItemInfo item = _robotItems[(int)_selectedRobotIndex];
        item.SetEnabled(true);

        GarageSlotDependency slot = new GarageSlotDependency(response._newGarageSlotIndex);
        slot.name = item.GetTitle();
        slot.robotTier = item.GetLevel();
        slot.canBeRewarded = true;
        // The slot records the server's map of added cube types and counts as its sunk cubes.
        slot.sunkCubes = response._addedCubes;

        List<uint> newlyUnlockedCubes = new List<uint>();
        // Each added cube type is credited with its count in the slot store. Types not yet
        // unlocked are collected and then unlocked in a single call.
        foreach (KeyValuePair<uint, uint> addedCube in response._addedCubes)
        {
            GarageSlots.AddCube((CubeTypeID)addedCube.Key, addedCube.Value);
            if (!UnlockedCubes.IsCubeUnlocked((CubeTypeID)addedCube.Key))
            {
                newlyUnlockedCubes.Add(addedCube.Key);
            }
        }

        UnlockedCubes.UnlockNodes(newlyUnlockedCubes.ToArray());

        // The new slot is selected without notification, then added, then filled with its cubes.
        GarageState.SetSlotWithoutNotify(response._newGarageSlotIndex);
        GarageState.AddSlot(slot);
        GarageState.ApplySlotCubes(slot);

        CpuBonuses.SetValue(response._cpuBonus);
        PlayerWallet.RefreshBalance();

        GameDataCache.serverTime.Timeout = TimeSpan.MaxValue;
        ProgressTracker.RequestRemainingTime();

        ShortCuts.OnShortCutPressed(GuiScreens.None);
        Analytics.TrackNamedIncrement(item.GetTitle(), item.GetLevel());
    }

    void BuildStaticCubes(MachineModel model)
    {
        foreach (CubeOrientationState cubeState in model.GetCubeMap().GetCubes())
        {
            // Each cube's byte-grid position is converted to world space and its facing to an
            // orientation before it is built.
            GameObject cube = CubeFactory.BuildStaticCube((CubeTypeID)cubeState.Id, CubeGeometry.ByteGridToWorld(cubeState.Position), CubeOrientationState.GetOrientation(cubeState.Facing));
            _staticCubes.Add(cube);
        }
    }

    void ClearStaticCubes()
    {
        for (int i = 0; i < _staticCubes.Count; i++)
        {
            UnityEngine.Object.Destroy(_staticCubes[i]);
        }

        _staticCubes.Clear();
    }
}
