/*
 * Why a friend request failed; the server sends it as an int.
 */
public enum FriendErrorCode
{
    ServerError,
    UnknownError,
    UserNotFound,
    AlreadyFriends,
    InviteAlreadySent,
    FriendListFull,
    CannotInviteSelf,
    InviteExpired
}
