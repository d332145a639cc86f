/*
 * Checks out the depot cart: sends, per cube type id, its packed counts (RP buys, GC buys, sells).
 * The server answers with the new wallet and the owned count of each cube type it changed.
 * Reply: RP, GC, then count, then per cube type id, owned count.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class SellCubesService : BaseService, SellRequest
{
	Dictionary<uint, uint> _packedCounts;

	public SellCubesService() : base(ServiceCodes.BUY_CUBES)
	{
	}

	public void Inject(Dictionary<uint, uint> packedCounts)
	{
		_packedCounts = packedCounts;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<IdMapData> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		Message m = Message.Create("sellCubes");
		m.Add(_packedCounts.Count);
		foreach (KeyValuePair<uint, uint> packed in _packedCounts)
		{
			m.Add(packed.Key);
			m.Add(packed.Value);
		}
		return m;
	}

	protected override void ParseData(Message m)
	{
		uint[] wallet = new uint[] { m.GetUInt(0), m.GetUInt(1) };
		Dictionary<uint, uint> ownedCounts;
		MessageReader.ReadDictionary(m, 2, out ownedCounts);

		_onSuccessCallback = delegate
		{
			IServiceAnswer<IdMapData> answer = _answer as IServiceAnswer<IdMapData>;
			if (answer != null && answer.succeed != null)
				answer.succeed(new IdMapData(wallet, ownedCounts));
		};
	}
}
