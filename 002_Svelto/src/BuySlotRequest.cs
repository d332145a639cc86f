/*
 * Service request given a uint, answered with uint. Served by SetCurrentRobotRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface BuySlotRequest : IServiceRequest<uint>, IAnswerOnComplete<uint>
{
}
