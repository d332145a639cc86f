/*
 * Requests a new garage slot. From the reply it updates the cached balance and slot table, then
 * answers with a record for the new slot.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class GarageSlotPurchaseRequest : BaseService, IAnswerOnComplete<SlotRecord>, IBuyGarageSlotRequest, IServiceRequest
{
    public GarageSlotPurchaseRequest() : base(ServiceCodes.BUY_GARAGE_SLOT, 0)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<SlotRecord> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create(StringDecoder.GetString(-62466861));
        return message;
    }

    /// <summary>
    /// Reply layout: soft currency as a uint at index 0, hard currency at 1, and the slot name at
    /// 2.
    /// </summary>
    protected override void ParseData(Message message)
    {
        Balance balance = new Balance();
        balance.softCurrency = message.GetUInt(0);
        balance.hardCurrency = message.GetUInt(1);

        GameDataCache.statIds = new uint[] { balance.softCurrency, balance.hardCurrency };

        // The new id is the current number of cached slots, so with slots 0, 1 and 2 cached the
        // new slot becomes 3; this assumes the ids run contiguously from zero.
        uint slotId = (uint)GameDataCache.slotsById.Count;

        SlotRecord result = new SlotRecord();
        result.slotId = slotId;
        result.cubeIds = new uint[] { balance.softCurrency, balance.hardCurrency };
        result.slotName = message.GetString(2);

        GarageSlotData slotData = new GarageSlotData();
        slotData.name = result.slotName;
        slotData.robotTier = 0;
        slotData.numberCubes = 0;
        // The cached slot starts empty, with tier 0, no cubes and a fresh machine model.
        slotData.machineModel = new MachineModel();

        GameDataCache.slotsById[slotId] = slotData;

        // The record is captured here so that succeed receives it when the success callback fires.
        _onSuccessCallback = delegate
        {
            IServiceAnswer<SlotRecord> answer = _answer as IServiceAnswer<SlotRecord>;

            if (answer != null && answer.succeed != null)
                answer.succeed(result);
        };
    }
}
