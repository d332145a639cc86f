/*
 * Sends a REPORT_WIN service message whose only payload is the injected lose type as an int. When
 * a response is parsed, OnSuccess is stored as the success callback; it calls the answer's succeed
 * handler only if SetAnswer supplied an answer that has one.
 */
using PlayerIOClient;
using Svelto.ServiceLayer;

sealed class ReportWinRequest : Services.Web.BaseService, IServiceRequest<LoseGameData>, ServiceRequest, IAnswerOnComplete
{
	LoseType loseType;

	public ReportWinRequest() : base(ServiceCodes.REPORT_WIN)
	{}

	public void Inject(LoseGameData requestEvent)
	{
		loseType = requestEvent.loseType;
	}

	public IServiceRequest SetAnswer(IServiceAnswer answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
	    var message = Message.Create(StringDecoder.GetString(-62464527), new object[0]);
	    message.Add((int)loseType);

	    return message;
	}
    
    protected override void ParseData(Message response)
    {
        _onSuccessCallback = OnSuccess;
    }

	void OnSuccess()
	{
		IServiceAnswer serviceAnswer = _answer as IServiceAnswer;
		if (serviceAnswer != null && serviceAnswer.succeed != null)
			serviceAnswer.succeed();
	}	
}
