/*
 * Service request given a uint, without an answer. Served by GarageSlotResetRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IGarageSlotInjectable : IServiceRequest<uint>
{
}
