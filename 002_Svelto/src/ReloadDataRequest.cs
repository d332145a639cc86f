/*
 * Service request, answered without a value. Served by ReloadDataService (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface ReloadDataRequest : IAnswerOnComplete, IServiceRequest
{
}
