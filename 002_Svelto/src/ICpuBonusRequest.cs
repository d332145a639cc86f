/*
 * Service request, answered with the player's CPU bonus. Served by LoadCpuBonusService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface ICpuBonusRequest : IAnswerOnComplete<uint>, IServiceRequest
{
}
