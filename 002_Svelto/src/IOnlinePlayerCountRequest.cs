/*
 * Service request, answered with the number of players online. Served by
 * OnlinePlayerCountService (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IOnlinePlayerCountRequest : IAnswerOnComplete<uint>, IServiceRequest
{
}
