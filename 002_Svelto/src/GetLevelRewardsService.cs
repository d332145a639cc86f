/*
 * Loads the rewards of the player's last battle: the result, XP and currencies gained, bonuses,
 * the new RP balance and the tech points granted per tier.
 * Reply: result type, XP, has bonus, coins, gems, tokens, item count, crystals, bonus multiplier,
 * reward count, RP balance, penalty points, complete, grant count, then per tier, points.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class GetLevelRewardsService : BaseService, GetLevelRewardsRequest
{
	public GetLevelRewardsService() : base(ServiceCodes.REPORT_WIN)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<LevelResultData> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		return Message.Create("getLevelRewards");
	}

	protected override void ParseData(Message m)
	{
		uint index = 13;
		Dictionary<uint, uint> grants = new Dictionary<uint, uint>();
		uint count = m.GetUInt(index++);
		for (uint i = 0; i < count; i++)
			grants[m.GetUInt(index++)] = m.GetUInt(index++);
		LevelResultData result = new LevelResultData((ResultType)m.GetInt(0), m.GetUInt(1), m.GetBoolean(2), m.GetUInt(3), m.GetUInt(4), m.GetUInt(5), m.GetUInt(6), m.GetUInt(7), m.GetUInt(8), m.GetUInt(9), m.GetUInt(10), m.GetUInt(11), m.GetBoolean(12), grants);

		_onSuccessCallback = delegate
		{
			IServiceAnswer<LevelResultData> answer = _answer as IServiceAnswer<LevelResultData>;
			if (answer != null && answer.succeed != null)
				answer.succeed(result);
		};
	}
}
