/*
 * Service request, answered with GarageSlotHolder. Served by RobotShopItemLoadService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IRobotShopRequest : IAnswerOnComplete<GarageSlotHolder>, IServiceRequest
{
}
