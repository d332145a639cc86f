/*
 * Loads a uint-to-uint lookup and a separate uint value into GameDataCache, and also acts as a
 * task whose isDone, progress and OnComplete listeners are set in Callback. Execute uses the
 * cached lookup when idLookup is not null and otherwise defers to the base request. ParseData
 * stores that reply before its success callback reaches Callback.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using PlayerIOClient;
using Services.Web;

internal sealed class LoadTechPointsRequest : BaseService, IAnswerOnComplete<UintLookupData>, ServerInfoRequest, IServiceRequest, IAbstractTask, ITask
{
    private event System.Action<bool> _onComplete;

    public LoadTechPointsRequest() : base(ServiceCodes.LOAD_TECHPOINTS)
    {
        _serviceBehaviour = new ServiceBehaviour(ServiceCodes.LOAD_TECHPOINTS);
    }

    public IServiceRequest SetAnswer(IServiceAnswer<UintLookupData> answer)
    {
        _answer = answer;
        return this;
    }

    public IAbstractTask OnComplete(System.Action<bool> action)
    {
        _onComplete += action;
        return this;
    }

    public bool isDone { get; private set; }

    public float progress { get; private set; }

    public override void Execute()
    {
        if (GameDataCache.idLookup == null)
        {
            base.Execute();
        }
        else
        {
            Callback(_answer as IServiceAnswer<UintLookupData>);
        }
    }

    protected override Message SetupMessage()
    {
        var message = Message.Create(StringDecoder.GetString(-62464484));

        return message;
    }

    private void Callback(IServiceAnswer<UintLookupData> ans)
    {
        // isDone and progress are set before the answer, so task polling sees completion even when
        // no answer is attached.
        isDone = true;
        progress = 1f;

        if (ans != null && ans.succeed != null)
        {
            var answer = new UintLookupData();

            // The answer gets a new dictionary holding the cached entries, so changes to it leave
            // GameDataCache.idLookup untouched.
            answer.countsByKey = new Dictionary<uint, uint>(GameDataCache.idLookup);
            answer.totalCount = GameDataCache.invalidId;

            ans.succeed(answer);
        }

        if (_onComplete != null)
        {
            _onComplete(true);
        }
    }

    protected override void ParseData(Message m)
    {
        // ReadDictionary returns the index after the dictionary, and invalidId is read at that
        // index before offset is incremented.
        uint offset = MessageReader.ReadDictionary(m, 0, out GameDataCache.idLookup);

        GameDataCache.invalidId = m.GetUInt(offset++);

        _onSuccessCallback = () =>
        {
            IServiceAnswer<UintLookupData> ans = _answer as IServiceAnswer<UintLookupData>;
            Callback(ans);
        };
    }
}
