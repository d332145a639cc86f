/*
 * Loads the player's garage slots: the selected slot, then each slot's robot name, class, tier,
 * cube count, whether it can still earn a reward and the cubes sunk into it.
 * Reply: selected slot, slot count, then per slot: name, class, tier, cube count, can be rewarded,
 * sunk count, then per sunk cube type id, count.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class LoadGarageService : BaseService, LoadGarageRequest
{
	public LoadGarageService() : base(ServiceCodes.LOAD_GARAGE_DATA)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<GarageLoadResult> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		return Message.Create("getGarages");
	}

	protected override void ParseData(Message m)
	{
		uint index = 0;
		GarageLoadResult result = new GarageLoadResult();
		result.slotIndex = m.GetUInt(index++);
		result.dependencies = new List<GarageSlotDependency>();
		uint count = m.GetUInt(index++);
		for (uint slot = 0; slot < count; slot++)
		{
			GarageSlotDependency dependency = new GarageSlotDependency(slot);
			dependency.name = m.GetString(index++);
			dependency.roboClass = (RobotClass)m.GetInt(index++);
			dependency.robotTier = m.GetUInt(index++);
			dependency.numberCubes = m.GetUInt(index++);
			dependency.canBeRewarded = m.GetBoolean(index++);
			Dictionary<uint, uint> sunkCubes = new Dictionary<uint, uint>();
			uint sunkCount = m.GetUInt(index++);
			for (uint i = 0; i < sunkCount; i++)
				sunkCubes[m.GetUInt(index++)] = m.GetUInt(index++);
			dependency.sunkCubes = sunkCubes;
			result.dependencies.Add(dependency);
		}

		_onSuccessCallback = delegate
		{
			IServiceAnswer<GarageLoadResult> answer = _answer as IServiceAnswer<GarageLoadResult>;
			if (answer != null && answer.succeed != null)
				answer.succeed(result);
		};
	}
}
