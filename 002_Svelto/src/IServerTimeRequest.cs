/*
 * Service request, answered with the server's two time values. Served by RetrieveServerTimeService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IServerTimeRequest : IAnswerOnComplete<float[]>, IServiceRequest
{
}
