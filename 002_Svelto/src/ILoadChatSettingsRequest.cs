/*
 * Service request, answered with ConnectionOptions. Served by LoadChatSettingsTask
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface ILoadChatSettingsRequest : IAnswerOnComplete<ConnectionOptions>, IServiceRequest
{
}
