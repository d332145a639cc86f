/*
 * Service request, answered without a value.
 */
using Svelto.ServiceLayer;

internal interface ReloadDataRequest : IAnswerOnComplete, IServiceRequest
{
}
