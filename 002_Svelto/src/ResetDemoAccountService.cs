/*
 * Sends a service message made of one decoded type and no arguments, and on reply arranges for the
 * plain answer's succeed to be called.
 */
using System;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class ResetDemoAccountService : BaseService, IResetDemoAccountRequest
{
    public ResetDemoAccountService()
      : base(ServiceCodes.RESET_DEMO_ACCOUNT)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        this._answer = (Svelto.ServiceLayer.IServiceAnswer)answer;
        return (IServiceRequest)this;
    }

    protected override Message SetupMessage() => Message.Create(StringDecoder.GetString(-62464622));

    /// <summary>
    /// Succeed is not called here; the call is stored in _onSuccessCallback, and an answer of
    /// another type or without succeed is ignored.
    /// </summary>
    protected override void ParseData(Message message) => this._onSuccessCallback = (Action)(() =>
   {
       IServiceAnswer serviceAnswer = this._answer as IServiceAnswer;
       if (serviceAnswer == null || serviceAnswer.succeed == null)
           return;
       serviceAnswer.succeed();
   });
}
