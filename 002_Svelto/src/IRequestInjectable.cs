/*
 * Service request given a SaveMachineRequest, answered with int. Served by SaveMachineService
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IRequestInjectable : IServiceRequest<SaveMachineRequest>, IAnswerOnComplete<int>
{
}
