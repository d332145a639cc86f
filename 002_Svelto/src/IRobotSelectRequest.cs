/*
 * Service request given a uint, answered with RawDataHolder. Served by LoadItemDataService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IRobotSelectRequest : IServiceRequest<uint>, IAnswerOnComplete<RawDataHolder>
{
}
