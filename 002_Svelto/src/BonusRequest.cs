/*
 * Builds a service request registered under the kill-chain bonus service code. SetupMessage
 * creates the outgoing message. ParseData ignores the reply's contents and only installs
 * NotifySuccess as the success callback. NotifySuccess then invokes the succeed delegate of the
 * answer stored by SetAnswer, if there is one.
 */
using PlayerIOClient;
using Services.Web;
using System;
using Svelto.ServiceLayer;

internal sealed class BonusRequest : BaseService, IBonusRequest, Svelto.ServiceLayer.IAnswerOnComplete, Svelto.ServiceLayer.IServiceRequest
{
    public BonusRequest()
      : base(ServiceCodes.KILL_CHAIN_BONUS)
    {
    }

    /// <summary>
    /// Stores the answer and returns this request, so it can be chained straight into the request
    /// call.
    /// </summary>
    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        _answer = answer;
        return (IServiceRequest)this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create(StringDecoder.GetString(-62466801));
    }

    protected override void ParseData(Message message)
    {
        this._onSuccessCallback = new Action(this.NotifySuccess);
    }

    private void NotifySuccess()
    {
        Svelto.ServiceLayer.IServiceAnswer answer = (object)this._answer as Svelto.ServiceLayer.IServiceAnswer;
        if (answer == null || answer.succeed == null)
            return;
        answer.succeed();
    }
}
