/*
 * Asks the server to unlock a cube of the tech tree: the cube type id, and the tier whose tech
 * points pay for it (0 for uber points). The server says whether it unlocked it, and sends the
 * unlocked cube ids and the tech points left per tier.
 * Reply: unlocked (bool), count, then the unlocked cube type ids; count, then per tier, points.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class UnlockTechTreeNodeService : BaseService, UnlockCubeRequest
{
	uint[] _cubeAndTier;

	public UnlockTechTreeNodeService() : base(ServiceCodes.UNLOCK_CUBES)
	{
	}

	public void Inject(uint[] cubeAndTier)
	{
		_cubeAndTier = cubeAndTier;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<SaveState> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		return Message.Create("unlockCube", _cubeAndTier[0], _cubeAndTier[1]);
	}

	protected override void ParseData(Message m)
	{
		SaveState state = new SaveState();
		uint index = 0;
		state.isEnabled = m.GetBoolean(index++);
		int count = m.GetInt(index++);
		state.slots = new uint[count];
		for (int i = 0; i < count; i++)
			state.slots[i] = m.GetUInt(index++);
		MessageReader.ReadDictionary(m, index, out state.indexMap);

		_onSuccessCallback = delegate
		{
			IServiceAnswer<SaveState> answer = _answer as IServiceAnswer<SaveState>;
			if (answer != null && answer.succeed != null)
				answer.succeed(state);
		};
	}
}
