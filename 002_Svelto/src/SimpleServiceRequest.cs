/*
 * A service request that does no real work: injected data is ignored, and Execute immediately
 * calls the answer's succeed callback when an answer with one has been set.
 */
using Svelto.ServiceLayer;

internal sealed class SimpleServiceRequest : IServiceRequest<LoseGameData>, ServiceRequest
{
    private IServiceAnswer answer;

    public SimpleServiceRequest()
    {
    }

    public void Inject(LoseGameData data)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        this.answer = answer;
        return this;
    }

    public void Execute()
    {
        if ((this.answer != null && this.answer.succeed != null))
        {
            this.answer.succeed();
        }
    }
}
