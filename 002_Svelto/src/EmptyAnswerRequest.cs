/*
 * Answers at once without contacting any service: Execute hands a newly constructed, unfilled
 * DamagedCubesResponse to the answer's succeed callback, and does nothing when no answer or
 * callback is set.
 */
using Svelto.ServiceLayer;

internal sealed class EmptyAnswerRequest : IAnswerOnComplete<DamagedCubesResponse>, IEmptyRequest, IServiceRequest
{
    private IServiceAnswer<DamagedCubesResponse> _answer;

    public IServiceRequest SetAnswer(IServiceAnswer<DamagedCubesResponse> answer)
    {
        _answer = answer;
        return this;
    }

    public void Execute()
    {
        DamagedCubesResponse response = new DamagedCubesResponse();

        if (_answer != null && _answer.succeed != null)
        {
            _answer.succeed(response);
        }
    }
}
