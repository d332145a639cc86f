/*
 * Clears the cached garage slot given to Inject, resetting its model, tier and cube count.
 */
using Svelto.ServiceLayer;

sealed class GarageSlotResetRequest : IServiceRequest<uint>, IGarageSlotInjectable, IServiceRequest
{
    public void Inject(uint slotIndex)
    {
        _slotIndexToSell = slotIndex;
    }

    public void Execute()
    {
        // Without a prior Inject call, Execute uses slot 0, the field's default value.
        GarageSlotData slotData = GameDataCache.slotsById[_slotIndexToSell];

        slotData.machineModel = new MachineModel();
        slotData.robotTier = 0;
        slotData.numberCubes = 0;
    }

    uint _slotIndexToSell;
}
