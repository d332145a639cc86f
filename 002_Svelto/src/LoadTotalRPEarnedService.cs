/*
 * Asks the server for the RP the player has earned in all ("getTotalRPEarned"; the reply's first
 * value) and answers it as a one-element array, as LoadPlayerLevelService answers the level.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class LoadTotalRPEarnedService : BaseService, TotalRPEarnedRequest
{
    public LoadTotalRPEarnedService() : base(ServiceCodes.LOAD_PLAYER_LEVEL)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<uint[]> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("getTotalRPEarned");
    }

    protected override void ParseData(Message message)
    {
        uint[] result = new uint[] { message.GetUInt(0) };
        _onSuccessCallback = delegate
        {
            IServiceAnswer<uint[]> answer = _answer as IServiceAnswer<uint[]>;
            if (answer != null && answer.succeed != null)
                answer.succeed(result);
        };
    }
}
