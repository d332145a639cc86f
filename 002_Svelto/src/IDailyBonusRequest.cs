/*
 * Service request, answered with BalanceUpdate. Served by LoadDailyBonusService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IDailyBonusRequest : IAnswerOnComplete<BalanceUpdate>, IServiceRequest
{
}
