/*
 * The garage panel of the scene: it registers itself with the GarageController on Start and
 * starts hidden. It keeps the slots it was given, the selected slot, the new-slot price and the
 * presenter its buttons talk to; the robot name field is robotNameInput. Each slot gets a button,
 * Bay0, Bay1..., that switches to it; Confirm renames the selected slot to the name field's text,
 * Purchase buys the selected slot.
 */
using System;
using System.Collections.Generic;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

public sealed class GarageView : MonoBehaviour, IChainRoot, IChainListener
{
    public UIInput robotNameInput;

    internal List<GarageSlotDependency> slots = new List<GarageSlotDependency>();
    internal uint selectedSlot;
    internal uint newSlotPrice;
    internal bool slotsShown;

    GaragePresenter _presenter;

    [Inject]
    internal GarageController Garage { private get; set; }

    void Start()
    {
        Garage.SetGarageView(this);
        Hide();
    }

    internal void SetPresenter(GaragePresenter presenter)
    {
        _presenter = presenter;
    }

    internal void PopulateSlots(List<GarageSlotDependency> garageSlots, uint selected, uint newGarageSlotPrice)
    {
        slots = garageSlots;
        selectedSlot = selected;
        newSlotPrice = newGarageSlotPrice;
        for (int i = 0; i < slots.Count; i++)
            DispatchUIMessageOnClick.AddTo(transform, "Bay" + i, i.ToString());
    }

    public void Listen<T>(T message)
    {
        if (message is string)
            _presenter.RequestUpgrade(uint.Parse((string)(object)message));
        else if (message is ButtonType && (ButtonType)Convert.ToInt32(message) == ButtonType.Confirm)
            _presenter.RequestRename(robotNameInput.value);
        else if (message is ButtonType && (ButtonType)Convert.ToInt32(message) == ButtonType.Purchase)
            Garage.BuySlot();
    }

    internal void SetCurrentGarageData(uint slot, GarageSlotDependency garageSlot)
    {
        selectedSlot = slot;
        if (slot < slots.Count)
            slots[(int)slot] = garageSlot;
    }

    internal void ForceUpdateCurrentSlot(uint slot)
    {
        selectedSlot = slot;
    }

    internal void SetNewGarageSlotPrice(uint price)
    {
        newSlotPrice = price;
    }

    internal void ShowSlots()
    {
        slotsShown = true;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
}
