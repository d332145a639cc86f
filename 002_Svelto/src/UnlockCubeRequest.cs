/*
 * Service request given a uint[], answered with SaveState.
 */
using Svelto.ServiceLayer;

internal interface UnlockCubeRequest : IServiceRequest<uint[]>, IAnswerOnComplete<SaveState>
{
}
