/*
 * Service request, answered with the online player counts. Served by OnlinePlayerCountsService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IOnlinePlayerCountsRequest : IAnswerOnComplete<uint[]>, IServiceRequest
{
}
