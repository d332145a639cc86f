/*
 * Garage screens II: each job driven through the project's classes, bound as MainLevel binds them
 * (the garage context itself does not compile yet).
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GarageScreensTests
{
    [Fact]
    public void PauseMenuPausesShowsTheQuitConfirmationAndQuits()
    {
        Engine.Reset();
        ContextContainer container = new ContextContainer();
        container.Bind<ListenerBase>().AsSingle<NoOpListener>();
        container.Bind<GuiScreenManager>().AsSingle();
        container.Bind<ApplicationQuitter>().AsSingle();
        container.Bind<IPauseMenuController>().AsSingle<PauseMenuPresenter>();
        PauseMenuWidget widget = new GameObject("PauseMenu").AddComponent<PauseMenuWidget>();
        container.Inject(widget);
        Engine.RunFrame();
        PauseMenuPresenter presenter = (PauseMenuPresenter)container.Build<IPauseMenuController>();
        Assert.False(presenter.IsScreenActive());

        presenter.ShowScreen();
        Assert.True(presenter.IsScreenActive());
        presenter.Clicked(ButtonType.QuitGame);
        Assert.True(widget.confirmQuitShown);
        presenter.Clicked(ButtonType.Cancel);
        Assert.False(widget.confirmQuitShown);
        Assert.False(Engine.QuitRequested);
        presenter.Clicked(ButtonType.Confirm);
        Assert.True(Engine.QuitRequested);
        presenter.HideScreen();
        Assert.False(presenter.IsScreenActive());
    }

    [Fact]
    public void LevelUpPopupWritesTheNewLevel()
    {
        // Signed in, so that the player level loads (level 3).
        SignIn();
        ContextContainer container = new ContextContainer();
        container.Bind<IServiceRequestFactory>().AsSingle<RelationRegistry>();
        container.Bind<IPlayerLevel>().AsSingle<PlayerLevelModel>();
        GameObject root = new GameObject("LevelUp");
        GameObject popup = new GameObject("Popup");
        popup.transform.parent = root.transform;
        popup.AddComponent<Animation>();
        LevelUpWidget widget = root.AddComponent<LevelUpWidget>();
        widget.levelLabel = root.AddComponent<UILabel>();
        container.Inject(widget);
        Assert.False(popup.activeSelf);
        IPlayerLevel level = container.Build<IPlayerLevel>();
        for (int i = 0; i < 4; i++)
            Engine.RunFrame();

        level.SetPlayerLevelAfterLoad(7u);
        Assert.Equal("7", widget.levelLabel.text);
        // The stand-in's Animation holds no clips, so the popup itself stays hidden.
        Assert.False(popup.activeSelf);
    }

    [Fact]
    public void RobotTierLimiterComparesProgressBelowTheThresholds()
    {
        Engine.Reset();
        ContextContainer container = new ContextContainer();
        TierSource tiers = new TierSource();
        RankingSource rankings = new RankingSource();
        container.Bind<IRobotTier>().AsSingle<RobotTierTracker>();
        container.Bind<ITierData>().AsSingle(tiers);
        container.Bind<IRobotRanking>().AsSingle(rankings);
        IRobotTier tracker = container.Build<IRobotTier>();
        uint tier = 0;
        bool limited = false;
        tracker.OnRobotTierChanged(delegate(uint value) { tier = value; });
        tracker.OnRobotTierLimiterChanged(delegate(bool value) { limited = value; });
        tiers.onLoaded(new List<float> { 10f, 20f }, new List<uint> { 5u, 10u });

        // Last tier: the ranking is 1 short of its threshold, the secondary value 4 short.
        rankings.onChanged(12f, 9u);
        Assert.Equal(2u, tier);
        Assert.False(limited);
        rankings.onChanged(19f, 6u);
        Assert.True(limited);
    }

    [Fact]
    public void LastBattleScoreLoadsAndShowsTheRangeUp()
    {
        SignIn();
        Multiplayer.RoomFile = System.IO.Path.Combine(AppContext.BaseDirectory, "GarageScreensRoom.json");
        ContextContainer container = new ContextContainer();
        container.Bind<IServiceRequestFactory>().AsSingle<RelationRegistry>();
        container.Bind<GuiScreenManager>().AsSingle();
        container.Bind<ICursorMode>().AsSingle<CursorModeController>();
        container.Bind<BlurEffectController>().AsSingle();
        container.Bind<LastBattleScoreScreen>().AsSingle();
        LastBattleScoreScreen screen = container.Build<LastBattleScoreScreen>();
        container.Build<GuiScreenManager>().RegisterScreens(new ScreenBase[] { screen });
        RangeUpWidget widget = new GameObject("RangeUp").AddComponent<RangeUpWidget>();
        container.Inject(widget);
        Engine.RunFrame();

        screen.RequestScore();
        for (int i = 0; i < 4 && !screen.IsScoreReady(); i++)
            Engine.RunFrame();
        Assert.True(screen.IsScoreReady());
        screen.ShowScore();
        Assert.Equal(40u, widget.from);
        Assert.Equal(60u, widget.to);
        Assert.True(screen.IsScreenActive());
    }

    [Fact]
    public void SettingsScreenOpensAndClosesThroughTheScreenManager()
    {
        Engine.Reset();
        ContextContainer container = new ContextContainer();
        container.Bind<GuiScreenManager>().AsSingle();
        container.Bind<ICursorMode>().AsSingle<CursorModeController>();
        container.Bind<BlurEffectController>().AsSingle();
        container.Bind<SettingsScreenComponent>().AsSingle();
        GuiScreenManager screens = container.Build<GuiScreenManager>();
        SettingsScreenComponent settings = container.Build<SettingsScreenComponent>();
        screens.RegisterScreens(new ScreenBase[] { settings });
        SettingsScreen panel = new GameObject("Settings").AddComponent<SettingsScreen>();
        container.Inject(panel);
        Engine.RunFrame();
        int shown = 0;
        settings.AddOnShown(delegate { shown++; });

        screens.RequestScreen(GuiScreens.SettingsScreen, GuiInputType.Toggle);
        Assert.True(panel.IsActive());
        Assert.Equal(1, shown);
        Assert.Equal(ShortCutMode.OnlyEsc, screens.GetShortCutMode());
        screens.RequestScreen(GuiScreens.SettingsScreen, GuiInputType.Toggle);
        Assert.False(panel.IsActive());
        Assert.Equal(ShortCutMode.AllShortCuts, screens.GetShortCutMode());
    }

    // What Login does on the login button: version check, then Player.IO sign-in.
    static void SignIn()
    {
        Engine.Reset();
        MainThreadCaller.Init();
        CheckGameVersion.Instance.CheckUpdateNeeded(delegate { }, delegate
        {
            ConnectionManager.GetInstance().Authenticate("pilot", "secret", delegate(Client client) { }, delegate(PlayerIOError error) { Assert.Fail(error.Message); });
        });
        Engine.RunFrame();
        Engine.RunFrame();
    }

    class TierSource : ITierData
    {
        public Action<List<float>, List<uint>> onLoaded;

        public void OnTierDataLoaded(Action<List<float>, List<uint>> action)
        {
            onLoaded = action;
        }
    }

    class RankingSource : IRobotRanking
    {
        public Action<float, uint> onChanged;

        public void AddCurrentRankingChangedListener(Action<float, uint> action)
        {
            onChanged = action;
        }

        public void RemoveCurrentRankingChangedListener(Action<float, uint> action) { }
    }
}
