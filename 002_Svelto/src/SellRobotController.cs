/*
 * Handles selling the robot in the selected garage slot. A listener's startSellRobot event opens
 * the sell dialog with the summed sell price of the garage's cubes. The dialog's confirm event
 * sends a sell request for the selected slot. On success the returned balance is stored, the cubes
 * are removed from the slot store, the slot is demolished, and sell-complete listeners are
 * notified. Garage upgrades and screen back events enable the sell button only while the garage
 * holds blocks, and the three subscriptions made in OnDependenciesInjected are removed in
 * OnFrameworkDestroyed.
 */
using Mothership;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using System;
using System.Collections.Generic;
using UnityEngine;

sealed class SellRobotController : ControllerBase, IWaitForFrameworkDestruction
{
    public void AddSellCompleteListener(Action onSellComplete)
    {
        _onSellComplete += onSellComplete;
    }

    public void RemoveSellCompleteListener(Action onSellComplete)
    {
        _onSellComplete -= onSellComplete;
    }

    public void OnFrameworkDestroyed()
    {
        GarageStatus.RemoveUpgradeListener(_OnGarageSlotUpgraded);
        ScreenEvents.RemoveReadyListener(_OnScreenReady);
        ScreenEvents.RemoveBackListener(_OnScreenBack);
    }

    public void OnDependenciesInjected()
    {
        GarageStatus.AddUpgradeListener(_OnGarageSlotUpgraded);
        ScreenEvents.AddReadyListener(_OnScreenReady);
        ScreenEvents.AddBackListener(_OnScreenBack);
    }

    public void SetRobotListener(SellRobotListener listener)
    {
        // The previous listener is detached first, so only one listener's event reaches this
        // controller; the argument must not be null.
        if (_sellRobotListener != null)
        {
            _sellRobotListener.startSellRobot -= _OnStartSellRobot;
        }

        _sellRobotListener = listener;

        _sellRobotListener.startSellRobot += _OnStartSellRobot;
    }

    public void ClearRobotListener(SellRobotListener listener)
    {
        // Detaches only when the given listener is the current one, so a stale listener clearing
        // itself leaves a newer registration intact.
        if (_sellRobotListener == listener)
        {
            _sellRobotListener.startSellRobot -= _OnStartSellRobot;
            _sellRobotListener = null;
        }
    }

    public void SetSellDialog(SellRobotDialog dialog)
    {
        // Uses the same swap rule as SetRobotListener, applied to the dialog's confirm event.
        if (_sellRobotDialog != null)
        {
            _sellRobotDialog.sellSelectedGarageSlotRobot -= _OnSellSelectedGarageSlotRobot;
        }

        _sellRobotDialog = dialog;
        _sellRobotDialog.sellSelectedGarageSlotRobot += _OnSellSelectedGarageSlotRobot;
    }

    public void ClearSellDialog(SellRobotDialog dialog)
    {
        if (_sellRobotDialog == dialog)
        {
            _sellRobotDialog.sellSelectedGarageSlotRobot -= _OnSellSelectedGarageSlotRobot;
            _sellRobotDialog = null;
        }
    }

    void _OnScreenBack()
    {
        _UpdateSellTankButtonView();
    }

    void _OnScreenReady()
    {
        // Requires a dialog to have been set before the screen reports ready.
        _sellRobotDialog.gameObject.SetActive(false);
    }

    void _OnGarageSlotUpgraded()
    {
        _UpdateSellTankButtonView();
    }

    void _OnStartSellRobot()
    {
        _sellRobotDialog.SetSaleEarning(_GetEarningsFromSale());
        _sellRobotDialog.gameObject.SetActive(true);
    }

    void _OnSellSelectedGarageSlotRobot()
    {
        _ShowLoadingPopup();

        // The slot sold is whichever is selected at the moment of confirmation.
        var request = RequestFactory.Create<IRobotSellRequest, uint>(GarageStatus.SelectedSlot);
        request.SetAnswer(new ServiceAnswer<uint>(_OnSellGarageSlotRobotCompleted, _OnServiceRequestFailed));
        request.Execute();
    }

    void _UpdateSellTankButtonView()
    {
        // Example: any block in the garage enables the button, and an empty garage disables it.
        if (GarageRepository.GetAllBlocks().Count > 0)
        {
            _sellRobotListener.EnableSellRobotButton();
        }
        else
        {
            _sellRobotListener.DisableSellRobotButton();
        }
    }

    void _OnSellGarageSlotRobotCompleted(uint balance)
    {
        // The response value is the new balance and replaces the wallet's balance instead of being
        // added to it.
        Wallet.SetRPBalance(balance);

        // The blocks are read and removed from the slot store before DemolishSlot runs.
        GarageSlots.RemoveCubes(GarageRepository.GetAllBlocks());
        RobotStateWriter.RefreshCubes();
        GarageStatus.DemolishSlot();

        _HideLoadingPopup();
        _sellRobotDialog.gameObject.SetActive(false);
        _onSellComplete();
    }

    void _OnServiceRequestFailed(Svelto.ServiceLayer.ServiceBehaviour errorInfo)
    {
        _HideLoadingPopup();
        ErrorWindow.ShowStandardErrorWindow(errorInfo);
    }

    uint _GetEarningsFromSale()
    {
        // Sums the sell price of each block's cube type, skipping blocks whose out value is
        // uint.MaxValue. Example: prices 10, 20 and 5, with the third's out value at
        // uint.MaxValue, give 30.
        uint sellPrice = 0;

        ICollection<Cell> garageSlots = GarageRepository.GetAllBlocks();
        foreach (Cell garageSlot in garageSlots)
        {
            uint soldCubesSalePrice;
            uint SalePrice = CubeValues.GetSellPrice(garageSlot.GetCube().GetData().cubeType, out soldCubesSalePrice);

            if (soldCubesSalePrice == uint.MaxValue)
            {
                continue;
            }

            sellPrice += SalePrice;
        }

        return sellPrice;
    }

    void _ShowLoadingPopup()
    {
        // Keyboard shortcuts are disabled even when a popup already exists; _HideLoadingPopup
        // restores all of them.
        ShortCuts.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);

        if (_loadingDialog == null)
        {
            _loadingDialog = SceneObjectFactory.Build(Prefabs.GenericLoadingDialog);
            _loadingDialog.name = "Generic_loading_dialog";
            _loadingDialog.SetActive(true);

            GenericLoadingScreen loader = _loadingDialog.GetComponent<GenericLoadingScreen>();
            loader.text = "Loading...";
        }
    }

    void _HideLoadingPopup()
    {
        ShortCuts.SetShortCutMode(ShortCutMode.AllShortCuts);

        if (_loadingDialog != null)
        {
            // A destroyed dialog compares equal to null under Unity's equality, so the next popup
            // is built fresh.
            GameObject.Destroy(_loadingDialog);
        }
    }

    SellRobotListener _sellRobotListener;
    SellRobotDialog _sellRobotDialog;

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    [Inject] internal IWallet Wallet { private get; set; }
    [Inject] internal ChunkStorage GarageRepository { private get; set; }
    [Inject] internal CubeRegistry RobotStateWriter { private get; set; }
    [Inject] internal IGarageSlotStore GarageSlots { private get; set; }
    [Inject] internal GarageScreenComponent ScreenEvents { private get; set; }
    [Inject] internal GuiScreenManager ShortCuts { private get; set; }
    [Inject] internal GameObjectFactory SceneObjectFactory { private get; set; }
    [Inject] internal CubeSaleInventory CubeValues { private get; set; }
    [Inject] internal GarageController GarageStatus { private get; set; }

    /// <summary>
    /// The empty default delegate lets completion be raised with no listeners.
    /// </summary>
    event Action _onSellComplete = delegate { };
    GameObject _loadingDialog;
}
