/*
 * Request that reports a lost game: it takes the LoseGameData and an answer without a result.
 */
using Svelto.ServiceLayer;

internal interface ServiceRequest : IServiceRequest<LoseGameData>, IAnswerOnComplete
{
}
