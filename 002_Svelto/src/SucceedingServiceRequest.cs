/*
 * A request that succeeds immediately. Execute calls the answer's succeed handler if present, and
 * Inject ignores its argument.
 */
using Svelto.ServiceLayer;

internal sealed class SucceedingServiceRequest : IServiceRequest<NestedCountTable>, IBonusRequest2, IAnswerOnComplete, IServiceRequest
{
	private IServiceAnswer _answer;
	
	public IServiceRequest SetAnswer(IServiceAnswer a)
	{
		_answer = a;
		return this;
	}
	
	public void Inject(NestedCountTable a)
	{
	}
	
	public void Execute()
	{
		if (_answer != null && _answer.succeed != null)
		{
			_answer.succeed();
		}
	}
}
