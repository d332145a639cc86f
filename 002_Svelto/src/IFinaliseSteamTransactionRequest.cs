/*
 * Service request given a ulong, answered without a value. Served by
 * FinaliseSteamTransactionRequest (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IFinaliseSteamTransactionRequest : IServiceRequest<ulong>, IAnswerOnComplete
{
}
