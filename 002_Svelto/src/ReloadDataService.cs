/*
 * Asks the server to reload its game data (the Ctrl+Shift+J cheat of GarageResetTrigger), answered
 * without a value once the server has. Reply: none beyond its type.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class ReloadDataService : BaseService, ReloadDataRequest
{
    public ReloadDataService() : base(ServiceCodes.INITIAL_PIO_LOAD)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("reloadData");
    }

    protected override void ParseData(Message message)
    {
        _onSuccessCallback = delegate
        {
            IServiceAnswer answer = _answer as IServiceAnswer;
            if (answer != null && answer.succeed != null)
                answer.succeed();
        };
    }
}
