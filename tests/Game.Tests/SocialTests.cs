/*
 * Social and rooms, driven in the garage as `host garage` builds it (JOBS area 5): the player's own
 * room, the social shortcut, friend invites, the friends leaderboard, the platoon panel's invites
 * and the server's maintenance notice; then the rules they rest on: the chat warning dialog,
 * choosing a battle room by tier and the shared room with a friend.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
        Scenes.RunFrames(count);
    }

    // The garage once its startup has loaded the robot: the lobby connection is made (friends
    // load) and the friends leaderboard follows the robot's tier.
    static IContainer GarageWithRobotLoaded()
    {
        IContainer garage = Scenes.Garage();
        Frames(30);
        return garage;
    }

    static T View<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    [Fact]
    public void GarageJoinsTheOwnRoomAndAMessageToItReachesTheHandlers()
    {
        Scenes.Garage();
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
        string user = rooms.GetUserId();
        List<Message> received = new List<Message>();
        rooms.AddMessageHandler(received.Add);
        bool? online = null;

        rooms.SendToRoom(user.ToUpper(), Message.Create("hello"));
        rooms.CheckRoomOnline(user, result => online = result);
        Frames(5);
        rooms.RemoveMessageHandler(received.Add);

        // The own room "BW"+id is up and joined: the message to it comes back with the sender's id.
        Assert.NotEmpty(user);
        Assert.Equal("hello", received[received.Count - 1].Type);
        Assert.Equal(user, received[received.Count - 1].GetString(0u));
        Assert.True(online);
    }

    [Fact]
    public void SocialShortcutOpensAndClosesTheSocialPanel()
    {
        IContainer garage = GarageWithRobotLoaded();
        Social panel = garage.Build<SocialScreen>().SocialPanel;
        Assert.False(panel.IsActive());

        Program.Feed("button -62512194 down");
        Program.Feed("button -62512194 up");
        Assert.True(panel.IsActive());
        Assert.Equal(ShortCutMode.OnlyGUINoSwitching, garage.Build<GuiScreenManager>().GetShortCutMode());

        Program.Feed("button -62512194 down");
        Assert.False(panel.IsActive());
    }

    [Fact]
    public void FriendInviteTypedInTheFriendsPanelIsSentAndListed()
    {
        GarageWithRobotLoaded();
        FriendLayout friends = View<FriendLayout>("garage/FriendLayout");
        friends.nameInput.value = "pal";

        Assert.Null(Program.Feed("click garage/FriendLayout/Invite"));
        Frames(3);

        // room.json answers the invite request as sent: the panel lists the invite.
        RemoteValue entry = friends.entries.Entries.Find(e => e.GetKey() == "-62489476pal");
        Assert.Equal(ConfigValue.InviteSent, entry.GetValue());
    }

    [Fact]
    public void FriendsLeaderboardFollowsTheRobotTierAndPagesThroughTheTiers()
    {
        IContainer garage = GarageWithRobotLoaded();
        FriendsLeaderboardView view = View<FriendsLeaderboardView>("garage/FriendsLeaderboardView");

        // The robot is tier 1: the leaderboard starts at tier 2, so it is shown locked.
        Assert.Equal(1u, garage.Build<IRobotTier>().currentTier);
        Assert.True(view.IsLocked());

        // The next page is tier 2's, the first: its friends shown, none of them accepted (online).
        Program.Feed("click garage/FriendsLeaderboardView/Next");
        Frames(3);
        Assert.False(view.IsLocked());
        Assert.False(view.loading);
        Assert.Equal(2u, view.page.tier);
        Assert.Equal(new[] { "pal", "mate" }, view.page.names);
        Assert.False(view.onlineStatus["pal"]);
        Assert.True(view.pastFirstPage);

        Program.Feed("click garage/FriendsLeaderboardView/Next");
        Frames(3);
        Assert.Equal(3u, view.page.tier);
        Program.Feed("click garage/FriendsLeaderboardView/Previous");
        Frames(3);
        Assert.Equal(2u, view.page.tier);
    }

    [Fact]
    public void PlatoonInviteTypedInThePlatoonPanelReachesOnlyAPlayerWhoExists()
    {
        Scenes.Garage();
        PlatoonLayout platoon = View<PlatoonLayout>("garage/PlatoonLayout");
        string name = "mate" + Guid.NewGuid().ToString("N");
        string id = "-62489476" + name;
        platoon.nameInput.value = name;

        Program.Feed("click garage/PlatoonLayout/Invite");
        Frames(3);
        Assert.Equal(PlatoonActionResult.PlayerNotFound, platoon.lastResult);

        // The player exists and is online (their own room is up): the invite is sent.
        Client client = ConnectionManager.GetInstance().GetClient();
        client.BigDB.LoadOrCreate("-62461270", id, delegate { }, delegate { });
        client.Multiplayer.CreateRoom("BW" + id, "LotteryServer", true, null, delegate { }, delegate { });
        Frames(2);
        Program.Feed("click garage/PlatoonLayout/Invite");
        Frames(5);
        Assert.Contains(id, platoon.invited);
        Assert.Equal(PlatoonLayout.LayoutMode.Leader, platoon.mode);

        // Leaving as the leader disbands: the invite is withdrawn.
        Program.Feed("click garage/PlatoonLayout/Leave");
        Frames(3);
        Assert.Empty(platoon.invited);
    }

    [Fact]
    public void PlatoonInviteReceivedIsPromptedAndDeclined()
    {
        Scenes.Garage();
        PlatoonLayout platoon = View<PlatoonLayout>("garage/PlatoonLayout");
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
        List<Message> sent = new List<Message>();
        rooms.AddMessageHandler(sent.Add);

        // An invite arrives in the own room (here sent by the player to themselves).
        rooms.SendToRoom(rooms.GetUserId(), Message.Create("-62462053"));
        Frames(2);
        Assert.Equal(rooms.GetUserId(), platoon.inviter);

        Program.Feed("click garage/PlatoonLayout/Decline");
        Frames(3);
        rooms.RemoveMessageHandler(sent.Add);

        // The answer goes back to the inviter: declined, with the robot's tier.
        Message answer = sent.Find(m => m.Type == "-62462030");
        Assert.False(answer.GetBoolean(0u));
        Assert.Equal(1u, answer.GetUInt(1u));
        Assert.Null(platoon.onInviteAnswered);
    }

    [Fact]
    public void MaintenanceMessageOpensOneDialogThatLocksTheGarageAndQuitsOnOk()
    {
        IContainer garage = Scenes.Garage();
        // The server answers requests with the maintenance notice.
        string notice = Path.Combine(Path.GetTempPath(), "social-room-" + Guid.NewGuid() + ".json");
        File.WriteAllText(notice, "{ \"replies\": { \"getFriendsLeaderboard\": { \"type\": \"-62457465\", \"values\": [ \"back at six\" ] } } }");
        Multiplayer.RoomFile = notice;

        garage.Build<ArrayDataLoader>().FetchById(3, delegate { }, delegate { });
        garage.Build<ArrayDataLoader>().FetchById(4, delegate { }, delegate { });
        Frames(3);
        Multiplayer.RoomFile = null;

        GenericErrorDialogue[] open = Array.FindAll(UnityEngine.Object.FindObjectsOfType<GenericErrorDialogue>(), d => d.shownData != null && d.shownData.body == "back at six");
        Assert.Single(open);
        // Screens are locked behind it.
        Program.Feed("screen Social");
        Assert.False(garage.Build<SocialScreen>().IsScreenActive());
        Program.Feed("click garage/Prefabs/GenericError(Clone)/Confirm");
        Assert.True(Engine.QuitRequested);
        // The game has quit; the next sign-in here clears the flag as the login screen does.
        ConnectionErrorHandler.Instance().ConfigureHandler(false, null);
    }

    [Fact]
    public void ChatKeyOpensTheHudChatAndReturnSendsTheTypedLine()
    {
        IContainer garage = Scenes.Garage();
        HUDChatWidget chat = View<HUDChatWidget>("garage/HUDChatWidget");
        SharedHudScreen screen = garage.Build<SharedHudScreen>();

        Program.Feed("button Chat down");
        Program.Feed("button Chat up");
        // The chat is open and selected: the game's own input is off while typing.
        Assert.True(screen.IsScreenActive());
        Assert.True(chat.IsChatSelected());
        Assert.False(garage.Build<ToggleOptions>().enabled);

        Program.Feed("type garage/HUDChatWidget/Edit hello");
        Program.Feed("key Return down");
        Program.Feed("key Return up");
        Assert.Equal("hello", chat.chatSystem.messages[chat.chatSystem.messages.Count - 1]);
        Assert.False(screen.IsScreenActive());
        Assert.False(chat.IsChatSelected());
        Assert.True(garage.Build<ToggleOptions>().enabled);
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
    public void RoomListingThatFindsNoRoomRetriesAfterASecond()
    {
        IContainer garage = GarageWithRobotLoaded();
        int fails = 0;

        // No room of this type: each listing fails, and the next is a second later (50 frames).
        garage.Build<RoomJoiner>().ListRoomsWithRetry(ConnectionManager.GetInstance().GetClient(), "none" + Guid.NewGuid().ToString("N"), delegate { }, () => fails++);
        Frames(40);

        Assert.Equal(1, fails);
    }

    [Fact]
    public void GarageLobbyJoinsTheRoomTheServerHoldsForThePublishedTier()
    {
        IContainer garage = GarageWithRobotLoaded();

        // room.json's server holds "Lobby_0": the robot's tier 1 is published as tier 0.
        Assert.Equal("Lobby_0", RoomManager.GetInstance().GetRoomName());
        Assert.False(garage.Build<RoomJoiner>().IsWrongTier("Lobby_0"));
    }

    [Fact]
    public void ConfirmedFriendGetsASharedRoomAndTheInviteReachesTheOwnRoom()
    {
        Scenes.Garage();
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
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

    [Fact]
    public void BattleCountdownSavesJoinsTheQueueAndPauseLeavesIt()
    {
        IContainer garage = GarageWithRobotLoaded();
        RoomSessionController session = garage.Build<RoomSessionController>();
        BattleCountdownScreen countdown = GameObject.Find("garage").transform.Find("BattleCountdownScreen").GetComponent<BattleCountdownScreen>();

        Program.Feed("screen BattleCountdown");
        Frames(3);
        // room.json answers the join: in the queue, 45 s expected wait on 2 servers.
        Assert.True(session.IsInRoom());
        Assert.Equal(45f, countdown.expectedWait);
        Assert.Equal(2, countdown.serverCount);

        Program.Feed("button -62495729 down");
        Program.Feed("button -62495729 up");
        Frames(3);
        Assert.False(countdown.IsActive());
        Assert.False(session.IsJoining());
    }

    [Fact]
    public void BattleStartMessageInTheQueueSwitchesToTheMultiplayerWorld()
    {
        IContainer garage = GarageWithRobotLoaded();
        bool? switchedToMenus = null;
        garage.Build<IDispatchWorldSwitching>().OnWorldJustSwitched += delegate (bool toMenus) { switchedToMenus = toMenus; };
        // The server starts the battle as soon as the player joins: the last selected robot, the
        // default one and its index, no robots listed, not in maintenance.
        string start = Path.Combine(Path.GetTempPath(), "social-room-" + Guid.NewGuid() + ".json");
        File.WriteAllText(start, "{ \"replies\": { \"-62518837\": { \"type\": \"-62518321\", \"values\": [ \"Alpha\", \"Alpha\", 0, 0, false ] } } }");
        Multiplayer.RoomFile = start;

        garage.Build<RoomSessionController>().JoinRoom();
        Frames(30);
        Multiplayer.RoomFile = null;
        bool multiplayer = GameSettings.IsMultiplayer();
        typeof(GameSettings).GetField("_inMenus", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        typeof(GameSettings).GetField("_multiplayer", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);

        Assert.False(switchedToMenus);
        Assert.True(multiplayer);
        Assert.Equal("Alpha", MachineCatalog.LastSelected);
    }

    [Fact]
    public void PlatoonLeaderInTheQueueCountsReadyMembersAndAMemberAdoptsTheLeadersRoom()
    {
        IContainer garage = GarageWithRobotLoaded();
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
        string me = rooms.GetUserId();
        List<FrameworkState> states = new List<FrameworkState>();
        garage.Build<FrameworkStateTracker>().StateChanged += states.Add;
        // A tier-1 player is invited and accepts (the answer carries their id, as their own room's
        // message would); the lobby room is one of the published tier.
        string name = "mate" + Guid.NewGuid().ToString("N");
        string mate = "-62489476" + name;
        Client client = ConnectionManager.GetInstance().GetClient();
        client.BigDB.LoadOrCreate("-62461270", mate, delegate { }, delegate { });
        client.Multiplayer.CreateRoom("BW" + mate, "LotteryServer", true, null, delegate { }, delegate { });
        RoomJoiner.forcedRoomId = "Lobby_0";
        View<PlatoonLayout>("garage/PlatoonLayout").nameInput.value = name;
        Program.Feed("click garage/PlatoonLayout/Invite");
        Frames(5);
        rooms.SendToRoom(me, Message.Create("-62462030", true, 1u, mate));
        Frames(3);

        // In the queue the leader is ready, the member not yet; then the member is.
        Program.Feed("screen BattleCountdown");
        Frames(3);
        Assert.Equal(FrameworkState.WaitingForPlayers, states[states.Count - 1]);
        rooms.SendToRoom(me, Message.Create("-62462256", true, mate));
        Assert.Equal(FrameworkState.AllReady, states[states.Count - 1]);

        // A member told of the leader's room takes it as the room to join.
        rooms.SendToRoom(me, Message.Create("-62462423", "Lobby_leader", 1, mate, 1u));
        string forced = RoomJoiner.forcedRoomId;
        Program.Feed("click garage/PlatoonLayout/Leave");
        RoomJoiner.forcedRoomId = string.Empty;
        Assert.Equal("Lobby_leader", forced);
    }

    [Fact]
    public void MemberStaysInThePlatoonWhenTheLeaderHandsItToAnotherMember()
    {
        Scenes.Garage();
        PlatoonLayout platoon = View<PlatoonLayout>("garage/PlatoonLayout");
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
        string me = rooms.GetUserId();
        // The player is a member of leader's platoon with mate; leader leaves and hands it to mate.
        rooms.SendToRoom(me, Message.Create("-62461955", 3, "-62489476leader", 1u, "-62489476mate", 1u, me, 1u, 0, 0, "-62489476leader"));
        rooms.SendToRoom(me, Message.Create("-62462354", "-62489476mate", "-62489476leader"));
        PlatoonLayout.LayoutMode mode = platoon.mode;
        string leader = platoon.leader;
        Program.Feed("click garage/PlatoonLayout/Leave");

        Assert.Equal(PlatoonLayout.LayoutMode.Member, mode);
        Assert.Equal("-62489476mate", leader);
    }

    [Fact]
    public void LeaderWhoJoinsAnotherPlatoonCountsOnlyItsReadyPlayers()
    {
        IContainer garage = Scenes.Garage();
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
        string me = rooms.GetUserId();
        List<int> ready = new List<int>();
        garage.Build<PlatoonSession>().AddReadyCountListener((count, size) => ready.Add(count));
        // The player is handed the lead of a platoon with mate, who gets ready.
        rooms.SendToRoom(me, Message.Create("-62461955", 3, "-62489476leader", 1u, "-62489476mate", 1u, me, 1u, 0, 0, "-62489476leader"));
        rooms.SendToRoom(me, Message.Create("-62462354", me, "-62489476leader"));
        rooms.SendToRoom(me, Message.Create("-62462256", true, "-62489476mate"));
        // They accept other's invite, join other's platoon with pal, and are handed its lead; pal gets ready.
        rooms.SendToRoom(me, Message.Create("-62462053", "-62489476other"));
        Program.Feed("click garage/PlatoonLayout/Accept");
        rooms.SendToRoom(me, Message.Create("-62461955", 3, "-62489476other", 1u, "-62489476pal", 1u, me, 1u, 0, 0, "-62489476other"));
        rooms.SendToRoom(me, Message.Create("-62462354", me, "-62489476other"));
        rooms.SendToRoom(me, Message.Create("-62462256", true, "-62489476pal"));
        int readyCount = ready[ready.Count - 1];
        Program.Feed("click garage/PlatoonLayout/Leave");

        Assert.Equal(1, readyCount);
    }
}
