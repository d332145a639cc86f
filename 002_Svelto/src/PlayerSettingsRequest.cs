/*
 * Service request given a List<string>, answered without a value. Served by AssistBonusRequest and
 * ListInjectRequest (RelationRegistry, ServiceRelations).
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface PlayerSettingsRequest : IServiceRequest<List<string>>, IAnswerOnComplete
{
}
