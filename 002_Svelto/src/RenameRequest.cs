/*
 * Service request given a TierInfo, answered with string.
 */
using Svelto.ServiceLayer;

internal interface RenameRequest : IServiceRequest<TierInfo>, IAnswerOnComplete<string>
{
}
