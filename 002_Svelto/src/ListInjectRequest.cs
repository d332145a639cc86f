/*
 * Completes at once: Inject ignores its data, and Execute calls the answer's succeed callback
 * synchronously, with no payload, when one is set.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal sealed class ListInjectRequest : IServiceRequest<List<string>>, PlayerSettingsRequest, IAnswerOnComplete, IServiceRequest
{
    IServiceAnswer _answer;

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        _answer = answer;
        return this;
    }

    public void Inject(List<string> data)
    {
    }

    public void Execute()
    {
        if (_answer != null && _answer.succeed != null)
            _answer.succeed();
    }
}
