/*
 * Service request, answered without a value. Served by BonusRequest (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IBonusRequest : IAnswerOnComplete, IServiceRequest
{
}
