/*
 * A service request that completes at once: Execute builds an empty result and passes it to the
 * answer's success callback, and does nothing when no answer or callback is set.
 */
using Svelto.ServiceLayer;

internal sealed class EmptyResultRequest : IAnswerOnComplete<EmptyResult>, GarageDataRequest, IServiceRequest {
	private IServiceAnswer<EmptyResult> _answer;
	public IServiceRequest SetAnswer (IServiceAnswer<EmptyResult> ans)
	{
		this._answer = ans;
		return this;
	}

    public void Execute()
    {
        EmptyResult result = new EmptyResult();
        if (this._answer != null && this._answer.succeed != null)
        {
            this._answer.succeed(result);
        }
    }
}
