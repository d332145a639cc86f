/*
 * Requests the last battle's score statistics. SetupMessage builds a message of a fixed type, and
 * ParseData reads the reply into a RoomStats and prepares the callback that delivers it to the
 * answer set through SetAnswer.
 */
using PlayerIOClient;
using  Services.Web;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class LastBattleScoreService : BaseService, IAnswerOnComplete<RoomStats>, IScoreService, IServiceRequest
{
    public LastBattleScoreService() : base(ServiceCodes.LEADERBOARD_ADD_LAST_BATTLE_SCORE)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<RoomStats> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        var message = Message.Create(StringDecoder.GetString(-62466413));
        return message;
    }

    protected override void ParseData(Message message)
    {
        // Fields are read by position, tierA through countD at indices 0 to 6, so this order must
        // match the layout of the reply.
        uint messageIndex = 0;

        var data = new RoomStats();

        data.tierA = message.GetUInt(messageIndex++);
        data.tierB = message.GetUInt(messageIndex++);
        data.tierC = message.GetUInt(messageIndex++);
        data.countA = message.GetUInt(messageIndex++);
        data.countB = message.GetUInt(messageIndex++);
        data.countC = message.GetUInt(messageIndex++);
        data.countD = message.GetUInt(messageIndex++);

        // ParseData only stores this closure in _onSuccessCallback. The answer's succeed receives
        // data when the closure runs, and nothing happens if there is no answer or callback.
        _onSuccessCallback = () =>
        {
            var result = _answer as IServiceAnswer<RoomStats>;
            if (result != null && result.succeed != null)
            {
                result.succeed(data);
            }
        };
    }
}
