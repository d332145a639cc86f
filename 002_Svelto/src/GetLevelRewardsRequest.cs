/*
 * Service request, answered with LevelResultData.
 */
using Svelto.ServiceLayer;

internal interface GetLevelRewardsRequest : IAnswerOnComplete<LevelResultData>, IServiceRequest
{
}
