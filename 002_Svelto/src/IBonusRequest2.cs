/*
 * Service request given a NestedCountTable, answered without a value. Served by
 * BonusRequestService and SucceedingServiceRequest (RelationRegistry, ServiceRelations).
 */
using Svelto.ServiceLayer;

internal interface IBonusRequest2 : IServiceRequest<NestedCountTable>, IAnswerOnComplete
{
}
