/*
 * Web service request for the BUY_PREMIUM code. SetupMessage sends the injected id, and ParseData
 * copies the reply into shared cached data and prepares a success callback carrying that data.
 */
using System;

internal sealed class BuyPremiumRequest : Services.Web.BaseService, Svelto.ServiceLayer.IServiceRequest<uint>, Svelto.ServiceLayer.IAnswerOnComplete<TimedSamples>, PurchaseRequest, Svelto.ServiceLayer.IServiceRequest {
    private uint premiumId;
    public BuyPremiumRequest() : base((System.Enum)ServiceCodes.BUY_PREMIUM, 0) {
    }
    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<TimedSamples> answer) {
        _answer = answer;
        return this;
    }
    protected override PlayerIOClient.Message SetupMessage() {
        PlayerIOClient.Message message = PlayerIOClient.Message.Create(StringDecoder.GetString(-62466817));
        message.Add(premiumId);
        return message;
    }
    public void Inject(uint id) {
        // The stored id is one above the injected value: Inject(4) sends 5.
        premiumId = id + 1;
    }
    protected override void ParseData(PlayerIOClient.Message message) {
        uint[] golayCoefficients = GameDataCache.statIds;
        // Writes into the cached statIds array itself, so the answer's Samples and
        // GameDataCache.statIds end up as the same array.
        golayCoefficients[1] = message.GetUInt(1u);
        GameDataCache.statIds = golayCoefficients;
        // Reply fields 2 to 5 are days, hours, minutes and seconds for this TimeSpan constructor;
        // for example 0, 1, 30, 0 gives one and a half hours.
        TimeSpan timeSpan = new TimeSpan(message.GetInt(2u), message.GetInt(3u), message.GetInt(4u), message.GetInt(5u));
        GameDataCache.serverTime.Timeout = timeSpan;
        GameDataCache.serverTime.Deadline = DateTime.Now;
        TimedSamples answerValue = new TimedSamples();
        answerValue.Samples = golayCoefficients;
        answerValue.Duration = timeSpan;
        // Only stored here; the answer is delivered when this callback runs, and nothing happens
        // if no answer or succeed handler is set.
        _onSuccessCallback = delegate {
            Svelto.ServiceLayer.IServiceAnswer<TimedSamples> serviceAnswer = _answer as Svelto.ServiceLayer.IServiceAnswer<TimedSamples>;
            if (serviceAnswer != null && serviceAnswer.succeed != null) {
                serviceAnswer.succeed(answerValue);
            }
        };
    }
}
