/// <summary>
/// Sends a record-enter-game web request carrying the enabled and visible flags of StateFlags. It
/// reports true to the answer once a response is parsed. The message type name comes from a
/// StringDecoder lookup.
/// </summary>
internal sealed class RecordEnterGameService : Services.Web.BaseService, Svelto.ServiceLayer.IAnswerOnComplete<bool>, Svelto.ServiceLayer.IServiceRequest<StateFlags>, IEnterGame, Svelto.ServiceLayer.IServiceRequest {
    private StateFlags flags;
    public RecordEnterGameService(StateFlags flags) : base(ServiceCodes.RECORD_ENTER_GAME) {
        this.flags = flags;
    }
    /// <summary>
    /// With this constructor, flags must be set through Inject before the message is built, or its
    /// default value is sent.
    /// </summary>
    public RecordEnterGameService() : base(ServiceCodes.RECORD_ENTER_GAME) {
    }
    public void Inject(StateFlags dependency) {
        flags = dependency;
    }
    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<bool> answer) {
        _answer = answer;
        return this;
    }
    protected override PlayerIOClient.Message SetupMessage() {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringDecoder.GetString(-62464575), new object[0]);
        message.Add(flags.isEnabled);
        message.Add(flags.isVisible);
        return message;
    }
    protected override void ParseData(PlayerIOClient.Message message) {
        // The response body is not read. Only the success handler is set, which calls the answer's
        // succeed with true if one is present.
        _onSuccessCallback = new System.Action(OnSuccess);
    }
    private void OnSuccess() {
        Svelto.ServiceLayer.IServiceAnswer<bool> answer = _answer as Svelto.ServiceLayer.IServiceAnswer<bool>;
        if (answer != null && answer.succeed != null) {
            answer.succeed.Invoke(true);
        }
    }
}
