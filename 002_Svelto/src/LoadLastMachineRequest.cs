/*
 * Fetches the player's last machine, caching its id in GameDataCache.pendingIds[0] and its model
 * in GameDataCache.slotsById. Execute answers straight from that cache when both are present and
 * otherwise defers to the base request. ParseData fills the cache from the reply and sets a
 * success callback that answers from it, so both paths go through Callback.
 */
using System.Text;
using PlayerIOClient;
using Svelto.ServiceLayer;
using Services.Web;

internal sealed class LoadLastMachineRequest : BaseService, IAnswerOnComplete<MachineSlot>, ProfileRequest, IServiceRequest
{
    public LoadLastMachineRequest() : base(ServiceCodes.LOAD_MACHINE) {}

    public IServiceRequest SetAnswer(IServiceAnswer<MachineSlot> answer)
    {
        _answer = answer;
        return this;
    }

    public override void Execute()
    {
        // Conditions short-circuit in order, so pendingIds is indexed only when not null and the
        // slot is read only when its key exists.
        if (GameDataCache.pendingIds == null ||
            GameDataCache.slotsById.ContainsKey(GameDataCache.pendingIds[0]) == false ||
            GameDataCache.slotsById[GameDataCache.pendingIds[0]].machineModel == null)
        {
            base.Execute();
        }
        else
        {
            Callback(_answer as IServiceAnswer<MachineSlot>);
        }
    }

    protected override Message SetupMessage()
    {
        var message = Message.Create(StringDecoder.GetString(-62465739));

        return message;
    }

    private void Callback(IServiceAnswer<MachineSlot> ans)
    {
        if (ans != null && ans.succeed != null)
        {
            var answer = new MachineSlot();

            uint machineId = 0;
            if (GameDataCache.pendingIds != null)
            {
                machineId = GameDataCache.pendingIds[0];
            }

            // Count carries the machine id, not a number of items.
            answer.Count = machineId;
            answer.Model = new MachineModel(GameDataCache.slotsById[machineId].machineModel);

            ans.succeed(answer);
        }
    }

    protected override void ParseData(Message m)
    {
        uint machineId = m.GetUInt(0);
        byte[] machineData = m.GetByteArray(1);

        var machineModel = new MachineModel(machineData);

        if (GameDataCache.pendingIds == null)
        {
            // A one-element array is created on first use; only index 0 is used here.
            GameDataCache.pendingIds = new uint[1];
        }
        GameDataCache.pendingIds[0] = machineId;

        if (GameDataCache.slotsById.ContainsKey(machineId) == false)
        {
            GameDataCache.slotsById.Add(machineId, new GarageSlotData());
        }
        GameDataCache.slotsById[machineId].machineModel = machineModel;

        _onSuccessCallback = () =>
        {
            IServiceAnswer<MachineSlot> ans = _answer as IServiceAnswer<MachineSlot>;
            Callback(ans);
        };
    }
}
