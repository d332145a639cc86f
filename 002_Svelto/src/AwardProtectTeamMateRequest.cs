/*
 * Sends a nested table of counts to the server as one PlayerIO message, then reports success to
 * the attached answer when the reply arrives. Inject must supply the table before the message is
 * built.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class AwardProtectTeamMateRequest : BaseService, IServiceRequest<NestedCountTable>, IAwardRequest, IAnswerOnComplete, IServiceRequest
{
    private NestedCountTable awardData;

    public AwardProtectTeamMateRequest() : base(ServiceCodes.AWARD_PROTECT_TEAM_MATE_REQUEST)
    {
    }

    public IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer answer)
    {
        _answer = answer;
        return this;
    }

    public void Inject(NestedCountTable data)
    {
        awardData = data;
    }

    protected override PlayerIOClient.Message SetupMessage()
    {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringDecoder.GetString(-62466762));
        // Wire layout: the outer entry count, then for each entry its string key, its inner entry
        // count and each uint key/value pair. Example: {"a": {1:2}} is sent as 1, "a", 1, 1, 2.
        message.Add(awardData.NestedCounts.Keys.Count);
        foreach (KeyValuePair<string, Dictionary<uint, uint>> keyValuePair in awardData.NestedCounts)
        {
            message.Add(keyValuePair.Key);
            message.Add(keyValuePair.Value.Keys.Count);
            foreach (KeyValuePair<uint, uint> keyValuePair2 in keyValuePair.Value)
            {
                message.Add(keyValuePair2.Key);
                message.Add(keyValuePair2.Value);
            }
        }

        return message;
    }

    protected override void ParseData(PlayerIOClient.Message message)
    {
        // The reply's contents are never read. Success only triggers the answer's succeed
        // callback, and a missing answer or callback is skipped.
        _onSuccessCallback = delegate
        {
            Svelto.ServiceLayer.IServiceAnswer serviceAnswer = _answer as Svelto.ServiceLayer.IServiceAnswer;
            if (serviceAnswer != null && serviceAnswer.succeed != null)
            {
                serviceAnswer.succeed();
            }
        }
        ;
    }
}
