/*
 * Social and rooms: the player's own room on the Player.IO stand-in, the shared room with
 * a friend, the social screen, the chat warning dialog and choosing a battle room by tier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PlayerIOClient;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SocialTests
{
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.RunFrame();
    }

    [Fact]
    public void OwnRoomIsJoinedAndAMessageToItReachesTheHandlers()
    {
        Engine.Reset();
        ConnectionManager.GetInstance().ConnectWithAuth("socialite", "public", "secret", delegate { }, delegate { });
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
        rooms.ConnectToOwnRoom();
        Frames(5);
        // The manager is one per process: it keeps the id it first joined its own room with.
        string user = rooms.GetUserId();
        List<Message> received = new List<Message>();
        rooms.AddMessageHandler(received.Add);
        bool? online = null;

        rooms.SendToRoom(user.ToUpper(), Message.Create("hello"));
        rooms.CheckRoomOnline(user, result => online = result);
        Frames(5);

        // The own room "BW"+id is up and joined: the message to it comes back with the sender's id.
        Assert.NotEmpty(user);
        Assert.Equal("hello", received[received.Count - 1].Type);
        Assert.Equal(user, received[received.Count - 1].GetString(0u));
        Assert.True(online);
        rooms.RemoveMessageHandler(received.Add);
    }

    [Fact]
    public void SocialShortcutOpensTheSocialPanelAsAModalScreen()
    {
        Engine.Reset();
        ContextContainer container = new ContextContainer();
        container.Bind<ICursorMode>().AsSingle<CursorModeController>();
        container.Bind<BlurEffectController>().AsSingle();
        container.Bind<GuiScreenManager>().AsSingle();
        container.Bind<SocialScreen>().AsSingle();
        GuiScreenManager screens = container.Build<GuiScreenManager>();
        SocialScreen social = container.Build<SocialScreen>();
        social.SocialPanel = new GameObject("Social").AddComponent<Social>();
        social.SocialPanel.Hide();
        screens.RegisterScreens(new ScreenBase[] { social });

        screens.OnShortCutPressed(GuiScreens.Social);

        Assert.True(social.SocialPanel.IsActive());
        Assert.Equal(GuiScreens.Social, screens.GetOpenScreen());
        Assert.Equal(ShortCutMode.OnlyGUINoSwitching, screens.GetShortCutMode());
        Assert.Equal(Mode.Free, container.Build<ICursorMode>().currentMode);

        screens.OnShortCutPressed(GuiScreens.Social);
        Assert.False(social.SocialPanel.IsActive());
    }

    sealed class NoContext : IUnityContext
    {
        public void OnFrameworkInitialized() { }
        public void OnFrameworkDestroyed() { }
        public void OnMonobehaviourAdded(MonoBehaviour component) { }
        public void OnMonobehaviourRemoved(MonoBehaviour component) { }
    }

    [Fact]
    public void ChatWarningShowsOneDialogAtATimeAndOkClosesIt()
    {
        Engine.Reset();
        ContextContainer container = new ContextContainer();
        container.Bind<ICursorMode>().AsSingle<CursorModeController>();
        container.Bind<BlurEffectController>().AsSingle();
        container.Bind<GuiScreenManager>().AsSingle();
        GameObjectFactory factory = new GameObjectFactory(new NoContext());
        GameObject prefab = new GameObject("ChatWarningDialog");
        prefab.AddComponent<GenericErrorDialogue>();
        factory.AddPrefab(prefab, Prefabs.ChatWarningDialog, null);
        container.Bind<GameObjectFactory>().AsSingle(factory);
        container.Bind<ChatWarningDialogController>().AsSingle();
        container.Build<GuiScreenManager>().RegisterScreens(new ScreenBase[0]);
        ChatWarningDialogController warnings = container.Build<ChatWarningDialogController>();
        int closed = 0;

        warnings.ShowWarning("1", "first", () => closed++);
        warnings.ShowWarning("2", "second", () => closed += 10);
        GenericErrorDialogue[] open = UnityEngine.Object.FindObjectsOfType<GenericErrorDialogue>();
        GenericErrorDialogue dialogue = System.Array.Find(open, d => d.shownData != null);

        Assert.Equal("first", dialogue.shownData.body);
        Assert.Equal(2, open.Length);
        dialogue.shownData.onOkClicked();
        Engine.RunFrame();
        Assert.Equal(1, closed);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GenericErrorDialogue>());
        warnings.ShowWarning("3", "third", () => { });
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<GenericErrorDialogue>().Length);
    }

    sealed class Tier : IRobotTier
    {
        public void OnRobotTierChanged(Action<uint> action) { }
        public void UnregisterOnRobotTierChanged(Action<uint> action) { }
        public void OnRobotTierLimiterChanged(Action<bool> action) { }
        public void UnregisterOnRobotTierLimiterChanged(Action<bool> action) { }
        public uint currentTier { get { return 3; } }
        public bool CurrentTierLoaded() { return true; }
    }

    static void Room(Client client, string id, string type, int players)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data[StringDecoder.GetString(-62520193)] = players.ToString();
        client.Multiplayer.CreateRoom(id, type, true, data, delegate { }, delegate { });
    }

    [Fact]
    public void RoomJoinerPicksTheLeastFullRoomOfThePublishedTier()
    {
        Engine.Reset();
        Client client = null;
        ConnectionManager.GetInstance().Authenticate("queuer", "secret", c => client = c, delegate { });
        Frames(2);
        // Room settings: template "r_", tier 3 published as tier 2.
        string settings = Path.Combine(Path.GetTempPath(), "social-room-" + Guid.NewGuid() + ".json");
        File.WriteAllText(settings, "{ \"replies\": { \"getRoomSettings\": { \"type\": \"getRoomSettings\", \"values\": [ \"r_\", 1, 3, 2 ] } } }");
        Multiplayer.RoomFile = settings;
        string level = "level" + Guid.NewGuid().ToString("N");
        Room(client, "r_2_0", level, 3);
        Room(client, "r_2_1", level, 1);
        Room(client, "r_1_0", level, 0);
        ContextContainer container = new ContextContainer();
        container.Bind<IServiceRequestFactory>().AsSingle<RelationRegistry>();
        container.Bind<IRobotTier>().AsSingle<Tier>();
        container.Bind<RoomJoiner>().AsSingle();
        RoomJoiner joiner = container.Build<RoomJoiner>();
        string chosen = null;

        joiner.ResolveRoomId(client, level, id => chosen = id);
        Frames(4);
        Multiplayer.RoomFile = null;

        Assert.Equal("r_2_1", chosen);
        Assert.True(joiner.IsWrongTier("r_1_0"));
    }

    [Fact]
    public void ConfirmedFriendGetsASharedRoomAndTheInviteReachesTheOwnRoom()
    {
        Engine.Reset();
        ConnectionManager.GetInstance().ConnectWithAuth("socialite", "public", "secret", delegate { }, delegate { });
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
        rooms.ConnectToOwnRoom();
        Frames(5);
        string me = rooms.GetUserId();
        string friends = Path.Combine(Path.GetTempPath(), "social-bigdb-" + Guid.NewGuid() + ".json");
        File.WriteAllText(friends, "{ \"-62498361\": { \"" + me + "\": { \"-62498731\": [ { \"-62498387\": 2, \"-62498398\": \"pal\" } ] } } }");
        BigDB.DataFile = friends;
        List<Message> received = new List<Message>();
        rooms.AddMessageHandler(received.Add);
        string shared = null;
        string failed = null;

        FriendListStore.RequestFriendConfirmation(me, "pal", id => shared = id, id => failed = id);
        FriendListStore.RequestFriendConfirmation(me, "stranger", id => { }, id => failed = id);
        Frames(5);
        rooms.RemoveMessageHandler(received.Add);
        BigDB.DataFile = null;

        string expected = (me.CompareTo("pal") > 0 ? me + "pal" : "pal" + me) + "-62498374";
        Assert.Equal(expected, shared);
        Assert.Equal("-62498320", failed);
        Message invite = received.Find(m => m.Type == "-62498409");
        Assert.Equal(expected, invite.GetString(0u));
        Assert.Equal("pal", invite.GetString(1u));
    }
}
