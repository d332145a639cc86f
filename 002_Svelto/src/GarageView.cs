/*
 * The garage panel of the scene: it registers itself with the GarageController on Start and
 * starts hidden. It keeps the slots it was given, the selected slot, the new-slot price and the
 * presenter its buttons talk to; the robot name field is robotNameInput.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

public sealed class GarageView : MonoBehaviour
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
