/*
 * Service request that sends one uint id under a fixed message type. On parse it stores the id in
 * GameDataCache.pendingIds and sets a success callback that returns the same id to the answer, not
 * a value read from the reply.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class SetCurrentRobotRequest : BaseService, IServiceRequest<uint>, IAnswerOnComplete<uint>, BuySlotRequest
{
	uint _weaponId;

	public SetCurrentRobotRequest() : base(ServiceCodes.SET_CURRENT_ROBOT)
	{

	}

	public void Inject(uint weaponId)
	{
		_weaponId = weaponId;
	}

	public new IServiceRequest SetAnswer(IServiceAnswer<uint> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		Message message = Message.Create(StringDecoder.GetString(-62464992));
		message.Add(_weaponId);
		return message;
	}

	protected override void ParseData(Message message)
	{
		GameDataCache.pendingIds = new uint[]{_weaponId};
		_onSuccessCallback = delegate
		{
			IServiceAnswer<uint> answer = _answer as IServiceAnswer<uint>;
			if (answer != null && answer.succeed != null)
			{
				answer.succeed(_weaponId);
			}
		};
	}
}
