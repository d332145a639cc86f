/*
 * Service request, answered with uint[].
 */
using Svelto.ServiceLayer;

internal interface TotalRPEarnedRequest : IAnswerOnComplete<uint[]>, IServiceRequest
{
}
