/*
 * Service request given a uint, answered with TimedSamples. Served by BuyPremiumRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface PurchaseRequest : IServiceRequest<uint>, IAnswerOnComplete<TimedSamples>
{
}
