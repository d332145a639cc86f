/*
 * Garage screens II (JOBS area 3): the return to the garage, rewards and last score, the pause
 * menu, the robot shop, the garage slots and the settings screen, each driven through the garage
 * as the host builds it (Scenes.Garage) and typed input; the server answers from
 * GarageScreensRoom.json. Then the robot tier rule they rest on.
 */
using System;
using System.Collections.Generic;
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
    const string AutoRepairButton = "-62512215";

    static IContainer Garage()
    {
        ClearLoadedData();
        Multiplayer.RoomFile = System.IO.Path.Combine(AppContext.BaseDirectory, "GarageScreensRoom.json");
        IContainer container = Scenes.Garage();
        Scenes.RunFrames(10);
        return container;
    }

    // The data the garage loads and caches, which Scenes' cache reset leaves (the fields that start
    // null); cleared before and after each test.
    internal static void ClearLoadedData()
    {
        GameDataCache.idLookup = null;
        GameDataCache.balancesByCubeType = null;
        GameDataCache.cubeInfoByType = null;
        GameDataCache.uniqueIds = null;
        GameDataCache.pendingIds = null;
    }

    static void Press(string button)
    {
        Program.Feed("button " + button + " down");
        Program.Feed("button " + button + " up");
    }

    public void Dispose()
    {
        ClearLoadedData();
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
    public void BattleRewardsCreditTheWalletAndTechPointsAndShowTheirPanelUntilClosed()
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

        // Closing plays the panel's closing clip, then hides it.
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Scenes.RunFrames(2);
        Assert.Null(GameObject.Find("garage/LevelRewardsWidget"));
        Assert.Equal(GuiScreens.None, container.Build<GuiScreenManager>().GetOpenScreen());
    }

    [Fact]
    public void PauseKeyOpensAndClosesThePauseMenuAndItsQuitEndsTheProgram()
    {
        IContainer container = Garage();
        GuiScreenManager screens = container.Build<GuiScreenManager>();
        screens.RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(PauseButton);

        PauseMenuWidget widget = GameObject.Find("garage/PauseMenuWidget").GetComponent<PauseMenuWidget>();
        Assert.Equal(GuiScreens.PauseMenu, screens.GetOpenScreen());
        Assert.Equal(ShortCutMode.OnlyEsc, screens.GetShortCutMode());
        Press(PauseButton);
        Assert.Equal(GuiScreens.None, screens.GetOpenScreen());

        Press(PauseButton);
        Program.Feed("click garage/PauseMenuWidget/QuitGame");
        Assert.True(widget.confirmQuitDialog.activeSelf);
        Program.Feed("click garage/PauseMenuWidget/confirmQuitDialog/Cancel");
        Assert.False(widget.confirmQuitDialog.activeSelf);
        // The question taken back, its Confirm is not there to click.
        Program.Feed("click garage/PauseMenuWidget/confirmQuitDialog/Confirm");
        Assert.False(Engine.QuitRequested);
        Program.Feed("click garage/PauseMenuWidget/QuitGame");
        Program.Feed("click garage/PauseMenuWidget/confirmQuitDialog/Confirm");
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
        Program.Feed("click garage/RobotShopView/Tank");
        Scenes.RunFrames(3);
        Assert.Equal("Tank", shop.shownItem.GetTitle());
    }

    [Fact]
    public void RobotShopBuysTheSelectedRobotOnlyWhenTheWalletPays()
    {
        IContainer container = Garage();
        uint? gc = null;
        container.Build<IWallet>().AddWalletChangedListener(delegate (uint balanceRP, uint balanceGC) { gc = balanceGC; });
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(RobotShopButton);
        Scenes.RunFrames(3);
        RobotShopView view = GameObject.Find("garage/RobotShopView").GetComponent<RobotShopView>();
        GarageView garage = GameObject.Find("garage").transform.Find("GarageView").GetComponent<GarageView>();

        // 900 GC for the tank is more than the wallet's 500: no confirmation to buy it with.
        Program.Feed("click garage/RobotShopView/Tank");
        Scenes.RunFrames(3);
        Program.Feed("click garage/RobotShopView/BeginBuyRobot");
        Program.Feed("click garage/RobotShopView/ConfirmBuyRobot");
        Scenes.RunFrames(3);
        Assert.True(view.notEnoughMoneyShown);
        Assert.Equal(2, garage.slots.Count);

        Program.Feed("click garage/RobotShopView/Scout");
        Scenes.RunFrames(3);
        Program.Feed("click garage/RobotShopView/BeginBuyRobot");
        Assert.Equal(300u, view.confirmationPrice);
        Program.Feed("click garage/RobotShopView/ConfirmBuyRobot");
        Scenes.RunFrames(3);

        Assert.Equal("Scout", garage.slots[2].name);
        Assert.Equal(1u, garage.slots[2].robotTier);
        // The purchase reply's 200 GC (the Scout's 300 taken from 500) reaches the wallet.
        Assert.Equal(200u, gc);
        // The robot's CPU bonus (20) replaces the loaded one (10).
        Assert.EndsWith("/1420 CPU", GameObject.Find("garage/HUDCPUPowerGauge/cpuPowerLabel").GetComponent<UILabel>().text);
        Assert.Equal(GuiScreens.None, container.Build<GuiScreenManager>().GetOpenScreen());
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

        Program.Feed("click garage/GarageView/Bay1");
        Scenes.RunFrames(5);
        Assert.Equal(1u, garage.SelectedSlot);
        Assert.False(garage.IsInteractionLocked());
        Assert.Equal("Beta", GameObject.Find("garage/GaragePropActivator").GetComponent<GaragePropActivator>().robotName);

        Program.Feed("type garage/GarageView/robotNameInput Gamma");
        Program.Feed("click garage/GarageView/Confirm");
        Scenes.RunFrames(2);
        Assert.Equal("Gamma", view.slots[1].name);
    }

    [Fact]
    public void BuyingTheSelectedSlotMakesItTheCurrentRobotsAndClosesTheGarage()
    {
        IContainer container = Garage();
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(GarageButton);
        GarageController garage = container.Build<GarageController>();

        Program.Feed("click garage/GarageView/Bay1");
        Scenes.RunFrames(5);
        Program.Feed("click garage/GarageView/Purchase");
        Scenes.RunFrames(3);

        Assert.Equal(new uint[] { 1 }, GameDataCache.pendingIds);
        Assert.False(garage.IsInteractionLocked());
        Assert.Equal(GuiScreens.None, container.Build<GuiScreenManager>().GetOpenScreen());
    }

    [Fact]
    public void SellingTheRobotOfASlotCreditsItsCubesAndEmptiesTheSlot()
    {
        IContainer container = Garage();
        GuiScreenManager screens = container.Build<GuiScreenManager>();
        // Hidden until the sell button opens it: no sale without that step.
        Assert.Null(GameObject.Find("garage/SellRobotDialog"));
        screens.RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(GarageButton);
        Press(GarageButton);

        Program.Feed("click garage/SellRobotListener");
        SellRobotDialog dialog = GameObject.Find("garage/SellRobotDialog").GetComponent<SellRobotDialog>();
        Assert.Equal(75u, dialog.saleEarning);
        Program.Feed("click garage/SellRobotDialog");
        Scenes.RunFrames(60);

        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal("1075", GameObject.Find("garage/Wallet/RP").GetComponent<UILabel>().text);
        Assert.Equal(0, GameDataCache.slotsById[0].numberCubes);
    }

    [Fact]
    public void PremiumOffersLoadAndAPurchaseAnswersUnpaid()
    {
        IContainer container = Garage();
        PremiumPresenter premium = container.Build<PremiumPresenter>();
        BuyPremiumView view = GameObject.Find("garage/BuyPremiumView").GetComponent<BuyPremiumView>();
        Assert.Equal("Pack2", premium.PremiumTiers[1].playerName);

        // The offer is checked against the wallet's next change: 500 GC pays for 200, not 600.
        Program.Feed("click garage/BuyPremiumView/Pack6");
        Assert.True(view.notEnoughMoneyShown);
        Program.Feed("click garage/BuyPremiumView/Pack2");
        Assert.True(view.confirmationShown);
        Assert.Equal(200u, view.confirmationPrice);

        // The server takes no payment: an error, and no premium time.
        Program.Feed("click garage/BuyPremiumView/Confirm");
        Scenes.RunFrames(2);
        Assert.False(premium.IsCountingDown());
        Assert.Equal(TimeSpan.Zero, premium.GetRemainingTime());
        Assert.True(GameObject.Find("garage/Prefabs").GetComponentInChildren<GenericErrorDialogue>().isOpen);
    }

    [Fact]
    public void PlayerLevelAndItsProgressShowInTheHud()
    {
        Garage();

        Assert.Equal("3", GameObject.Find("garage/HUDPlayerLevelUpdater/playerLevelValueLabel").GetComponent<UILabel>().text);
        Assert.Equal(0.5f, GameObject.Find("garage/HUDPlayerLevelProgress/playerLevelProgressBar").GetComponent<UISlider>().value);
    }

    [Fact]
    public void LevelUpPopupOpensWithTheNewLevel()
    {
        IContainer container = Garage();

        container.Build<IPlayerLevel>().SetPlayerLevelAfterLoad(4u);
        Assert.Equal("4", GameObject.Find("garage/LevelUpWidget/levelLabel").GetComponent<UILabel>().text);
        // Its panel opens by its opening clip.
        Assert.True(GameObject.Find("garage/LevelUpWidget").transform.Find("Panel").gameObject.activeSelf);
    }

    [Fact]
    public void AutoRepairKeyShowsTheDamagedRobotsRepairCostsAndCancelCloses()
    {
        IContainer container = Garage();
        GuiScreenManager screens = container.Build<GuiScreenManager>();
        screens.RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(AutoRepairButton);

        AutoRepairDialog dialog = GameObject.Find("garage/AutoRepairDialog").GetComponent<AutoRepairDialog>();
        Assert.Equal(GuiScreens.AutoRepairDialogue, screens.GetOpenScreen());
        Assert.Equal("Cost: 30", dialog.repairCostLabel.text);
        Assert.Equal("Cost: 5", dialog.repairCostGCLabel.text);
        Assert.False(dialog.RPInActiveObj.activeSelf);
        Program.Feed("click garage/AutoRepairDialog/Cancel");
        Assert.Equal(GuiScreens.None, screens.GetOpenScreen());
        Assert.True(container.Build<AutoRepairModel>().HasPartsToRepair());
    }

    [Fact]
    public void AutoRepairClosedListenersRunWhenTheDialogCloses()
    {
        IContainer container = Garage();
        int closed = 0;
        container.Build<AutoRepairScreen>().AddClosedListener(() => closed++);
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(AutoRepairButton);
        Assert.Equal(0, closed);
        Program.Feed("click garage/AutoRepairDialog/Cancel");
        Assert.Equal(1, closed);
    }

    // The confirmation answers from the balance the garage's wallet load cached.
    [Fact]
    public void PayingTheRepairWithRpRepairsTheRobotAndKeepsTheLoadedBalance()
    {
        IContainer container = Garage();
        uint? rp = null, gc = null;
        container.Build<IWallet>().AddWalletChangedListener(delegate (uint balanceRP, uint balanceGC) { rp = balanceRP; gc = balanceGC; });
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Press(AutoRepairButton);
        Program.Feed("click garage/AutoRepairDialog/BuyRP");
        Scenes.RunFrames(200);

        Assert.False(container.Build<AutoRepairModel>().HasPartsToRepair());
        Assert.Equal(1000u, rp);
        Assert.NotEqual(0u, gc);
    }

    // No hint completed yet; the saved robot of room.json, its standard cube damaged, and the
    // README's lines turn the orbit camera onto its laser. Once the event came, the hint shows while
    // the cursor is free (here in the depot) within the hint period (5 s).
    [Fact]
    public void EditingTheDamagedRobotBringsItsHintOnceTheCursorIsFree()
    {
        string room = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "damaged-robot-room.json");
        System.IO.File.WriteAllText(room, System.IO.File.ReadAllText(Multiplayer.RoomFile).Replace("\"values\": [ 0, 0, 0 ]", "\"values\": [ 30, 5, 1, 655626, 1 ]"));
        SharedBuffers.sharedBytes = new byte[0];
        Multiplayer.RoomFile = room;
        IContainer container = Scenes.Garage();
        Scenes.RunFrames(30);
        container.Build<GuiScreenManager>().RequestScreen(GuiScreens.None, GuiInputType.Hide);
        foreach (string line in new[] { "axis -62489324 -0.5", "axis -62489324 0", "axis -62489334 11.2", "axis -62489334 0", "mousebutton 0 down", "mousebutton 0 up" })
            Program.Feed(line);
        Press("-62512343");
        Scenes.RunFrames(250);

        HintSystemWidget hints = GameObject.Find("garage/HintSystemWidget").GetComponent<HintSystemWidget>();
        Assert.True(hints.ShowingHint);
        Assert.Equal("AttemptEditDamagedMachine", hints.HintLabel.text);
    }

    [Fact]
    public void AHintBroughtBackByItsEventWhileShowingStaysItsFullTime()
    {
        IContainer container = Garage();
        HintController hints = container.Build<HintController>();
        HintSystemWidget widget = GameObject.Find("garage/HintSystemWidget").GetComponent<HintSystemWidget>();
        // The garage's hint, set to come up 1 s after its event.
        hints.Hints[0].InitialWaitAfterBecomingAvailable = 1f;

        // Shown at 1 s for 5 s; its event again at 3 s shows it anew at 4 s, so at 6.5 s it still shows.
        hints.OnAttemptEditDamagedMachine();
        Scenes.RunFrames(150);
        Assert.True(widget.ShowingHint);
        hints.OnAttemptEditDamagedMachine();
        Scenes.RunFrames(175);
        Assert.True(widget.ShowingHint);
    }

    [Fact]
    public void CpuGaugeShowsThePlacedCubesAgainstTheLevelsPowerAndTheBonus()
    {
        Garage();

        // Level 3 gives 1400 CPU, the bonus 10; the seat and the standard cube use 60.
        Assert.Equal("60/1410 CPU", GameObject.Find("garage/HUDCPUPowerGauge/cpuPowerLabel").GetComponent<UILabel>().text);
    }

    [Fact]
    public void FirstVictoryMarkerShowsOverTheSeatOnlyWhileNoMenuIsOpenAndTheRobotIsRepaired()
    {
        IContainer container = Garage();
        GuiScreenManager screens = container.Build<GuiScreenManager>();
        GameObject marker = GameObject.Find("garage").transform.Find("FirstVictoryBonusView").gameObject;
        screens.RequestScreen(GuiScreens.None, GuiInputType.Hide);
        // The robot has a damaged cube.
        Assert.False(marker.activeSelf);

        // The shop tests' garage: its robot is not damaged.
        ClearLoadedData();
        Multiplayer.RoomFile = System.IO.Path.Combine(AppContext.BaseDirectory, "GarageShopRoom.json");
        container = Scenes.Garage();
        screens = container.Build<GuiScreenManager>();
        marker = GameObject.Find("garage").transform.Find("FirstVictoryBonusView").gameObject;
        screens.RequestScreen(GuiScreens.None, GuiInputType.Hide);
        Assert.True(marker.activeSelf);
        Press(PauseButton);
        Assert.False(marker.activeSelf);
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
