/*
 * Garage screens II (JOBS area 3): the return to the garage, rewards and last score, the pause
 * menu, the robot shop, the garage slots and the settings screen, each driven through the garage
 * as the host builds it (Scenes.Garage) and typed input; the server answers from
 * GarageScreensRoom.json. Then the robot tier rule they rest on.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mothership;
using PlayerIOClient;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GarageScreensTests : IDisposable
{
    const string PauseButton = "-62495729";
    const string RobotShopButton = "-62512549";
    const string GarageButton = "-62512153";

    static IContainer Garage()
    {
        GameDataCache.uniqueIds = null;
        GameDataCache.cubeInfoByType = null;
        GameDataCache.idLookup = null;
        GameDataCache.balancesByCubeType = null;
        GameDataCache.pendingIds = null;
        GameDataCache.slotsById.Clear();
        GameDataCache.blobsById.Clear();
        Multiplayer.RoomFile = System.IO.Path.Combine(AppContext.BaseDirectory, "GarageScreensRoom.json");
        IContainer container = Scenes.Garage();
        Scenes.RunFrames(10);
        return container;
    }

    static void Press(string button)
    {
        Program.Feed("button " + button + " down");
        Program.Feed("button " + button + " up");
    }

    public void Dispose()
    {
        Multiplayer.RoomFile = null;
    }

    [Fact]
    public void ReturningToTheGarageShowsTheRangeUpThenFreesTheShortcuts()
    {
        IContainer container = Garage();
        GuiScreenManager screens = container.Build<GuiScreenManager>();

        RangeUpWidget rangeUp = GameObject.Find("garage/RangeUpWidget").GetComponent<RangeUpWidget>();
        Assert.Equal(40u, rangeUp.from);
        Assert.Equal(60u, rangeUp.to);
        Assert.Equal(GuiScreens.LastBattleScore, screens.GetOpenScreen());
        Assert.Null(GameObject.Find("garage/" + StringDecoder.GetString(-62520605)));
        Assert.Equal(ShortCutMode.AllShortCuts, screens.GetShortCutMode());
    }

    [Fact]
    public void BattleRewardsCreditTheWalletAndTechPointsAndShowTheirPanel()
    {
        IContainer container = Garage();
        LevelRewardsScreen rewards = container.Build<LevelRewardsScreen>();
        Multiplayer.RoomFile = System.IO.Path.Combine(AppContext.BaseDirectory, "GarageScreensRewards.json");
        rewards.RequestRewards();
        Scenes.RunFrames(3);
        rewards.ApplyRewards();
        Scenes.RunFrames(200);

        Assert.Equal(GuiScreens.LevelRewards, container.Build<GuiScreenManager>().GetOpenScreen());
        Assert.Equal("1200", GameObject.Find("garage/Wallet/RP").GetComponent<UILabel>().text);
        Assert.Equal(2u, container.Build<TechPointsStore>().GetTierPoints(1));
        Assert.Equal("30", GameObject.Find("garage/LevelRewardsWidget/DamageValue").GetComponent<UILabel>().text);
    }

    [Fact]
    public void PauseKeyOpensThePauseMenuAndItsQuitEndsTheProgram()
    {
        IContainer container = Garage();
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(PauseButton);

        PauseMenuWidget widget = GameObject.Find("garage/PauseMenuWidget").GetComponent<PauseMenuWidget>();
        Assert.Equal(GuiScreens.PauseMenu, container.Build<GuiScreenManager>().GetOpenScreen());
        PauseMenuPresenter presenter = (PauseMenuPresenter)container.Build<IPauseMenuController>();
        presenter.Clicked(ButtonType.QuitGame);
        Assert.True(widget.confirmQuitShown);
        presenter.Clicked(ButtonType.Confirm);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void RobotShopKeyOpensTheShopWithTheRobotsOnSale()
    {
        IContainer container = Garage();
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(RobotShopButton);
        Scenes.RunFrames(5);

        RobotShopView shop = GameObject.Find("garage/RobotShopView").GetComponent<RobotShopView>();
        Assert.Equal(GuiScreens.RobotShop, container.Build<GuiScreenManager>().GetOpenScreen());
        Assert.Equal(new[] { "Scout", "Tank" }, shop.items.ConvertAll(item => item.GetTitle()));
        Assert.Equal("Scout", shop.shownItem.GetTitle());
    }

    [Fact]
    public void GarageKeyShowsTheLoadedSlots()
    {
        IContainer container = Garage();
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(GarageButton);

        GarageView view = GameObject.Find("garage/GarageView").GetComponent<GarageView>();
        Assert.True(view.IsActive());
        Assert.Equal(new[] { "Alpha", "Beta" }, view.slots.ConvertAll(slot => slot.name));
        Assert.Equal(0u, view.selectedSlot);
    }

    [Fact]
    public void SwitchingAndRenamingASlotLoadsItsRobotAndKeepsTheName()
    {
        IContainer container = Garage();
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(GarageButton);
        GarageController garage = container.Build<GarageController>();
        GarageView view = GameObject.Find("garage/GarageView").GetComponent<GarageView>();
        GaragePresenter presenter = (GaragePresenter)typeof(GarageView).GetField("_presenter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);

        presenter.RequestUpgrade(1);
        Scenes.RunFrames(5);
        Assert.Equal(1u, garage.SelectedSlot);
        Assert.False(garage.IsInteractionLocked());
        Assert.Equal("Beta", GameObject.Find("garage/GaragePropActivator").GetComponent<GaragePropActivator>().robotName);

        presenter.RequestRename("Gamma");
        Scenes.RunFrames(2);
        Assert.Equal("Gamma", view.slots[1].name);
    }

    [Fact]
    public void PremiumOffersLoadAndAPurchaseAnswersUnpaid()
    {
        IContainer container = Garage();
        PremiumPresenter premium = container.Build<PremiumPresenter>();
        BuyPremiumView view = GameObject.Find("garage/BuyPremiumView").GetComponent<BuyPremiumView>();
        Assert.Equal("Pack2", premium.PremiumTiers[1].playerName);

        // The offer is checked against the wallet's next change: 500 GC pays for 200.
        premium.SelectTier(1);
        container.Build<IWallet>().RefreshBalance();
        Scenes.RunFrames(2);
        Assert.True(view.confirmationShown);
        Assert.Equal(200u, view.confirmationPrice);

        // The server takes no payment: an error, and no premium time.
        premium.RequestPurchase();
        Scenes.RunFrames(2);
        Assert.False(premium.IsCountingDown());
        Assert.Equal(TimeSpan.Zero, premium.GetRemainingTime());
        Assert.True(GameObject.Find("garage/Prefabs").GetComponentInChildren<GenericErrorDialogue>().isOpen);
    }

    [Fact]
    public void SettingsScreenOpensAndClosesThroughTheScreenManager()
    {
        IContainer container = Garage();
        GuiScreenManager screens = container.Build<GuiScreenManager>();
        screens.RequestScreen(GuiScreens.None, GuiInputType.Hide);
        SettingsScreen panel = GameObject.Find("garage").transform.Find("SettingsScreen").GetComponent<SettingsScreen>();

        screens.RequestScreen(GuiScreens.SettingsScreen, GuiInputType.Toggle);
        Assert.True(panel.IsActive());
        Assert.Equal(ShortCutMode.OnlyEsc, screens.GetShortCutMode());
        screens.RequestScreen(GuiScreens.SettingsScreen, GuiInputType.Toggle);
        Assert.False(panel.IsActive());
        Assert.Equal(ShortCutMode.AllShortCuts, screens.GetShortCutMode());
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
