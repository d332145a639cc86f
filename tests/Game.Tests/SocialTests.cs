/*
 * Social and rooms: the player's own room on the Player.IO stand-in, the social screen and the
 * chat warning dialog.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Svelto.Context;
using Svelto.IoC;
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
        string user = "Social" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
        ConnectionManager.GetInstance().ConnectWithAuth(user, "public", "secret", delegate { }, delegate { });
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
        rooms.ConnectToOwnRoom();
        Frames(5);
        List<Message> received = new List<Message>();
        rooms.AddMessageHandler(received.Add);
        bool? online = null;

        rooms.SendToRoom(user.ToUpper(), Message.Create("hello"));
        rooms.CheckRoomOnline(user, result => online = result);
        Frames(5);

        // The own room "BW"+id is up and joined: the message to it comes back with the sender's id.
        Assert.Equal(user, rooms.GetUserId());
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
        GenericErrorDialogue[] open = Object.FindObjectsOfType<GenericErrorDialogue>();
        GenericErrorDialogue dialogue = System.Array.Find(open, d => d.shownData != null);

        Assert.Equal("first", dialogue.shownData.body);
        Assert.Equal(2, open.Length);
        dialogue.shownData.onOkClicked();
        Engine.RunFrame();
        Assert.Equal(1, closed);
        Assert.Single(Object.FindObjectsOfType<GenericErrorDialogue>());
        warnings.ShowWarning("3", "third", () => { });
        Assert.Equal(2, Object.FindObjectsOfType<GenericErrorDialogue>().Length);
    }
}
