/*
 * Loads the cube depot's prices: for each cube type on sale its RP and GC price, then the share
 * of the RP price a sold cube gives back.
 * Reply: count, then per cube type id, RP price, GC price; then the sell scale (float).
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class LoadCubeDepotService : BaseService, ProfileDataRequest
{
	public LoadCubeDepotService() : base(ServiceCodes.LOAD_CATALOG)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<CubeBalanceSnapshot> answer)
	{
		_answer = answer;
		return this;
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
		CubeBalanceSnapshot snapshot = new CubeBalanceSnapshot(balances, m.GetFloat(index));

		_onSuccessCallback = delegate
		{
			IServiceAnswer<CubeBalanceSnapshot> answer = _answer as IServiceAnswer<CubeBalanceSnapshot>;
			if (answer != null && answer.succeed != null)
				answer.succeed(snapshot);
		};
	}
}
