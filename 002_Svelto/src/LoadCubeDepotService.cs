/*
 * Loads the cube depot's prices: for each cube type on sale its RP and GC price, then the share
 * of the RP price a sold cube gives back. The prices are kept in GameDataCache, so that once the
 * loading tasks have them a later request answers from there.
 * Reply: count, then per cube type id, RP price, GC price; then the sell scale (float).
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadCubeDepotService : BaseService, ProfileDataRequest, ITask
{
	event Action<bool> _onComplete;

	public LoadCubeDepotService() : base(ServiceCodes.LOAD_CATALOG)
	{
	}

	public bool isDone { get; private set; }

	public float progress { get; private set; }

	public IServiceRequest SetAnswer(IServiceAnswer<CubeBalanceSnapshot> answer)
	{
		_answer = answer;
		return this;
	}

	public IAbstractTask OnComplete(Action<bool> action)
	{
		_onComplete += action;
		return this;
	}

	public override void Execute()
	{
		if (GameDataCache.balancesByCubeType == null)
			base.Execute();
		else
			Answer();
	}

	protected override Message SetupMessage()
	{
		return Message.Create("getCubeDepot");
	}

	protected override void ParseData(Message m)
	{
		uint index = 0;
		int count = m.GetInt(index++);
		Dictionary<CubeTypeID, Balance> balances = new Dictionary<CubeTypeID, Balance>();
		for (int i = 0; i < count; i++)
		{
			CubeTypeID cubeType = (CubeTypeID)m.GetUInt(index++);
			uint softCurrency = m.GetUInt(index++);
			balances[cubeType] = new Balance(softCurrency, m.GetUInt(index++));
		}
		GameDataCache.balancesByCubeType = balances;
		GameDataCache.sellScale = m.GetFloat(index);

		_onSuccessCallback = Answer;
	}

	void Answer()
	{
		isDone = true;
		progress = 1f;

		IServiceAnswer<CubeBalanceSnapshot> answer = _answer as IServiceAnswer<CubeBalanceSnapshot>;
		if (answer != null && answer.succeed != null)
			answer.succeed(new CubeBalanceSnapshot(new Dictionary<CubeTypeID, Balance>(GameDataCache.balancesByCubeType), GameDataCache.sellScale));

		if (_onComplete != null)
			_onComplete(true);
	}
}
