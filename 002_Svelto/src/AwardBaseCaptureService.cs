/*
 * Builds a service request whose message has no arguments and a type string that comes from
 * StringDecoder. Parsing the reply only stores a success callback, and SetAnswer returns the
 * request itself so calls can be chained.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class AwardBaseCaptureService : BaseService, ReportRoomRequest, IAnswerOnComplete, IServiceRequest
{
    public AwardBaseCaptureService()
        : base(ServiceCodes.AWARD_BASE_CAPTURE)
    {
    }
    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        this._answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return PlayerIOClient.Message.Create(StringDecoder.GetString(-62466397), new object[0]);
    }

    protected override void ParseData(Message m)
    {
        // The callback is only stored here, not run. When it does run, a missing answer or a null
        // succeed delegate is skipped without error.
        this._onSuccessCallback = delegate()
        {
            IServiceAnswer serviceAnswer2 = this._answer as IServiceAnswer;
            if (serviceAnswer2 != null && serviceAnswer2.succeed != null)
            {
                serviceAnswer2.succeed();
            }
        };
    }
}
