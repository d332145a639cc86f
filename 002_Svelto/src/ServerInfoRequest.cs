/*
 * Service request, answered with UintLookupData. Served by LoadTechPointsRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface ServerInfoRequest : IAnswerOnComplete<UintLookupData>, IServiceRequest
{
}
