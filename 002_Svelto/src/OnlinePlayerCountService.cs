/*
 * Asks the server for the online player count. SetupMessage creates a request message with a fixed
 * type key. ParseData defers reading the reply to a success callback, which takes the first uint
 * and passes it to the answer's succeed delegate. A failure is tagged
 * GET_ONLINE_PLAYER_COUNTS_FAILED.
 */
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class OnlinePlayerCountService : BaseService, IAnswerOnComplete<uint>, IOnlinePlayerCountRequest, IServiceRequest
{
	public OnlinePlayerCountService()
		: base(ServiceCodes.GET_ONLINE_PLAYER_COUNTS_FAILED)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<uint> answer)
	{
		// The answer must be set before the reply arrives, because the success callback reads it.
		_answer = answer;
		return this;
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringDecoder.GetString(-62465171));
		return message;
	}

	protected override void ParseData(PlayerIOClient.Message message)
	{
		// Parsing happens inside the success callback rather than here. The count is the uint at
		// index 0, and nothing is delivered when the answer or its succeed delegate is null.
		_onSuccessCallback = delegate
		{
			uint playerCount = message.GetUInt(0u);
			IServiceAnswer<uint> answer = _answer as IServiceAnswer<uint>;
			if (answer != null && answer.succeed != null)
			{
				answer.succeed(playerCount);
			}
		};
	}
}
