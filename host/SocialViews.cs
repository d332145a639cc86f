/*
 * The social views that the garage scene holds under the context, for the host to add to the
 * garage root before EditorContext: the social panel (the social screen shows it), the friends
 * panel and the platoon panel, each with a name input and its buttons (InviteUser; the platoon's
 * LeavePlatoon, and Confirm and Cancel answering an invite), the platoon player list and the
 * friends leaderboard.
 */
using UnityEngine;
using static SceneObjects;

public static class SocialViews
{
    public static void Add(GameObject root)
    {
        Add<Social>(root, "Social");
        FriendLayout friends = Add<FriendLayout>(root, "FriendLayout");
        friends.nameInput = Add<UIInput>(friends.gameObject, "Name");
        Button(friends.gameObject, "Invite", ButtonType.InviteUser);
        PlatoonLayout platoon = Add<PlatoonLayout>(root, "PlatoonLayout");
        platoon.nameInput = Add<UIInput>(platoon.gameObject, "Name");
        Button(platoon.gameObject, "Invite", ButtonType.InviteUser);
        Button(platoon.gameObject, "Leave", ButtonType.LeavePlatoon);
        Button(platoon.gameObject, "Accept", ButtonType.Confirm);
        Button(platoon.gameObject, "Decline", ButtonType.Cancel);
        Add<PlatoonPlayerList>(root, "PlatoonPlayerList");
        Add<FriendsLeaderboardView>(root, "FriendsLeaderboardView");
    }

    static void Button(GameObject layout, string name, ButtonType type)
    {
        Add<UIGenericButtonBroadcaster>(layout, name).buttonType = type;
    }
}
