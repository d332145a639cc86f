/*
 * Service request given an IdMap, answered with a uint. Served by ZeroCostRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IIdMapRequest : IServiceRequest<IdMap>, IAnswerOnComplete<uint>
{
}
