/*
 * Renames the robot of a garage slot: sends the slot and the new name, and answers with the name
 * the server kept.
 * Reply: the name.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class RenameRobotService : BaseService, RenameRequest
{
	TierInfo _slotName;

	public RenameRobotService() : base(ServiceCodes.SET_ROBOT_NAME)
	{
	}

	public void Inject(TierInfo slotName)
	{
		_slotName = slotName;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<string> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		Message message = Message.Create("setRobotName");
		message.Add(_slotName.label);
		message.Add(_slotName.tier);
		return message;
	}

	protected override void ParseData(Message m)
	{
		string name = m.GetString(0);

		_onSuccessCallback = delegate
		{
			IServiceAnswer<string> answer = _answer as IServiceAnswer<string>;
			if (answer != null && answer.succeed != null)
				answer.succeed(name);
		};
	}
}
