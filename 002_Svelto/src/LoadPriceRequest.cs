/*
 * Service request, answered with uint. Served by PlayerLevelLoader (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface LoadPriceRequest : IAnswerOnComplete<uint>, IServiceRequest
{
}
