/*
 * Service request, answered without a value. Served by AwardBaseCaptureService (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface ReportRoomRequest : IAnswerOnComplete, IServiceRequest
{
}
