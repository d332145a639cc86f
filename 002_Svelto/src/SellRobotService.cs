/*
 * Sells the robot of a garage slot: sends the slot, and answers with the player's RP balance
 * after the sale.
 * Reply: the RP balance.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class SellRobotService : BaseService, IRobotSellRequest
{
	uint _slot;

	public SellRobotService() : base(ServiceCodes.SELL_ROBOT_REQUEST)
	{
	}

	public void Inject(uint slot)
	{
		_slot = slot;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<uint> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		Message message = Message.Create("sellRobot");
		message.Add(_slot);
		return message;
	}

	protected override void ParseData(Message m)
	{
		uint balance = m.GetUInt(0);

		_onSuccessCallback = delegate
		{
			IServiceAnswer<uint> answer = _answer as IServiceAnswer<uint>;
			if (answer != null && answer.succeed != null)
				answer.succeed(balance);
		};
	}
}
