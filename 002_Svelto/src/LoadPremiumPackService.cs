/*
 * Loads the premium packs on offer, as many as asked for.
 * Reply: the discount multiplier, then for each pack its name, price, bonus and slot.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class LoadPremiumPackService : BaseService, LevelRequest
{
	int _count;

	public LoadPremiumPackService() : base(ServiceCodes.LOAD_PREMIUM_PACK)
	{
	}

	public void Inject(int count)
	{
		_count = count;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<ItemBatch> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		return Message.Create("getPremiumPacks", _count);
	}

	protected override void ParseData(Message m)
	{
		ItemBatch packs = new ItemBatch();
		packs.Items = new List<LeaderboardEntry>();
		uint index = 0;
		packs.Score = m.GetFloat(index++);
		for (int i = 0; i < _count; i++)
		{
			LeaderboardEntry pack = new LeaderboardEntry();
			pack.playerName = m.GetString(index++);
			pack.score = m.GetUInt(index++);
			pack.bonus = m.GetUInt(index++);
			pack.streak = m.GetUInt(index++);
			packs.Items.Add(pack);
		}

		_onSuccessCallback = delegate
		{
			IServiceAnswer<ItemBatch> answer = _answer as IServiceAnswer<ItemBatch>;
			if (answer != null && answer.succeed != null)
				answer.succeed(packs);
		};
	}
}
