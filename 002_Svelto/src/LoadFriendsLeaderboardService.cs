/*
 * Asks the server for the friends leaderboard page of a tier ("getFriendsLeaderboard" with the
 * tier). Reply: the number of names, then the names in order; answered as that tier's page.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class LoadFriendsLeaderboardService : BaseService, FetchArrayRequest
{
    uint _tier;

    public LoadFriendsLeaderboardService() : base(ServiceCodes.LEADERBOARD_GET_FRIEND_SCORES)
    {
    }

    public void Inject(uint tier)
    {
        _tier = tier;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<ArrayDataModel> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("getFriendsLeaderboard", _tier);
    }

    protected override void ParseData(Message message)
    {
        List<string> names = new List<string>();
        int count = message.GetInt(0);
        for (uint i = 1; i <= count; i++)
            names.Add(message.GetString(i));
        ArrayDataModel page = new ArrayDataModel(_tier, names);
        _onSuccessCallback = delegate
        {
            IServiceAnswer<ArrayDataModel> answer = _answer as IServiceAnswer<ArrayDataModel>;
            if (answer != null && answer.succeed != null)
                answer.succeed(page);
        };
    }
}
