/*
 * The offline answer to a float value request: with no server to refuse it, the value is taken.
 */
using Svelto.ServiceLayer;

internal sealed class FloatValueRequest : IFloatValueRequest
{
    IServiceAnswer<bool> _answer;
    float _value;

    public void Inject(float value)
    {
        _value = value;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<bool> answer)
    {
        _answer = answer;
        return this;
    }

    public void Execute()
    {
        if (_answer != null && _answer.succeed != null)
            _answer.succeed(true);
    }
}
