/*
 * Loads the premium packs on offer, as many as asked for; also a loading task (done once answered).
 * Reply: the discount multiplier, then for each pack its name, price, bonus and slot.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadPremiumPackService : BaseService, LevelRequest, ITask
{
	int _count;
	event Action<bool> _onComplete;

	public LoadPremiumPackService() : base(ServiceCodes.LOAD_PREMIUM_PACK)
	{
	}

	public bool isDone { get; private set; }

	public float progress { get; private set; }

	public IAbstractTask OnComplete(Action<bool> action)
	{
		_onComplete += action;
		return this;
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
			isDone = true;
			progress = 1f;
			IServiceAnswer<ItemBatch> answer = _answer as IServiceAnswer<ItemBatch>;
			if (answer != null && answer.succeed != null)
				answer.succeed(packs);
			if (_onComplete != null)
				_onComplete(true);
		};
	}
}
