/*
 * Asks the game server for two time values in a message with no arguments. ParseData reads floats
 * at indices 0 and 1 and stores a success callback rather than running it. The callback passes
 * both values as a two-element array to the answer's succeed handler, if one is set.
 */
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class RetrieveServerTimeService : BaseService, IAnswerOnComplete<float[]>, IServerTimeRequest, IServiceRequest
{
	public RetrieveServerTimeService() : base(ServiceCodes.RETRIEVE_SERVER_TIME_FAILED)
	{
	}
	
	public IServiceRequest SetAnswer(IServiceAnswer<float[]> a)
	{
		_answer = a;
		return this;
	}
	
	protected override PlayerIOClient.Message SetupMessage()
	{
		PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringDecoder.GetString(-62465263), new object[0]);
		return message;
	}
	
	protected override void ParseData(PlayerIOClient.Message a)
	{
		float time = a.GetFloat(0u);
		float time2 = a.GetFloat(1u);
		_onSuccessCallback = delegate
		{
			IServiceAnswer<float[]> serviceAnswer = _answer as IServiceAnswer<float[]>;
			if (serviceAnswer != null && serviceAnswer.succeed != null)
			{
				serviceAnswer.succeed(new float[]
				{
					time,
					time2
				});
			}
		};
	}
}
