/*
 * Asks the server to reload the player's data (the garage's reload cheat); the reply carries no
 * value, and the answer's success callback runs once it comes.
 */
using System;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class ReloadDataService : BaseService, ReloadDataRequest
{
    public ReloadDataService()
      : base(ServiceCodes.INITIAL_PIO_LOAD)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        this._answer = answer;
        return this;
    }

    protected override Message SetupMessage() => Message.Create("reloadData");

    protected override void ParseData(Message message) => this._onSuccessCallback = (Action)(() =>
    {
        IServiceAnswer serviceAnswer = this._answer as IServiceAnswer;
        if (serviceAnswer == null || serviceAnswer.succeed == null)
            return;
        serviceAnswer.succeed();
    });
}
