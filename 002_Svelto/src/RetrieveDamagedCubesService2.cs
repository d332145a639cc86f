/*
 * A service request for damaged-cube data. The message carries the robot IDs set through Inject,
 * and the reply is parsed into a DamagedCubesResponse that is handed to the answer's succeed
 * callback.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class RetrieveDamagedCubesService2 : BaseService, IAnswerOnComplete<DamagedCubesResponse>, IEmptyRequest, IRetrieveDamagedCubesRequest, IServiceRequest
{
	// Set when a slot's robot is asked for (IRetrieveDamagedCubesRequest); else the current robot.
	uint[] _robotId = new uint[0];


	public RetrieveDamagedCubesService2()
		: base(ServiceCodes.RETRIEVE_DAMAGED_CUBES)
	{
	}

	public void Inject(uint robotId)
	{
		_robotId = new uint[] { robotId };
	}

	public IServiceRequest SetAnswer(IServiceAnswer<DamagedCubesResponse> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		Message message = Message.Create(StringDecoder.GetString(-62465572));
		foreach (uint robotId in _robotId)
			message.Add(robotId);
		return message;
	}

	protected override void ParseData(Message message)
	{
		DamagedCubesResponse data = new DamagedCubesResponse();
		ParseStatsData(message, data);
		// The callback is only stored here. A missing answer, or an answer with no succeed
		// callback, is skipped.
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
		// The reply is read in order: two counts, an entry count N, then N key-value pairs. For
		// example, 5, 3, 2, 10, 1, 11, 4 gives entries {10: 1, 11: 4}. C# evaluates arguments left
		// to right, so the key is read first.
		uint index = 0u;
		data.playerBreadPiecesDestroyed = message.GetUInt(index++);
		data.enemyBreadPiecesDestroyed = message.GetUInt(index++);
		uint entryCount = message.GetUInt(index++);
		for (uint i = 0u; i < entryCount; i++)
		{
			data.enemyCubesDestroyed.Add(message.GetUInt(index++), message.GetUInt(index++));
		}
	}
}
