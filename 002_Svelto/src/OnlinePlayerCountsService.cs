/*
 * Requests online player counts through a PlayerIO message with no arguments, and hands the reply
 * to the answer's succeed callback as a uint array.
 */
using Services.Web;
using Svelto.ServiceLayer;
using System;

internal sealed class OnlinePlayerCountsService : BaseService, IOnlinePlayerCountsRequest
{
    public OnlinePlayerCountsService() :
            base(ServiceCodes.GET_ONLINE_PLAYER_COUNTS_FAILED)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<uint[]> answer)
    {
        this._answer = answer;
        return this;
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringDecoder.GetString(-62465206), new object[0]);
        return message;
    }

    protected override void ParseData(PlayerIOClient.Message message)
    {
        PlayerCountsParser parser = new PlayerCountsParser();
        parser.message = message;
        parser.owner = this;
        // Parsing is deferred: the reply is stored in a parser, and that parser's Parse method
        // becomes the success callback.
        this._onSuccessCallback = new Action(parser.Parse);
    }

    private sealed class PlayerCountsParser
    {
        internal PlayerIOClient.Message message;

        internal OnlinePlayerCountsService owner;

        public PlayerCountsParser()
        {
        }

        internal void Parse()
        {
            // Entry 0 holds the count and entries 1 to count hold the values, so a reply of 3, 10,
            // 20, 30 yields {10, 20, 30}.
            int count = this.message.GetInt(0u);
            uint[] counts = new uint[count];
            uint i;
            for (i = 0u; (long)i < count; i++)
            {
                counts[i] = this.message.GetUInt(i + 1u);
            }

            IServiceAnswer<uint[]> answer = this.owner._answer as IServiceAnswer<uint[]>;
            // With no answer, or no succeed callback, the parsed counts are dropped.
            if ((answer != null && answer.succeed != null))
            {
                answer.succeed(counts);
            }
        }
    }
}
