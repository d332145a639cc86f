/*
 * Service request given a LoseGameData, answered without a value. Served by SimpleServiceRequest and
 * ReportWinRequest (RelationRegistry, ServiceRelations).
 */
using Svelto.ServiceLayer;

internal interface ServiceRequest : IServiceRequest<LoseGameData>, IAnswerOnComplete
{
}
