/*
 * Service request given a uint, answered with BuyRobotResponse. Served by RobotShopPurchaseService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IRobotPurchaseRequest : IServiceRequest<uint>, IAnswerOnComplete<BuyRobotResponse>
{
}
