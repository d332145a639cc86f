/*
 * Loads the player's CPU bonus.
 * Reply: the bonus.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class LoadCpuBonusService : BaseService, ICpuBonusRequest
{
	public LoadCpuBonusService() : base(ServiceCodes.LOAD_CPUBONUS)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<uint> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		return Message.Create("getCpuBonus");
	}

	protected override void ParseData(Message m)
	{
		uint bonus = m.GetUInt(0);

		_onSuccessCallback = delegate
		{
			IServiceAnswer<uint> answer = _answer as IServiceAnswer<uint>;
			if (answer != null && answer.succeed != null)
				answer.succeed(bonus);
		};
	}
}
