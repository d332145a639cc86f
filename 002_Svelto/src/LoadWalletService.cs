/*
 * Loads the player's wallet.
 * Reply: RP, GC, which it caches as the purchases do (GameDataCache.statIds).
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class LoadWalletService : BaseService, LoadWalletRequest
{
	public LoadWalletService() : base(ServiceCodes.LOAD_WALLET)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<Balance> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		return Message.Create("getWallet");
	}

	protected override void ParseData(Message m)
	{
		Balance balance = new Balance(m.GetUInt(0), m.GetUInt(1));
		GameDataCache.statIds = new uint[] { balance.softCurrency, balance.hardCurrency };

		_onSuccessCallback = delegate
		{
			IServiceAnswer<Balance> answer = _answer as IServiceAnswer<Balance>;
			if (answer != null && answer.succeed != null)
				answer.succeed(balance);
		};
	}
}
