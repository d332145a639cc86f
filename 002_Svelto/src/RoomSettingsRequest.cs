/*
 * Service request, answered with RoomSettingsAnswer.
 */
using Svelto.ServiceLayer;

internal interface RoomSettingsRequest : IAnswerOnComplete<RoomSettingsAnswer>, IServiceRequest
{
}
