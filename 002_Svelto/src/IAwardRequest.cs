/*
 * Service request given a NestedCountTable, answered without a value. Served by
 * AnswerCompleteRequest and AwardProtectTeamMateRequest (RelationRegistry, ServiceRelations).
 */
using Svelto.ServiceLayer;

internal interface IAwardRequest : IServiceRequest<NestedCountTable>, IAnswerOnComplete
{
}
