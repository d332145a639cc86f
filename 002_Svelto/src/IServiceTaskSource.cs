/*
 * Service request, answered with uint[]. Served by LoadPlayerLevelService (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IServiceTaskSource : IAnswerOnComplete<uint[]>, IServiceRequest
{
}
