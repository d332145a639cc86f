/*
 * Sends a machine save to the server and, on a -1 result, updates the cached slot with the
 * request's tier, cube count and model. Callers Inject a request, optionally call SetAnswer and
 * OnComplete, and then Execute. The base service builds the message through SetupMessage and
 * invokes the success or failure delegates set here. Both paths end with onComplete(true) and
 * isDone set to true.
 */
using System;

using Svelto.ServiceLayer;
using Svelto.Tasks;

sealed class SaveMachineService : Services.Web.BaseService, IAnswerOnComplete<int>, IServiceRequest<SaveMachineRequest>, IRequestInjectable, IServiceRequest, IAbstractTask, ITask
{
	uint               slotId;
	SaveMachineRequest request;
	Action<bool>       onComplete = delegate { };

	public SaveMachineService() : base(ServiceCodes.SAVE_MACHINE)
	{
	}

	public bool  isDone   { get; private set; }
	public float progress { get; private set; }

	public void Inject(SaveMachineRequest dependency)
	{
		request = dependency;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<int> answer)
	{
		_answer = answer;

		return this;
	}

	public IAbstractTask OnComplete(Action<bool> callback)
	{
		onComplete += callback;

		return this;
	}

	public override void Execute()
	{
		_onFailCallback = OnFailed;

		base.Execute();
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringDecoder.GetString(-62464904));
		byte[] robotData = request.machine.GetCompresesdRobotData();

		// pendingIds must hold at least one id here, and slotsById must hold an entry for that id
		// when the reply is parsed.
		slotId = GameDataCache.pendingIds[0];
		message.Add(slotId);

		if (request.isNewRobot)
			message.Add(request.newRobotId);
		else
		{
			uint currentId = GameDataCache.pendingIds[0];
			message.Add(currentId);
		}

		message.Add(robotData);

		return message;
	}

	protected override void ParseData(PlayerIOClient.Message message)
	{
		_onSuccessCallback = () =>
		{
			var answer = _answer as IServiceAnswer<int>;
			int result = -1;

			// A reply without fields leaves result at -1 and the cache is updated as for a -1 reply.
			if (message.Count > 0)
				result = message.GetInt(0);

			if (result == -1)
			{
				uint id = slotId;
				GameDataCache.slotsById[id].robotTier   = request.robotTier;
				GameDataCache.slotsById[id].numberCubes = request.numberCubes;

				if (request.isNewRobot)
					GameDataCache.pendingIds = new uint[] { request.newRobotId };

				GameDataCache.slotsById[slotId].machineModel = new MachineModel(request.machine);
			}

			if (answer != null && answer.succeed != null)
				answer.succeed(result);

			onComplete(true);
			isDone = true;
		};
	}

	void OnFailed()
	{
		onComplete(true);
		isDone = true;
	}
}
