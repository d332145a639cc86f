/*
 * Service request, answered with the player's Balance (RP, GC). Served by LoadWalletService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface LoadWalletRequest : IAnswerOnComplete<Balance>, IServiceRequest
{
}
