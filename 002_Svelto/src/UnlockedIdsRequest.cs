/*
 * Service request, answered with uint[].
 */
using Svelto.ServiceLayer;

internal interface UnlockedIdsRequest : IAnswerOnComplete<uint[]>, IServiceRequest
{
}
