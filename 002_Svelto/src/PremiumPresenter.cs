/*
 * Drives the premium purchase screen. Once the framework is ready it loads six tiers and any
 * remaining premium time. It checks gold against a selected tier, sends purchases and counts the
 * premium time down each tick. Service answers come back through callbacks that update the fields
 * and raise time-changed, completed and tiers-loaded events to subscribers, and every failed
 * request goes to OnLoadError. _isLoading starts true and clears when tiers arrive, a purchase
 * succeeds or any request fails.
 */
using System;
using System.Runtime.CompilerServices;
using Framework.Tick;
using Mothership;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

sealed class PremiumPresenter : ITickable, IWaitForFrameworkInitialization
{
    /// <summary>
    /// Indexed by each tier's streak value from the service, not by arrival order; slots stay null
    /// until OnTiersLoaded fills them.
    /// </summary>
    public LeaderboardEntry[] PremiumTiers;
    uint _selectedTier;
    bool _isLoading = true;
    bool _isCountingDown;
    GameObject _loadingIcon;
    TimeSpan _remainingTime = new TimeSpan();
    public BuyPremiumView PremiumView;
    /// <summary>
    /// Default used until the tier response supplies its own value.
    /// </summary>
    float _discountMultiplier = 0.5f;
    Action<TimeSpan> _onTimeChanged = (x) => { };
    Action _onCompleted = () => { };
    Action<LeaderboardEntry[]> _onTiersLoaded = (x) => { };
    IServiceRequestFactory _serviceRequestFactory;
    GameObjectFactory _gameObjectFactory;
    IWallet _wallet;

    [Inject]
    internal IServiceRequestFactory RequestFactory
    {
        private get
        {
            return _serviceRequestFactory;
        }
        set { _serviceRequestFactory = value; }
    }

    [Inject]
    internal GameObjectFactory GameObjects
    {
        private get
        {
            return _gameObjectFactory;
        }
        set { _gameObjectFactory = value; }
    }

    [Inject]
    internal IWallet Wallet
    {
        private get { return _wallet; }
        set { _wallet = value; }
    }

    /// <summary>
    /// Synchronized locks this instance around the delegate update, so concurrent subscriptions are
    /// not lost.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddTimeChangedListener(Action<TimeSpan> action)
    {
        _onTimeChanged += action;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveTimeChangedListener(Action<TimeSpan> action)
    {
        _onTimeChanged -= action;
    }
 
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCompletedListener(Action action)
    {
        _onCompleted += action;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCompletedListener(Action action)
    {
        _onCompleted -= action;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddTiersListener(Action<LeaderboardEntry[]> action)
    {
        _onTiersLoaded += action;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveTiersListener(Action<LeaderboardEntry[]> action)
    {
        _onTiersLoaded -= action;
    }

    public TimeSpan GetRemainingTime()
    {
        return _remainingTime;
    }

    public float GetDiscountMultiplier()
    {
        return _discountMultiplier;
    }

    public bool IsReady()
    {
        return !_isLoading;
    }

    public bool IsCountingDown()
    {
        return _isCountingDown;
    }

    /// <summary>
    /// Counts down by frame delta, and completion fires once, when the time drops strictly below
    /// zero. From 1s with 0.6s frames it goes to 0.4s, then to -0.2s, which stops the countdown and
    /// raises completed. Time-changed is not raised here.
    /// </summary>
    public void Tick(float _deltaTime)
    {
        if (_isCountingDown)
        {
            TimeSpan delta = TimeSpan.FromSeconds(_deltaTime);
            _remainingTime -= delta;
            if (_remainingTime < TimeSpan.Zero)
            {
                _isCountingDown = false;
                _onCompleted();
            }
        }
    }

    public void OnFrameworkInitialized()
    {
        // The two requests are sent back to back and their answers can arrive in either order.
        LoadTiers();
        
        RequestRemainingTime();
    }

    public void RequestRemainingTime()
    {
        var premium = RequestFactory.Create<PremiumTimeRequest>();
        premium.SetAnswer(new ServiceAnswer<TimeSpan>(OnRemainingTimeLoaded, OnLoadError));
        premium.Execute();
    }

    void LoadTiers()
    {
        // The array size and the requested count are both 6, and OnTiersLoaded reads exactly six
        // items.
        PremiumTiers = new LeaderboardEntry[6];
        var offers = RequestFactory.Create<LevelRequest, int>(6);
        offers.SetAnswer(new ServiceAnswer<ItemBatch>(OnTiersLoaded, OnLoadError));
        offers.Execute();
    }

    /// <summary>
    /// The gold check waits for the next wallet change; OnGoldChanged removes itself, so each
    /// SelectTier gets one check.
    /// </summary>
    public void SelectTier(uint _offerID)
    {
        _selectedTier = _offerID;
        Wallet.AddWalletChangedListener(OnGoldChanged);
    }

    void OnGoldChanged(uint _, uint _gold)
    {
        Wallet.RemoveWalletChangedListener(OnGoldChanged);
        if (PremiumView != null)
        {
            // The tier's score is compared with the gold as its price; _selectedTier must index a
            // filled slot below 6.
            if (_gold >= PremiumTiers[_selectedTier].score)
                PremiumView.ShowConfirmationDialog(PremiumTiers[_selectedTier].playerName, PremiumTiers[_selectedTier].score);
            else
                PremiumView.ShowNotEnoughMoneyDialog();
        }
    }
    
    public void RequestPurchase()
    {
        // Set before the request, so IsReady reports false while the purchase is pending.
        _isLoading = true;
        ShowLoadingIcon();
        var request = RequestFactory.Create<PurchaseRequest, uint>(_selectedTier);
        request.SetAnswer(new ServiceAnswer<TimedSamples>(BuySuccessful, OnLoadError));
        request.Execute();
    }
    
    void BuySuccessful(TimedSamples response)
    {
        _isLoading = false;
        HideLoadingIcon();
        _isCountingDown = true;
        // The first two samples become the new balance, and the returned duration replaces the
        // remaining time for the countdown started just above.
        Wallet.SetBalance(new Balance(response.Samples[0], response.Samples[1]));
        _remainingTime = response.Duration;
        _onTimeChanged(_remainingTime);
        Analytics.TrackIndexed(_selectedTier, PremiumTiers[_selectedTier].score);
    }
    
    /// <summary>
    /// Shared by the tier, remaining-time and purchase requests; it also clears _isLoading, so
    /// IsReady turns true after a failure as well.
    /// </summary>
    void OnLoadError(ServiceBehaviour _error)
    {
        ErrorWindow.ShowStandardErrorWindow(_error);
        HideLoadingIcon();
        _isLoading = false;
    }

    public void ShowLoadingIcon()
    {
        // Each call builds a new icon, and _loadingIcon keeps only the latest one.
        _loadingIcon = GameObjects.Build(Prefabs.ServiceLoadingIcon);
        _loadingIcon.SetActive(true);
    }

    public void HideLoadingIcon()
    {
        if (_loadingIcon != null)
            UnityEngine.Object.Destroy(_loadingIcon);
    }

    void OnRemainingTimeLoaded(TimeSpan _response)
    {
        // A zero answer leaves the presenter unchanged and raises no event.
        if (_response != TimeSpan.Zero)
        {
            _isCountingDown = true;
            _remainingTime = _response;
            Analytics.TrackFlush();
            _onTimeChanged(_remainingTime);
        }
    }

    void OnTiersLoaded(ItemBatch _response)
    {
        // Each item lands at the index given by its streak field; a streak outside 0 to 5 throws,
        // and two items with the same streak leave another slot null.
        for (int i = 0; i < 6; i++)
        {
            LeaderboardEntry offer = new LeaderboardEntry();
            offer.playerName = _response.Items[i].playerName;
            offer.score = _response.Items[i].score;
            offer.bonus = _response.Items[i].bonus;
            PremiumTiers[_response.Items[i].streak] = offer;
        }
        _discountMultiplier = _response.Score;
        _isLoading = false;
        _onTiersLoaded(PremiumTiers);
    }
}
