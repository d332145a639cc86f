/*
 * Loads the player's level as one unsigned value and reports it both as a service answer and as a
 * task. The constructor fixes a single data key and SetupMessage requests it. ParseData stores the
 * first uint of the reply and arms OnSuccess. OnSuccess marks the task done at progress 1, then
 * calls the answer, then calls every callback chained through OnComplete with true.
 */
using System;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadPlayerLevelService : BaseService, IAnswerOnComplete<uint[]>, IServiceTaskSource, IServiceRequest, IAbstractTask, ITask
{
    private Action<bool> _onComplete;
    private string[] _keys;
    private bool _isDone;
    private float _progress;
    /// <summary>
    /// The same one-element array is reused and passed to the answer, so the receiver gets this
    /// instance rather than a copy.
    /// </summary>
    private uint[] _result = new uint[1];

    public LoadPlayerLevelService() : base(ServiceCodes.LOAD_PLAYER_LEVEL)
    {
        _keys = new string[1];
        _keys[0] = StringDecoder.GetString(-62464143);
    }

    public bool isDone
    {
        get { return _isDone; }
    }

    private void SetDone(bool isDone)
    {
        _isDone = isDone;
    }

    public float progress
    {
        get { return _progress; }
    }

    private void SetProgress(float progress)
    {
        _progress = progress;
    }

    protected override Message SetupMessage()
    {
        return ServiceMessageFactory.CreateDataRequest(_keys);
    }

    protected override void ParseData(Message message)
    {
        _result[0] = message.GetUInt(0);
        SetSuccessCallback();
    }

    public IAbstractTask OnComplete(Action<bool> callback)
    {
        // Callbacks accumulate with +=, so each call adds another listener instead of replacing
        // the last one.
        _onComplete += callback;
        return this;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<uint[]> answer)
    {
        _answer = answer;
        return this;
    }

    private void SetSuccessCallback()
    {
        _onSuccessCallback = OnSuccess;
    }

    private void OnSuccess()
    {
        SetDone(true);
        SetProgress(1f);

        var result = _answer as IServiceAnswer<uint[]>;
        if (result != null && result.succeed != null)
        {
            result.succeed(_result);
        }

        if (_onComplete != null)
        {
            _onComplete(true);
        }
    }
}
