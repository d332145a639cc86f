/*
 * Requests a table of unsigned key/value pairs from the server, stores a copy in
 * GameDataCache.remapTable and, on success, hands the registered answer another copy.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using UnityEngine;

internal sealed class LoadInventoryService : BaseService, Svelto.ServiceLayer.IAnswerOnComplete<Dictionary<uint, uint>>, CubeCountsRequest, Svelto.ServiceLayer.IServiceRequest
{
    public LoadInventoryService() : base(ServiceCodes.LOAD_INVENTORY)
    {
    }

    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<Dictionary<uint, uint>> answer)
    {
        this._answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("GetFirstDetectionModIds");
    }

    /// <summary>
    /// The message holds a count at index 0 followed by that many key/value pairs. With a count of
    /// 2, the keys sit at 1 and 3 and the values at 2 and 4. A repeated key makes Dictionary.Add
    /// throw.
    /// </summary>
    protected override void ParseData(Message message)
    {
        int count = message.GetInt(0U);
        uint offset = 1U;
        Dictionary<uint, uint> dictionary = new Dictionary<uint, uint>();
        for (uint index = 0; index < count; ++index)
            dictionary.Add(message.GetUInt(index * 2U + offset), message.GetUInt(index * 2U + 1U + offset));
        GameDataCache.remapTable = new Dictionary<uint, uint>(dictionary);
        this._onSuccessCallback = () =>
        {
            Svelto.ServiceLayer.IServiceAnswer<Dictionary<uint, uint>> answer = this._answer as Svelto.ServiceLayer.IServiceAnswer<Dictionary<uint, uint>>;
            if (answer == null || answer.succeed == null)
                return;
            // A fresh copy keeps the caller from editing the cached table.
            answer.succeed(new Dictionary<uint, uint>(GameDataCache.remapTable));
        };
    }
}
