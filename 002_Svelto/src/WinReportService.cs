/// <summary>
/// Sends a win report request through the base web service and passes the unsigned integer at
/// element 0 of the reply to the answer's success callback.
/// </summary>
internal sealed class WinReportService : Services.Web.BaseService, Svelto.ServiceLayer.IAnswerOnComplete<uint>, IWinReportable, Svelto.ServiceLayer.IServiceRequest
{
	public WinReportService() : base(ServiceCodes.REPORT_WIN)
	{
	}

	public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<uint> answer)
	{
		this._answer = answer;
		return this;
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		return PlayerIOClient.Message.Create(StringDecoder.GetString(-62464542));
	}

	protected override void ParseData(PlayerIOClient.Message message)
	{
		uint result = message.GetUInt(0u);
		// The value is read now but delivered only when the success callback runs; if the answer
		// or its success delegate is missing, the value is dropped.
		this._onSuccessCallback = () =>
		{
			Svelto.ServiceLayer.IServiceAnswer<uint> serviceAnswer = this._answer as Svelto.ServiceLayer.IServiceAnswer<uint>;
			if (serviceAnswer != null && serviceAnswer.succeed != null)
			{
				serviceAnswer.succeed(result);
			}
		};
	}
}
