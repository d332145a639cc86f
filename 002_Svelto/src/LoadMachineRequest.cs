/*
 * Loads one machine by id, which Inject must set before Execute. A model already cached in
 * GameDataCache.slotsById is returned at once. Otherwise the base request runs, and ParseData
 * stores the reply's model under the id read from the message before setting a success callback
 * that answers through the same Callback.
 */
using System.Text;
using PlayerIOClient;
using Svelto.ServiceLayer;
using Services.Web;

internal sealed class LoadMachineRequest : BaseService, IAnswerOnComplete<MachineSlot>, IServiceRequest<IdHolder>, ProfileLoadRequest, IServiceRequest
{
    private uint _machineId;

    public LoadMachineRequest() : base(ServiceCodes.LOAD_MACHINE) {}

    public IServiceRequest SetAnswer(IServiceAnswer<MachineSlot> answer)
    {
        _answer = answer;
        return this;
    }

    public void Inject(IdHolder machineId)
    {
        _machineId = machineId.Id;
    }

    public override void Execute()
    {
        // A slot entry with a null model counts as missing, so the request goes out as well.
        if (GameDataCache.slotsById.ContainsKey(_machineId) == false || GameDataCache.slotsById[_machineId].machineModel == null)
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
        var message = Message.Create(StringDecoder.GetString(-62465863));
        message.Add(_machineId);

        return message;
    }

    private void Callback(IServiceAnswer<MachineSlot> ans)
    {
        if (ans != null && ans.succeed != null)
        {
            var answer = new MachineSlot();
            answer.Count = _machineId;
            // The answer gets a new MachineModel built from the cached model, looked up by the
            // injected id.
            answer.Model = new MachineModel(GameDataCache.slotsById[_machineId].machineModel);

            ans.succeed(answer);
        }
    }
    
    protected override void ParseData(Message m)
    {
        // Reply fields: index 0 is the machine id, index 1 the model bytes.
        uint machineId = m.GetUInt(0);
        byte[] machineData = m.GetByteArray(1);

        var machineModel = new MachineModel(machineData);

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
