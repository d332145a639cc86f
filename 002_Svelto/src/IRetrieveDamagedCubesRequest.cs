/*
 * Service request given a uint, answered with DamagedCubesResponse.
 */
using Svelto.ServiceLayer;

internal interface IRetrieveDamagedCubesRequest : IServiceRequest<uint>, IAnswerOnComplete<DamagedCubesResponse>
{
}
