/*
 * Service request, answered with FriendsList.
 */
using Svelto.ServiceLayer;

internal interface FriendsListRequest : IAnswerOnComplete<FriendsList>, IServiceRequest
{
}
