/*
 * Sends a list of player names as an award-assist-bonus service request and reports only success
 * back to the answer. Inject must supply the list before the message is built, and SetAnswer
 * supplies the answer whose succeed action is later invoked.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Svelto.ServiceLayer;
using Services.Web;

internal sealed class AssistBonusRequest : BaseService, IServiceRequest<List<string>>, PlayerSettingsRequest, IAnswerOnComplete, IServiceRequest
{
    private List<string> _players;

    public AssistBonusRequest() : base(ServiceCodes.AWARD_ASSIST_BONUS_REQUEST) {}

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        _answer = answer;
        return this;
    }

    public void Inject(List<string> players)
    {
        _players = players;
    }

    protected override Message SetupMessage()
    {
        var message = Message.Create(StringDecoder.GetString(-62466380));
        // The count is written first as a uint so the receiver knows how many name strings follow.
        message.Add((uint)_players.Count);

        for (int i = 0; i < _players.Count; i++)
        {
            message.Add(_players[i]);
        }

        return message;
    }

    protected override void ParseData(Message m)
    {
        _onSuccessCallback = () =>
        {
            IServiceAnswer ans = _answer as IServiceAnswer;
            if (ans != null && ans.succeed != null)
            {
                ans.succeed();
            }
        };
    }
}
