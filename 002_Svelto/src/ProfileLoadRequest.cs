/*
 * Service request given a IdHolder, answered with MachineSlot. Served by LoadMachineRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface ProfileLoadRequest : IServiceRequest<IdHolder>, IAnswerOnComplete<MachineSlot>
{
}
