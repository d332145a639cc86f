/*
 * Finalises a transaction by sending its order id in a service message, and reads no data from the
 * reply. Inject must supply the order id before the request runs. On completion the answer's
 * succeed callback is invoked with no arguments.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class FinaliseSteamTransactionRequest : BaseService, IServiceRequest<ulong>, IFinaliseSteamTransactionRequest, IAnswerOnComplete, IServiceRequest
{
    ulong _orderId;

    public FinaliseSteamTransactionRequest()
    {
        _serviceBehaviour = new ServiceBehaviour(ServiceCodes.FINALISE_STEAM_TRANSACTION, 1);
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        _answer = answer;
        return this;
    }

    public void Inject(ulong orderId)
    {
        _orderId = orderId;
    }

    protected override Message SetupMessage()
    {
        Message message = Message.Create(StringDecoder.GetString(-62466901), _orderId);
        return message;
    }

    protected override void ParseData(Message message)
    {
        // The reply message is not read; success is reported only through the callback assigned
        // here.
        _onSuccessCallback = OnSuccess;
    }

    void OnSuccess()
    {
        IServiceAnswer answer = _answer as IServiceAnswer;

        if (answer != null && answer.succeed != null)
            answer.succeed();
    }
}
