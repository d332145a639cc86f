/*
 * Service request given a ProfileData, answered without a value. Served by SaveChatSettingsRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface ISaveChatSettingsRequest : IServiceRequest<ProfileData>, IAnswerOnComplete
{
}
