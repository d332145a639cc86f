/*
 * Garage screens I (JOBS area 3): the cube depot and its cart, the tech tree, tech points, the
 * wallet, the top bar and Galaxy Cash, each driven through the garage as the host builds it
 * (Scenes.Garage), typed input and clicks. The server answers from GarageShopRoom.json
 * (GarageShopRefusals.json where it refuses; the default room.json for the checkout and an unlock).
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Mothership;
using PlayerIOClient;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GarageShopTests : IDisposable
{
    const string DepotButton = "-62512343";
    const string TechTreeButton = "-62512169";
    const string PauseButton = "-62495729";
    const string GalaxyCashButton = "-62512132";

    static IContainer container;

    [Fact]
    public void DepotOpensFromItsShortcutWithAWidgetPerUnlockedCubeOfTheCategory()
    {
        BuildGarage();
        Press(DepotButton);

        Assert.True(GameObject.Find("garage/Depot").activeSelf);
        // Chassis tab: the standard cube (the seat is a driving cube, and not unlocked).
        DepotCubeButton standard = Widget("Standard");
        Assert.Equal("5", standard.numberOwnesLabel.text);
        Assert.Equal("100", standard.softCurrencyLabel.text);
        Assert.Equal("100", standard.hardCurrencyLabel.text);
        Assert.Null(GameObject.Find("garage/Depot/Layout/Panel/Seat"));

        // Hardware tab: the laser is on sale but not unlocked.
        Program.Feed("click garage/Depot/Layout/Tabs/Hardware");
        Assert.Null(GameObject.Find("garage/Depot/Layout/Panel/Standard"));
        Assert.Null(GameObject.Find("garage/Depot/Layout/Panel/Laser"));
    }

    [Fact]
    public void CartTakesWhatTheWalletAffordsAndTheOwnedCubesAllow()
    {
        BuildGarage();
        Press(DepotButton);
        CubeSaleInventory cart = container.Build<CubeSaleInventory>();

        Program.Feed("click garage/Depot/Layout/Panel/Standard/RP");
        Program.Feed("click garage/Depot/Layout/Panel/Standard/RP");
        Assert.Equal(2u, cart.GetBuyData(2295832800).firstCounter);
        Assert.Equal("200", GameObject.Find("garage/Depot/Cart/TotalRP").GetComponent<UILabel>().text);

        // 100 GC is more than the wallet's 50: the change is undone.
        Program.Feed("click garage/Depot/Layout/Panel/Standard/GC");
        Assert.Equal(0u, cart.GetBuyData(2295832800).secondCounter);

        // Five owned standard cubes: five may be sold, not a sixth.
        for (int i = 0; i < 6; i++)
            Program.Feed("click garage/Depot/Layout/Panel/Standard/Sell");
        Assert.Equal(5u, cart.GetSellData(2295832800).firstCounter);
        Assert.Equal("250", GameObject.Find("garage/Depot/Cart/TotalSell").GetComponent<UILabel>().text);
    }

    [Fact]
    public void CheckoutSendsTheCartAndTakesTheServersWalletAndCounts()
    {
        // The README's shop lines on the default data (room.json): one standard cube for 100 RP.
        BuildGarage(null);
        Press(DepotButton);
        Program.Feed("click garage/Depot/Layout/Panel/Standard/RP");

        // The server has no checkout: a retry window, nothing changed.
        Multiplayer.RoomFile = DataPath("GarageShopRefusals.json");
        Program.Feed("click garage/Depot/Cart/Purchase");
        RunFrames(10);
        Assert.True(OpenError().isOpen);
        Assert.Equal(20u, container.Build<IGarageSlotStore>().GetCubeCount(2295832800));

        Multiplayer.RoomFile = null;
        Program.Feed("click garage/Depot/Cart/Purchase");
        RunFrames(10);
        Assert.Equal(21u, container.Build<IGarageSlotStore>().GetCubeCount(2295832800));
        Assert.Equal("21", Widget("Standard").numberOwnesLabel.text);
        Assert.Empty(container.Build<CubeSaleInventory>().GetBuyCubeTypes());
        Assert.Equal("0", GameObject.Find("garage/Depot/Cart/TotalRP").GetComponent<UILabel>().text);
        Assert.Equal("900", GameObject.Find("garage/Wallet/RP").GetComponent<UILabel>().text);
    }

    [Fact]
    public void TechTreeOpensFromItsShortcutWithANodePerCube()
    {
        BuildGarage();
        Press(TechTreeButton);

        Assert.True(GameObject.Find("garage/TechTree").activeSelf);
        Assert.Equal(4, GameObject.Find("garage/TechTree/Layout").GetComponentsInChildren<TechTreeCubeButton>().Length);
        Assert.Equal(GuiScreens.TechTree, container.Build<GuiScreenManager>().GetOpenScreen());
        Press(TechTreeButton);
        Assert.Null(GameObject.Find("garage/TechTree"));
    }

    [Fact]
    public void TechTreeNodesShowPurchasedUnlockableLockedAndCountdown()
    {
        BuildGarage();
        Press(TechTreeButton);

        Assert.Equal("Purchased(Clone)", State("Standard").name);
        Assert.Equal("Unlockable(Clone)", State("Laser").name);
        Assert.Equal("Locked(Clone)", State("Plasma").name);
        Assert.Equal("Countdown(Clone)", State("Seat").name);
        Assert.StartsWith("00:01:", State("Seat").premiumCountdown.text);
        Assert.Equal("Laser", State("Laser").nameLabel.text);
    }

    [Fact]
    public void UnlockingANodeAsksTheServerAndFollowsItsAnswer()
    {
        BuildGarage();
        Press(TechTreeButton);

        // Refused: the not-premium error, the node stays unlockable.
        Multiplayer.RoomFile = DataPath("GarageShopRefusals.json");
        Program.Feed("click garage/TechTree/Layout/Laser/Unlockable(Clone)");
        Assert.True(GameObject.Find("garage/UnlockDialog").activeSelf);
        Program.Feed("click garage/UnlockDialog/Uber");
        RunFrames(10);
        Assert.Equal(StringTable.Instance.GetTitle(ServiceCodes.UNLOCK_CUBE_ERROR_NOT_PREMIUM), OpenError().shownData.header);
        Assert.Equal("Unlockable(Clone)", State("Laser").name);

        // Unlocked, as the default room.json answers: the standard cube stays unlocked, the node
        // that requires the laser's becomes unlockable, the tech points are the server's.
        Multiplayer.RoomFile = null;
        Program.Feed("click garage/TechTree/Layout/Laser/Unlockable(Clone)");
        Program.Feed("click garage/UnlockDialog/Tier");
        RunFrames(10);
        Assert.Null(GameObject.Find("garage/UnlockDialog"));
        Assert.Equal("Purchased(Clone)", State("Laser").name);
        Assert.Equal("Purchased(Clone)", State("Standard").name);
        Assert.Equal("Unlockable(Clone)", State("Plasma").name);
        Assert.Equal(2u, container.Build<TechPointsStore>().GetUberPoints());
    }

    [Fact]
    public void TierPointsExchangeForUberPointsWhenTheWalletPays()
    {
        BuildGarage();
        Press(TechTreeButton);
        Assert.Equal("4", GameObject.Find("garage/TechTree/Trade/Tier1").GetComponent<UILabel>().text);

        Program.Feed("click garage/TechTree/Trade/Tier1/Exchange");
        Program.Feed("click garage/TechTree/Trade/Tier1/Exchange");
        Assert.Equal("2", GameObject.Find("garage/TechTree/Trade/Tier1").GetComponent<UILabel>().text);
        Assert.Equal("20", GameObject.Find("garage/TechTree/Trade/Cost").GetComponent<UILabel>().text);

        Program.Feed("click garage/TechTree/Trade/Confirm");
        TechPointsStore points = container.Build<TechPointsStore>();
        Assert.Equal(2u, points.GetTierPoints(1));
        Assert.Equal(5u, points.GetUberPoints());

        // Two more cost 20 GC, more than the 10 left: the funds dialog, no exchange.
        container.Build<IWallet>().SetBalance(new Balance(1000, 10));
        Program.Feed("click garage/TechTree/Trade/Tier1/Exchange");
        Program.Feed("click garage/TechTree/Trade/Tier1/Exchange");
        Program.Feed("click garage/TechTree/Trade/Confirm");
        Assert.True(GameObject.Find("garage/FundsDialog").activeSelf);
        Assert.Equal(2u, points.GetTierPoints(1));
    }

    [Fact]
    public void WalletTotalsShowTheLoadedBalanceThenCountUp()
    {
        BuildGarage();
        UILabel rp = GameObject.Find("garage/Wallet/RP").GetComponent<UILabel>();
        UILabel gc = GameObject.Find("garage/Wallet/GC").GetComponent<UILabel>();
        Assert.Equal("1000", rp.text);
        Assert.Equal("50", gc.text);

        container.Build<IWallet>().AddBalance(new Balance(100, 0));
        Engine.RunFrame();
        Assert.NotEqual("1100", rp.text);
        RunFrames(60);
        Assert.Equal("1100", rp.text);
        Assert.Equal("50", gc.text);
    }

    [Fact]
    public void TopBarTakesTheOpenScreensStyleHidesOffScreenAndExpandsAsAScreen()
    {
        BuildGarage();
        GuiScreenManager screens = container.Build<GuiScreenManager>();
        TopBar bar = GameObject.Find("garage/TopBar").GetComponent<TopBar>();
        Press(DepotButton);
        Assert.Equal(TopBarStyle.FullScreenInterface, bar.displayStyle);
        Press(DepotButton);
        Assert.Equal(TopBarStyle.Default, bar.displayStyle);

        // The pause menu puts it off screen.
        Press(PauseButton);
        Assert.False(bar.gameObject.activeSelf);
        Press(PauseButton);
        Assert.True(bar.gameObject.activeSelf);

        // As a screen it is the expanded bar, which the pause key folds back first.
        Program.Feed("screen TopBar");
        Assert.Equal(GuiScreens.TopBar, screens.GetOpenScreen());
        Press(PauseButton);
        Assert.Equal(TopBarStyle.Default, bar.displayStyle);
        Assert.Equal(GuiScreens.None, screens.GetOpenScreen());
    }

    // Steam is not running: the ATM buys through PayVault's page, which takes no payment.
    [Fact]
    public void GalaxyCashKeyListsThePricePointsAndAPurchaseEndsUnpaid()
    {
        BuildGarage();
        Press(GalaxyCashButton);

        GalaxyCashATMView atm = GameObject.Find("garage/GalaxyCashATMView").GetComponent<GalaxyCashATMView>();
        Assert.Equal(GuiScreens.GalaxyCash, container.Build<GuiScreenManager>().GetOpenScreen());
        Assert.Equal("4.99", atm.entryPoints.table["1"][StringDecoder.GetString(-62506538)]);
        Assert.False(atm.onSteam);
        Program.Feed("click garage/GalaxyCashATMView/1");
        RunFrames(5);
        Assert.NotNull(OpenError());
    }

    public void Dispose()
    {
        GarageScreensTests.ClearLoadedData();
        Multiplayer.RoomFile = null;
    }

    // ---------------------------------------------------------------- the garage as the host builds it

    // The garage on the given room file (null: the default room.json).
    static void BuildGarage(string room = "GarageShopRoom.json")
    {
        GarageScreensTests.ClearLoadedData();
        Multiplayer.RoomFile = room != null ? DataPath(room) : null;
        container = Scenes.Garage();
        RunFrames(30);
    }

    // ---------------------------------------------------------------- helpers

    static void Press(string button)
    {
        Program.Feed("button " + button + " down");
        Program.Feed("button " + button + " up");
        RunFrames(3);
    }

    static DepotCubeButton Widget(string name)
    {
        return GameObject.Find("garage/Depot/Layout/Panel/" + name).GetComponent<DepotCubeButton>();
    }

    static TechTreeItemState State(string node)
    {
        return GameObject.Find("garage/TechTree/Layout/" + node).GetComponentInChildren<TechTreeItemState>();
    }

    static GenericErrorDialogue OpenError()
    {
        foreach (GenericErrorDialogue dialogue in GameObject.Find("garage/Prefabs").GetComponentsInChildren<GenericErrorDialogue>())
            if (dialogue.isOpen)
                return dialogue;
        return null;
    }

    static void RunFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.RunFrame();
    }

    static string DataPath(string file)
    {
        return Path.Combine(AppContext.BaseDirectory, file);
    }
}
