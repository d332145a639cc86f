/*
 * Service request given a bool, answered with ProfileData2. Served by FetchStatusRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IExecutable : IServiceRequest<bool>, IAnswerOnComplete<ProfileData2>
{
}
