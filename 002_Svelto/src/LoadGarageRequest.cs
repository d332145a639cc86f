/*
 * Service request, answered with GarageLoadResult.
 */
using Svelto.ServiceLayer;

internal interface LoadGarageRequest : IAnswerOnComplete<GarageLoadResult>, IServiceRequest
{
}
