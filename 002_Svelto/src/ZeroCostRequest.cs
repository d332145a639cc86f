/*
 * Request stub that ignores its IdMap input. Execute answers success with 0 straight away and does
 * nothing when no answer or succeed callback is set.
 */
using Svelto.ServiceLayer;

internal sealed class ZeroCostRequest : IAnswerOnComplete<uint>, IServiceRequest<IdMap>, IIdMapRequest
{
	IServiceAnswer<uint> _servicedRepairSetCost;

	public void Inject(IdMap data)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<uint> answer)
	{
		_servicedRepairSetCost = answer;
		return this;
	}

	public void Execute()
	{
		if (_servicedRepairSetCost != null && _servicedRepairSetCost.succeed != null)
		{
			_servicedRepairSetCost.succeed(0);
		}
	}
}
