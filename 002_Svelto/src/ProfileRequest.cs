/*
 * Service request, answered with MachineSlot. Served by LoadLastMachineRequest (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface ProfileRequest : IAnswerOnComplete<MachineSlot>, IServiceRequest
{
}
