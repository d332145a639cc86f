using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class RetrieveDamagedCubesService2 : BaseService, IAnswerOnComplete<DamagedCubesResponse>, IEmptyRequest, IServiceRequest
{
	public RetrieveDamagedCubesService2()
		: base(ServiceCodes.RETRIEVE_DAMAGED_CUBES)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<DamagedCubesResponse> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		return Message.Create(StringDecoder.GetString(-62465572));
	}

	protected override void ParseData(Message message)
	{
		DamagedCubesResponse data = new DamagedCubesResponse();
		ParseStatsData(message, data);
		_onSuccessCallback = delegate
		{
			IServiceAnswer<DamagedCubesResponse> serviceAnswer = _answer as IServiceAnswer<DamagedCubesResponse>;
			if (serviceAnswer != null && serviceAnswer.succeed != null)
			{
				serviceAnswer.succeed(data);
			}
		};
	}

	private void ParseStatsData(Message message, DamagedCubesResponse data)
	{
		uint num = 0u;
		data.playerBreadPiecesDestroyed = message.GetUInt(num++);
		data.enemyBreadPiecesDestroyed = message.GetUInt(num++);
		uint uInt = message.GetUInt(num++);
		for (uint num2 = 0u; num2 < uInt; num2++)
		{
			data.enemyCubesDestroyed.Add(message.GetUInt(num++), message.GetUInt(num++));
		}
	}
}
