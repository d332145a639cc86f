/*
 * Service request, answered with DamagedCubesResponse. Served by RetrieveDamagedCubesService2 and
 * EmptyAnswerRequest (RelationRegistry, ServiceRelations).
 */
using Svelto.ServiceLayer;

internal interface IEmptyRequest : IAnswerOnComplete<DamagedCubesResponse>, IServiceRequest
{
}
