/*
 * A modal rewards screen that fetches the level result from the server and then presents it.
 * RequestRewards sends the request. On success it stores the result, reports it to analytics, sets
 * the RP balance and adds the granted items. On failure it stores an all-zero result and shows the
 * error window. Both paths set loadComplete, which IsShowing checks together with the widget.
 * ApplyRewards reads the stored result, so it must run after a request has answered.
 */
using Framework.ES;
using Mothership;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class LevelRewardsScreen : ScreenBase,
                                           IComponent {
    public LevelRewardsWidget RewardsWidget;

    bool loadComplete;
    LevelResultData loadData;

    public LevelRewardsScreen() {
    }

    // Dependencies
    [Inject]
    public GuiScreenManager ScreenManager { private get; set; }

    [Inject]
    public ActionBroadcaster ProgressTracker { private get; set; }

    [Inject]
    public IServiceRequestFactory ServiceRequests { private get; set; }

    [Inject]
    public IWallet Wallet { private get; set; }

    [Inject]
    public PremiumPresenter ItemCatalog { private get; set; }

    [Inject]
    public IRobotTier RobotTier { private get; set; }

    [Inject]
    public TechPointsStore Inventory { private get; set; }

    public GuiScreens GetScreen() { return GuiScreens.LevelRewards; }
    public TopBarStyle GetTopBarStyle() { return TopBarStyle.OffScreen; }
    public ShortCutMode GetShortCutMode() { return ShortCutMode.AnyKeyClear; }
    public bool IsModal() { return true; }

    public bool IsShowing() {
        return RewardsWidget != null && loadComplete;
    }

    public void RequestRewards() {
        GetLevelRewardsRequest request = ServiceRequests.Create<GetLevelRewardsRequest>();
        request.SetAnswer(new ServiceAnswer<LevelResultData>(
                        delegate(LevelResultData result) {
                            loadData = result;
                            Analytics.TrackSizedEventE(loadData.GetXpGained(), RobotTier.currentTier, ItemCatalog.IsCountingDown());
                            Wallet.SetRPBalance(result.GetRpBalance());
                            Inventory.AddItems(result.GetItemGrants());
                            loadComplete = true;
                        },
                        delegate(ServiceBehaviour behaviour) {
                            loadComplete = true;
                            loadData = null;
                            // Because the fallback is all zeros, ApplyRewards never dereferences
                            // null, and the reward widget is neither filled nor requested for it.
                            loadData = new LevelResultData();
                            ErrorWindow.ShowStandardErrorWindow(behaviour);
                        }));
        request.Execute();
    }

    public void ApplyRewards() {
        // A result with the bonus flag shuts down the progress tracker before anything else is
        // shown.
        if (loadData.GetHasBonus()) {
            ProgressTracker.Shutdown();
        }
        // The widget is filled and the screen requested only when at least one of these four
        // values is non-zero. The two tracking calls below run either way.
        if (loadData.GetXpGained() > 0 || loadData.GetPenaltyPoints() > 0 || loadData.GetExtraRewards() > 0 || loadData.GetStreakCount() > 0) {
            RewardsWidget.SetValues(
                loadData.GetResultType(),
                loadData.GetXpGained(),
                loadData.GetCoinsGained(),
                loadData.GetGemsGained(),
                loadData.GetTokensGained(),
                loadData.GetItemCount(),
                loadData.GetCrystalsGained(),
                loadData.GetBonusMultiplier(),
                loadData.GetRewardCount(),
                loadData.GetPenaltyPoints(),
                loadData.GetHasBonus(),
                loadData.GetIsComplete(),
                RobotTier.currentTier);
            ScreenManager.RequestScreen(GuiScreens.LevelRewards, GuiInputType.Show);
        }
        Analytics.TrackCoins(loadData.GetUnlockedCount());
        Analytics.TrackGems(loadData.GetRankProgress());
    }

    public ScreenResult ShowScreen() {
        this.RewardsWidget.PlayShowAnimations();
        return ScreenResult.Opened;
    }

    public bool HideScreen() {
        this.RewardsWidget.PlayHideAimations();
        return false;
    }

    public bool IsScreenActive() {
        return this.RewardsWidget.IsActive();
    }
}
