/*
 * Service request given an IdMap, answered with a uint. Served offline by ZeroCostRequest
 * (ServiceRelations).
 */
using Svelto.ServiceLayer;

internal interface IIdMapRequest : IServiceRequest<IdMap>, IAnswerOnComplete<uint>
{
}
