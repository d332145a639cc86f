/*
 * The social views that the garage scene holds under the context, for the host to add to the garage
 * root before EditorContext: the social panel (the social screen shows it), the friends panel and
 * the platoon panel, each with a name input and its buttons (InviteUser; the platoon's
 * LeavePlatoon, and Confirm and Cancel answering an invite), the platoon player list and the
 * friends leaderboard with its paging buttons; and the HUD chat: its panel, edit box, tab text and
 * backgrounds, and the five channel tabs (global, platoon, three friends).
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
        FriendsLeaderboardView leaderboard = Add<FriendsLeaderboardView>(root, "FriendsLeaderboardView");
        Button(leaderboard.gameObject, "Previous", ButtonType.PreviousPage);
        Button(leaderboard.gameObject, "Next", ButtonType.NextPage);
        // Filled while inactive: the widget's OnEnable reads its parts.
        GameObject chatObject = Child(root, "HUDChatWidget");
        chatObject.SetActive(false);
        HUDChatWidget chat = chatObject.AddComponent<HUDChatWidget>();
        chat.panel = chat.gameObject.AddComponent<UIPanel>();
        chat.editText = Add<UIInput>(chat.gameObject, "Edit");
        chat.editText.label = chat.editText.gameObject.AddComponent<UILabel>();
        chat.tabText = Add<UILabel>(chat.gameObject, "Tab");
        chat.serverTextBackground = Add<UIWidget>(chat.gameObject, "ServerText");
        chat.editTextBackground = Add<UISprite>(chat.gameObject, "EditBackground");
        chat.cursorSprite = Add<UISprite>(chat.gameObject, "Cursor");
        chat.toggles = new System.Collections.Generic.List<UIToggle>();
        foreach (HUDChatWidget.ChatType tab in System.Enum.GetValues(typeof(HUDChatWidget.ChatType)))
        {
            UIToggle toggle = Add<UIToggle>(chat.gameObject, tab.ToString());
            toggle.group = 14;
            toggle.gameObject.AddComponent<BoxCollider>();
            toggle.gameObject.AddComponent<ChatFlasher>();
            chat.toggles.Add(toggle);
        }
        chatObject.SetActive(true);
    }

    static void Button(GameObject layout, string name, ButtonType type)
    {
        Add<UIGenericButtonBroadcaster>(layout, name).buttonType = type;
    }
}
