/// <summary>
/// Drives the tech tree's unlock dialog and its tech-point trade screen. It keeps a private copy of
/// per-tier points from the injected store, refreshed on injection, on store updates and on cancel.
/// The player spends points one at a time, and the controller tallies pending exchanges, gained
/// uber points, cost and count until Save hands the pending exchanges to the store. Views subscribe
/// through the Add/Remove methods and receive values through five delegate chains. The wallet
/// balance is cached from wallet events for the save check. An unlock shows one of four dialog
/// variants and passes the chosen cost source to a stored callback.
/// </summary>
internal sealed class TechTreeController : ControllerBase, Svelto.Context.IWaitForFrameworkDestruction {
    /// <summary>
    /// Maps each tier to the number of points exchanged from it since the last refresh; Save sends
    /// this map to the store.
    /// </summary>
    private System.Collections.Generic.Dictionary<uint, uint> pendingExchanges;
    /// <summary>
    /// Local copy of the store's tier points. Trade presses lower it, and key 0 is where saved uber
    /// points are added.
    /// </summary>
    private System.Collections.Generic.Dictionary<uint, uint> tierPoints;
    private UnlockTechTreeNodeDialog unlockDialog;
    private UITechTreeHintPopup hintPopup;
    private InsufficientFundsDialog fundsDialog;
    private uint gainedUberPoints;
    private uint exchangeCost;
    private uint exchangeCount;
    /// <summary>
    /// Set only by wallet-changed events, so it is 0 until the first one arrives, and any nonzero
    /// cost then fails the save check.
    /// </summary>
    private uint walletBalance;
    /// <summary>
    /// Holds the callback and cube tier of the unlock dialog currently shown; DisplayUnlockOptions
    /// fills it in.
    /// </summary>
    private PendingCallback pendingUnlock;
    private System.Action<uint, uint> tierPointsChanged;
    private System.Action<uint, uint> tierPointsSet;
    private System.Action<uint> pendingPointsChanged;
    private System.Action<uint> uberPointsChanged;
    private System.Action<uint> purchaseCountChanged;
    private TechPointsStore techPointsStore;
    private Mothership.IWallet wallet;
    private Svelto.ServiceLayer.IServiceRequestFactory requestFactory;
    public TechTreeController() {
        pendingExchanges = new System.Collections.Generic.Dictionary<uint, uint>();
        tierPoints = new System.Collections.Generic.Dictionary<uint, uint>();
        // Each chain starts with a no-op, so Invoke always has a target; callers cannot remove
        // that no-op.
        tierPointsChanged = new System.Action<uint, uint>((uint tier, uint points) => { });
        tierPointsSet = new System.Action<uint, uint>((uint tier, uint points) => { });
        pendingPointsChanged = new System.Action<uint>((uint points) => { });
        uberPointsChanged = new System.Action<uint>((uint points) => { });
        purchaseCountChanged = new System.Action<uint>((uint count) => { });
    }
    public void AddTierPointsChangedListener(System.Action<uint, uint> listener) {
        tierPointsChanged += listener;
    }
    public void RemoveTierPointsChangedListener(System.Action<uint, uint> listener) {
        tierPointsChanged -= listener;
    }
    public void AddTierPointsSetListener(System.Action<uint, uint> listener) {
        tierPointsSet += listener;
    }
    public void RemoveTierPointsSetListener(System.Action<uint, uint> listener) {
        tierPointsSet -= listener;
    }
    /// <summary>
    /// Subscribers here receive the uber points gained by pending exchanges, sent from
    /// NotifyUberPoints.
    /// </summary>
    public void AddPendingPointsListener(System.Action<uint> listener) {
        pendingPointsChanged += listener;
    }
    public void RemovePendingPointsListener(System.Action<uint> listener) {
        pendingPointsChanged -= listener;
    }
    /// <summary>
    /// Subscribers here receive the running exchange cost, sent from NotifyExchangeCost, not a
    /// points total.
    /// </summary>
    public void AddUberPointsListener(System.Action<uint> listener) {
        uberPointsChanged += listener;
    }
    public void RemoveUberPointsListener(System.Action<uint> listener) {
        uberPointsChanged -= listener;
    }
    public void AddPurchaseCountListener(System.Action<uint> listener) {
        purchaseCountChanged += listener;
    }
    public void RemovePurchaseCountListener(System.Action<uint> listener) {
        purchaseCountChanged -= listener;
    }
    [Svelto.IoC.Inject]
    public TechPointsStore TechPointsStore {
        private get {
            return techPointsStore;
        }
        set {
            techPointsStore = value;
        }
    }
    [Svelto.IoC.Inject]
    public Mothership.IWallet Wallet {
        private get {
            return wallet;
        }
        set {
            wallet = value;
        }
    }
    [Svelto.IoC.Inject]
    public Svelto.ServiceLayer.IServiceRequestFactory RequestFactory {
        private get {
            return requestFactory;
        }
        set {
            requestFactory = value;
        }
    }
    public void OnFrameworkDestroyed() {
        // A new delegate over the same method and instance compares equal, so this removes the one
        // added in OnDependenciesInjected.
        TechPointsStore.RemoveTierPointsListener(new System.Action<System.Collections.Generic.Dictionary<uint, uint>>(OnTierPointsLoaded));
        Wallet.RemoveWalletChangedListener(new System.Action<uint, uint>(OnWalletChanged));
        unlockDialog = null;
        hintPopup = null;
    }
    public void OnDependenciesInjected() {
        System.Collections.Generic.Dictionary<uint, uint> points;
        // Points already loaded are copied at once; later loads arrive through the listener.
        if (TechPointsStore.TryGetTierPoints(out points)) {
            CopyTierPoints(points);
        }
        TechPointsStore.AddTierPointsListener(new System.Action<System.Collections.Generic.Dictionary<uint, uint>>(OnTierPointsLoaded));
        Wallet.AddWalletChangedListener(new System.Action<uint, uint>(OnWalletChanged));
    }
    public void OnCancel() {
        HideUnlockDialog();
    }
    public void UnlockWithoutCost() {
        // Passes 0 where UnlockWithTierPoints passes the cube's tier. Both then hide the dialog
        // and restore the hint popup.
        pendingUnlock.GetCallback().Invoke(0u);
        HideUnlockDialog();
    }
    public void UnlockWithTierPoints() {
        pendingUnlock.GetCallback().Invoke(pendingUnlock.GetId());
        HideUnlockDialog();
    }
    public void ShowUnlockOptions(TechTreeCubeButton button, CubeAssetData cube, System.Action<uint> onUnlock) {
        DisplayUnlockOptions(button, cube, onUnlock);
    }
    public void ClearFundsDialog(InsufficientFundsDialog dialog) {
        if (fundsDialog != null) {
            // Unhooks the dialog stored by SetFundsDialog; the argument itself is not used.
            fundsDialog.insufficientFundsHide -= new System.Action(OnFundsDialogHidden);
        }
        fundsDialog = null;
    }
    public void SetFundsDialog(InsufficientFundsDialog dialog) {
        fundsDialog = dialog;
        fundsDialog.insufficientFundsHide += new System.Action(OnFundsDialogHidden);
    }
    public void SetHintPopup(UITechTreeHintPopup popup) {
        hintPopup = popup;
    }
    public void SetUnlockDialog(UnlockTechTreeNodeDialog dialog) {
        unlockDialog = dialog;
    }
    public void UnsubscribeTier(TechPointsTradeTierView view) {
        view.exchangeTechPointsItemPressed -= new System.Action<uint>(OnExchangeItemPressed);
    }
    public void SubscribeTier(TechPointsTradeTierView view) {
        uint points = 0u;
        view.exchangeTechPointsItemPressed += new System.Action<uint>(OnExchangeItemPressed);
        // A tier missing from the copy is reported with 0 points.
        tierPoints.TryGetValue(view.GetTier(), out points);
        NotifyTierPointsSet(view.GetTier(), points);
    }
    public void UnsubscribeTrade(TechPointsTradeView view) {
        view.cancelTransaction -= new System.Action(OnCancelTransaction);
        view.saveTransaction -= new System.Action(OnSaveTransaction);
        view.close -= new System.Action(OnCloseTrade);
    }
    public void SubscribeTrade(TechPointsTradeView view) {
        view.cancelTransaction += new System.Action(OnCancelTransaction);
        view.saveTransaction += new System.Action(OnSaveTransaction);
        view.close += new System.Action(OnCloseTrade);
        // Pushes every tier and zeroes the counters, so a freshly opened trade view starts with no
        // pending exchange.
        RefreshTradeView();
    }
    private uint GetExchangeCost(uint tier, uint count) {
        // The tier is not used. Each point costs the store's current exchange rate, so three
        // points at rate 50 cost 150.
        return count * TechPointsStore.GetExchangeRate();
    }
    private uint GetUberPointsGained(uint tier, uint count) {
        // Every exchanged tier point yields one uber point, whatever the tier.
        return count * 1u;
    }
    private void HideUnlockDialog() {
        unlockDialog.Hide();
        // The hint popup is hidden while the unlock dialog shows, and it comes back here.
        hintPopup.gameObject.SetActive(true);
    }
    private void OnSaveTransaction() {
        // exchangeCost is the sum of one exchange rate per pressed point since the last refresh.
        if (walletBalance < exchangeCost) {
            ShowInsufficientFunds();
        } else {
            uint uberPoints = 0u;
            // If key 0 exists, the gained uber points are added to it; otherwise it is created
            // with 0, not with the gained amount. Counters and pendingExchanges are not reset
            // here. RefreshTradeView clears them when the store reports new points or the player
            // cancels.
            if (tierPoints.TryGetValue(0u, out uberPoints)) {
                uberPoints += gainedUberPoints;
                tierPoints[0u] = uberPoints;
            } else {
                tierPoints[0u] = 0u;
            }
            TechPointsStore.ExchangeTierPoints(pendingExchanges);
        }
    }
    private void OnCloseTrade() {
        HideUnlockDialog();
        // Requires SetFundsDialog to have been called, or this throws NullReferenceException.
        fundsDialog.gameObject.SetActive(false);
        hintPopup.gameObject.SetActive(true);
    }
    private void OnFundsDialogHidden() {
        fundsDialog.gameObject.SetActive(false);
        hintPopup.gameObject.SetActive(true);
    }
    private void OnCancelTransaction() {
        pendingExchanges.Clear();
        System.Collections.Generic.Dictionary<uint, uint> points;
        // Reloads the store's points to undo local decrements. If the store has none, the
        // decremented copy stays while the counters still reset.
        if (TechPointsStore.TryGetTierPoints(out points)) {
            CopyTierPoints(points);
        }
        RefreshTradeView();
    }
    private void OnTierPointsLoaded(System.Collections.Generic.Dictionary<uint, uint> points) {
        CopyTierPoints(points);
        RefreshTradeView();
    }
    private void OnExchangeItemPressed(uint tier) {
        uint current = 0u;
        // Unknown tiers and tiers at 0 points ignore the press. Example at rate 50, with tier 2
        // holding 3 points: two presses leave tier 2 at 1, pendingExchanges[2] at 2, gained uber
        // points at 2, cost at 100 and count at 2.
        if (tierPoints.TryGetValue(tier, out current)) {
            uint remaining = tierPoints[tier];
            if (remaining >= 1u) {
                remaining--;
                tierPoints[tier] = remaining;
                ChangeTierPoints(tier, remaining);
                gainedUberPoints += GetUberPointsGained(tier, 1u);
                NotifyUberPoints();
                exchangeCost += GetExchangeCost(tier, 1u);
                NotifyExchangeCost();
                exchangeCount++;
                NotifyPurchaseCount();
            }
        }
    }
    private void OnWalletChanged(uint previous, uint balance) {
        walletBalance = balance;
    }
    private void DisplayUnlockOptions(TechTreeCubeButton button, CubeAssetData cube, System.Action<uint> onUnlock) {
        // Both checks read the store, not the local copy, so unsaved trade presses do not change
        // which unlock options show.
        bool hasUberPoints = TechPointsStore.GetUberPoints() >= cube.cost;
        bool hasTierPoints = TechPointsStore.GetTierPoints(cube.tier) >= cube.cost;
        // Resetting before filling drops the callback of any unlock dialog shown earlier.
        pendingUnlock = default(PendingCallback);
        pendingUnlock.SetCallback(onUnlock);
        pendingUnlock.SetId(cube.tier);
        // There are four cases. If both sources are enough, both options show; if only one is,
        // only that option shows; if neither is, only cancel shows.
        if (hasUberPoints && hasTierPoints) {
            unlockDialog.DisplayAllOptions(button.cubeSpriteName, cube.tier, cube.cost, button.cubeName);
        } else if (hasUberPoints && !hasTierPoints) {
            unlockDialog.DisplayUberPointsOptionOnly(button.cubeSpriteName, cube.tier, cube.cost, button.cubeName);
        } else if (!hasUberPoints && hasTierPoints) {
            unlockDialog.DisplayTierPointsOptionOnly(button.cubeSpriteName, cube.tier, cube.cost, button.cubeName);
        } else {
            unlockDialog.DisplayCancelOptionOnly(button.cubeSpriteName, cube.tier, cube.cost, button.cubeName);
        }
        hintPopup.gameObject.SetActive(false);
    }
    private void ShowInsufficientFunds() {
        hintPopup.gameObject.SetActive(false);
        fundsDialog.gameObject.SetActive(true);
    }
    private void RefreshTradeView() {
        // Every tier in the copy, including key 0 when present, is pushed through tierPointsSet.
        foreach (System.Collections.Generic.KeyValuePair<uint, uint> entry in tierPoints) {
            NotifyTierPointsSet(entry.Key, entry.Value);
        }
        ResetUberPoints();
        ResetExchangeCost();
        ResetPurchaseCount();
        pendingExchanges.Clear();
    }
    private void NotifyPurchaseCount() {
        purchaseCountChanged.Invoke(exchangeCount);
    }
    private void NotifyExchangeCost() {
        uberPointsChanged.Invoke(exchangeCost);
    }
    private void NotifyUberPoints() {
        pendingPointsChanged.Invoke(gainedUberPoints);
    }
    private void ChangeTierPoints(uint tier, uint points) {
        // Reports the new count, then counts one more pending exchange for the tier, creating the
        // entry at 1.
        tierPointsChanged.Invoke(tier, points);
        uint count;
        if (pendingExchanges.TryGetValue(tier, out count)) {
            pendingExchanges[tier] = count + 1u;
        } else {
            pendingExchanges.Add(tier, 1u);
        }
    }
    private void NotifyTierPointsSet(uint tier, uint points) {
        tierPointsSet.Invoke(tier, points);
    }
    private void ResetPurchaseCount() {
        exchangeCount = 0u;
        NotifyPurchaseCount();
    }
    private void ResetExchangeCost() {
        exchangeCost = 0u;
        NotifyExchangeCost();
    }
    private void ResetUberPoints() {
        gainedUberPoints = 0u;
        NotifyUberPoints();
    }
    private void CopyTierPoints(System.Collections.Generic.Dictionary<uint, uint> points) {
        // A fresh dictionary keeps local decrements from touching the dictionary the store passed
        // in.
        tierPoints = new System.Collections.Generic.Dictionary<uint, uint>();
        foreach (System.Collections.Generic.KeyValuePair<uint, uint> entry in points) {
            tierPoints.Add(entry.Key, entry.Value);
        }
    }
}
