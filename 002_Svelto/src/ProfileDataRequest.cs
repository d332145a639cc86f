/*
 * Service request, answered with CubeBalanceSnapshot.
 */
using Svelto.ServiceLayer;

internal interface ProfileDataRequest : IAnswerOnComplete<CubeBalanceSnapshot>, IServiceRequest
{
}
