/*
 * Service request, answered without a value. Served by ResetDemoAccountService (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IResetDemoAccountRequest : IAnswerOnComplete, IServiceRequest
{
}
