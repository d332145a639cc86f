/*
 * Holds a cart of cubes to buy and sell and submits it as one sale request. Buy entries keep
 * separate soft-currency and hard-currency counts, while sell entries keep a single count; an
 * entry is dropped once its counts reach zero. Cost, sale value and affordability come from depot
 * prices, the cached wallet balance and a sell scale loaded with the catalog. SubmitSale checks
 * both sides and packs each cube's counts into one uint before sending. On success it applies the
 * new balance and owned counts, clears the cart and notifies listeners.
 */
using System.Collections.Generic;
using Mothership;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class CubeSaleInventory : ControllerBase
{
    /// <summary>
    /// firstCounter is the number bought with soft currency; secondCounter is the number bought
    /// with hard currency.
    /// </summary>
    private Dictionary<CubeTypeID, SyncCounters> buyCounts;
    /// <summary>
    /// Only firstCounter is used here, holding the number to sell.
    /// </summary>
    private Dictionary<CubeTypeID, SyncCounters> sellCounts;
    /// <summary>
    /// Cached wallet copy refreshed by OnWalletChanged. It stays zero until the first wallet change
    /// arrives.
    /// </summary>
    private Balance balance;
    private GameObject loadingIcon;
    /// <summary>
    /// Fraction of the depot soft price paid on selling. It is zero until the catalog-loaded
    /// callback sets it, so sell prices are zero before then.
    /// </summary>
    private float sellScale;
    /// <summary>
    /// Starts as an empty delegate so it can be invoked with no listeners and no null check.
    /// </summary>
    private System.Action onSaleCompleted;
    private ICubeCatalog cubeCatalog;

    private IWallet wallet;

    private ICubeDepotData cubeDepot;

    private IGarageSlotStore priceCalculator;

    private IServiceRequestFactory serviceRequests;

    private Svelto.Context.GameObjectFactory prefabFactory;

    public Color ColorPrimary = Color.white;

    public Color ColorSecondary = Color.white;

    public CubeSaleInventory()
    {
        onSaleCompleted = delegate
        {
        }
        ;
        balance = default(Balance);
        buyCounts = new Dictionary<CubeTypeID, SyncCounters>();
        sellCounts = new Dictionary<CubeTypeID, SyncCounters>();
    }

    public void AddSaleCompletedListener(System.Action listener)
    {
        onSaleCompleted = (System.Action)System.Delegate.Combine(onSaleCompleted, listener);
    }

    public void RemoveSaleCompletedListener(System.Action listener)
    {
        onSaleCompleted = (System.Action)System.Delegate.Remove(onSaleCompleted, listener);
    }

    [Svelto.IoC.Inject]
    public ICubeCatalog CubeCatalog
    {
        private get
        {
            return cubeCatalog;
        }

        set
        {
            cubeCatalog = value;
        }
    }

    [Svelto.IoC.Inject]
    public IWallet Wallet
    {
        private get
        {
            return wallet;
        }

        set
        {
            wallet = value;
        }
    }

    [Svelto.IoC.Inject]
    public ICubeDepotData CubeDepot
    {
        private get
        {
            return cubeDepot;
        }

        set
        {
            cubeDepot = value;
        }
    }

    [Svelto.IoC.Inject]
    public IGarageSlotStore PriceCalculator
    {
        private get
        {
            return priceCalculator;
        }

        set
        {
            priceCalculator = value;
        }
    }

    [Svelto.IoC.Inject]
    public Svelto.ServiceLayer.IServiceRequestFactory ServiceRequests
    {
        private get
        {
            return serviceRequests;
        }

        set
        {
            serviceRequests = value;
        }
    }

    [Svelto.IoC.Inject]
    internal Svelto.Context.GameObjectFactory PrefabFactory
    {
        private get
        {
            return prefabFactory;
        }

        set
        {
            prefabFactory = value;
        }
    }

    public System.Collections.Generic.IEnumerable<CubeTypeID> GetBuyCubeTypes()
    {
        return buyCounts.Keys;
    }

    public System.Collections.Generic.IEnumerable<CubeTypeID> GetSellCubeTypes()
    {
        return sellCounts.Keys;
    }

    /// <summary>
    /// Must run after injection because it uses Wallet and CubeDepot. Reading the sell scale is
    /// deferred until the depot's catalog has loaded.
    /// </summary>
    public void OnDependenciesInjected()
    {
        Wallet.AddWalletChangedListener(new System.Action<uint, uint>(OnWalletChanged));
        CubeDepot.RunWhenCatalogLoaded = delegate
        {
            sellScale = CubeDepot.sellScale;
        }
        ;
    }

    private void OnWalletChanged(uint softCurrency, uint hardCurrency)
    {
        balance = new Balance(softCurrency, hardCurrency);
    }

    /// <summary>
    /// Creates the entry on first use, then adjusts the counter chosen by currency; any currency
    /// other than SC counts as hard. The entry is removed once both counters are zero. Counts are
    /// not capped here; CanAddToCart is the check that keeps them below 1000.
    /// </summary>
    public void ChangeBuyCount(CubeTypeID cubeType, int amount, CurrencyType currency)
    {
        if (!IsBuying(cubeType))
        {
            buyCounts.Add(cubeType, new SyncCounters());
        }

        SyncCounters counters = buyCounts[cubeType];
        if (currency == CurrencyType.SC)
        {
            AdjustBuyCount(ref counters.firstCounter, amount);
        }
        else
        {
            AdjustBuyCount(ref counters.secondCounter, amount);
        }

        if (counters.firstCounter <= 0u && counters.secondCounter <= 0u)
        {
            buyCounts.Remove(cubeType);
        }
    }

    public void ChangeSellCount(CubeTypeID cubeType, int amount)
    {
        if (!IsSelling(cubeType))
        {
            sellCounts.Add(cubeType, new SyncCounters());
        }

        SyncCounters counters = sellCounts[cubeType];
        AdjustSellCount(ref counters.firstCounter, amount);
        if (counters.firstCounter <= 0u)
        {
            sellCounts.Remove(cubeType);
        }
    }

    /// <summary>
    /// Positive deltas are added directly. Negative ones are clamped at zero instead of wrapping
    /// the uint. For example, count 3 with delta -5 gives -2, which becomes 0, since Clamp's upper
    /// bound equals the value.
    /// </summary>
    private void AdjustBuyCount(ref uint count, int delta)
    {
        if (delta > 0)
        {
            count += (uint)delta;
        }
        else
        {
            delta += (int)count;
            count = (uint)Mathf.Clamp(delta, 0, delta);
        }
    }

    /// <summary>
    /// Same arithmetic as AdjustBuyCount, applied to the sell count.
    /// </summary>
    private void AdjustSellCount(ref uint count, int delta)
    {
        if (delta > 0)
        {
            count += (uint)delta;
        }
        else
        {
            delta += (int)count;
            count = (uint)Mathf.Clamp(delta, 0, delta);
        }
    }

    /// <summary>
    /// SellSC sums the sell counts, and SC or HC sums the matching buy counter. Any other currency
    /// returns 0.
    /// </summary>
    public uint GetTotalCount(CurrencyType currency)
    {
        uint total = 0u;
        if (currency == CurrencyType.SellSC)
        {
            using (Dictionary<CubeTypeID, SyncCounters>.ValueCollection.Enumerator enumerator = sellCounts.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SyncCounters counters = enumerator.Current;
                    total += counters.firstCounter;
                }
            }
        }
        else
        {
            using (Dictionary<CubeTypeID, SyncCounters>.ValueCollection.Enumerator enumerator2 = buyCounts.Values.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    SyncCounters buyCounters = enumerator2.Current;
                    if (currency == CurrencyType.SC)
                    {
                        total += buyCounters.firstCounter;
                    }

                    if (currency == CurrencyType.HC)
                    {
                        total += buyCounters.secondCounter;
                    }
                }
            }
        }

        return total;
    }

    /// <summary>
    /// Returns a fresh zeroed SyncCounters when the type is not in the cart, so callers never
    /// receive null.
    /// </summary>
    public SyncCounters GetBuyData(CubeTypeID cubeType)
    {
        if (IsBuying(cubeType))
        {
            return buyCounts[cubeType];
        }

        return new SyncCounters();
    }

    public SyncCounters GetSellData(CubeTypeID cubeType)
    {
        if (IsSelling(cubeType))
        {
            return sellCounts[cubeType];
        }

        return new SyncCounters();
    }

    /// <summary>
    /// Does nothing if the cart is empty, if owned stock falls short of a pending sale, or if
    /// CanAffordAll fails. onComplete runs only after a successful reply.
    /// </summary>
    public void SubmitSale(System.Action onComplete)
    {
        if (buyCounts.Keys.Count > 0 || sellCounts.Keys.Count > 0)
        {
            bool canSellAll = true;
            using (Dictionary<CubeTypeID, SyncCounters>.KeyCollection.Enumerator enumerator = sellCounts.Keys.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CubeTypeID sellType = enumerator.Current;
                    // With an amount of 0, CanSpend only checks that owned cubes cover the count
                    // already queued for sale.
                    if (!CanSpend(sellType, 0))
                    {
                        canSellAll = false;
                        break;
                    }
                }
            }

            if (CanAffordAll() && canSellAll)
            {
                Dictionary<uint, uint> packedCounts = new Dictionary<uint, uint>();
                // Takes the union of bought and sold types, so a type in both gets a single packed
                // entry.
                List<CubeTypeID> cubeTypes = new List<CubeTypeID>(buyCounts.Keys);
                using (Dictionary<CubeTypeID, SyncCounters>.KeyCollection.Enumerator enumerator2 = sellCounts.Keys.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        CubeTypeID cubeTypeID = enumerator2.Current;
                        if (!cubeTypes.Contains(cubeTypeID))
                        {
                            cubeTypes.Add(cubeTypeID);
                        }
                    }
                }

                // Bits 0-9 hold the soft buy count, bits 10-19 the hard buy count, and bit 20
                // upward the sell count. For example, buying 5 soft and 2 hard while selling 3
                // gives 5 | 2048 | 3145728 = 3147781. The below-1000 limit keeps each buy count
                // inside its 10 bits.
                foreach (CubeTypeID cubeTypeID2 in cubeTypes)
                {
                    uint packed = 0u;
                    if (buyCounts.ContainsKey(cubeTypeID2))
                    {
                        packed |= PackBuyCounts(buyCounts[cubeTypeID2]);
                    }

                    if (sellCounts.ContainsKey(cubeTypeID2))
                    {
                        packed |= sellCounts[cubeTypeID2].firstCounter << 20;
                    }

                    packedCounts.Add(cubeTypeID2.cubeID, packed);
                }

                SendSaleRequest(onComplete, packedCounts);
            }
        }
    }

    /// <summary>
    /// Shows a loading icon, sends the packed counts and routes the reply: success applies it, and
    /// failure offers a retry.
    /// </summary>
    private void SendSaleRequest(System.Action onComplete, Dictionary<uint, uint> packedCounts)
    {
        loadingIcon = PrefabFactory.Build(Prefabs.ServiceLoadingIcon);
        loadingIcon.name = StringDecoder.GetString(-62499861);
        loadingIcon.SetActive(true);
        loadingIcon.GetComponent<GenericLoadingScreen>().text = StringDecoder.GetString(-62500053);
        SellRequest request = ServiceRequests.Create<SellRequest, Dictionary<uint, uint>>(packedCounts);
        request.SetAnswer(new ServiceAnswer<IdMapData>(delegate (IdMapData answer)
        {
            try
            {
                // Ids holds the new soft and hard balance in that order, and Lookup maps cube ids
                // to owned counts. Any exception while applying them shows a fatal error and skips
                // onComplete.
                OnSaleSucceeded(new Balance(answer.Ids[0], answer.Ids[1]), answer.Lookup);
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError(StringDecoder.GetString(-62499889) + ex.Message);
                UnityEngine.Debug.LogError(ex.StackTrace);
                ServiceBehaviour seriousError = new ServiceBehaviour(ServiceCodes.SERIOUS_BUYING_ERROR);
                ShowFatalError(seriousError);
                return;
            }

            onComplete.Invoke();
        }
        , delegate (ServiceBehaviour behaviour)
        {
            ShowRetryError(behaviour, StringDecoder.GetString(-62488701));
        }
        ));
        request.Execute();
    }

    private uint PackBuyCounts(SyncCounters counters)
    {
        return counters.firstCounter | (counters.secondCounter << 10);
    }

    private void OnSaleSucceeded(Balance newBalance, Dictionary<uint, uint> ownedCounts)
    {
        Object.Destroy(loadingIcon);
        Wallet.SetBalance(newBalance);
        // TrackSale reads buyCounts and sellCounts, so it must run before the cart is cleared
        // below.
        foreach (KeyValuePair<uint, uint> keyValuePair in ownedCounts)
        {
            PriceCalculator.SetCubeCount((CubeTypeID)keyValuePair.Key, keyValuePair.Value);
            TrackSale(keyValuePair.Key);
        }

        buyCounts.Clear();
        sellCounts.Clear();
        onSaleCompleted();
        Analytics.TrackEventFlag();
    }

    /// <summary>
    /// Destroys the current icon and shows an error. Pressing the retry button builds a fresh
    /// loading icon before retrying the same behaviour.
    /// </summary>
    private void ShowRetryError(ServiceBehaviour behaviour, string buttonText)
    {
        Object.Destroy(loadingIcon);
        ErrorWindow.ShowErrorWindow(new GenericErrorData(behaviour.errorTitle, behaviour.errorBody, buttonText, behaviour.alternativeText, delegate
        {
            loadingIcon = PrefabFactory.Build(Prefabs.ServiceLoadingIcon);
            loadingIcon.name = StringDecoder.GetString(-62500086);
            loadingIcon.SetActive(true);
            loadingIcon.GetComponent<GenericLoadingScreen>().text = StringDecoder.GetString(-62500053);
            behaviour.Retry();
        }
        , behaviour.Alternative));
    }

    /// <summary>
    /// The window's action is Application.Quit, so this path ends the application instead of
    /// retrying.
    /// </summary>
    private void ShowFatalError(ServiceBehaviour behaviour)
    {
        Object.Destroy(loadingIcon);
        string errorTitle = behaviour.errorTitle;
        string errorBody = behaviour.errorBody;
        string buttonText = StringDecoder.GetString(-62495729);
        System.Action alternative = new System.Action(UnityEngine.Application.Quit);

        ErrorWindow.ShowErrorWindow(new GenericErrorData(errorTitle, errorBody, buttonText, alternative));
    }

    /// <summary>
    /// Called only for ids in the server reply. Bought cubes log their soft and hard counts plus
    /// the hard currency spent. Sold cubes log the scaled soft price times the count sold.
    /// </summary>
    private void TrackSale(uint cubeId)
    {
        if (buyCounts.ContainsKey((CubeTypeID)cubeId))
        {
            SyncCounters counters = buyCounts[(CubeTypeID)cubeId];
            CubeTypeData cubeTypeData = CubeCatalog.CubeTypeDataOf((CubeTypeID)cubeId);
            string name = cubeTypeData.name;
            Balance depotData = CubeDepot.GetDepotData((CubeTypeID)cubeId);
            Balance spent = new Balance(counters.firstCounter * depotData.softCurrency, counters.secondCounter * depotData.hardCurrency);
            if (counters.firstCounter > 0u)
            {
                Analytics.TrackEntry(name, counters.firstCounter);
            }

            if (counters.secondCounter > 0u)
            {
                Analytics.TrackEntryRange(name, counters.secondCounter, spent.hardCurrency);
            }
        }

        if (sellCounts.ContainsKey((CubeTypeID)cubeId))
        {
            SyncCounters sold = sellCounts[(CubeTypeID)cubeId];
            Analytics.TrackXp(GetSoftPrice((CubeTypeID)cubeId) * sold.firstCounter);
        }
    }

    /// <summary>
    /// Sums count times depot price per currency. For example, 3 soft buys at price 20 plus 1 hard
    /// buy at price 5 give soft 60 and hard 5.
    /// </summary>
    public Balance GetBuyCost()
    {
        Balance result = default(Balance);
        result.softCurrency = 0u;
        result.hardCurrency = 0u;
        using (Dictionary<CubeTypeID, SyncCounters>.KeyCollection.Enumerator enumerator = buyCounts.Keys.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CubeTypeID key = enumerator.Current;
                result.softCurrency += buyCounts[key].firstCounter * CubeDepot.GetDepotData(key).softCurrency;
                result.hardCurrency += buyCounts[key].secondCounter * CubeDepot.GetDepotData(key).hardCurrency;
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the scaled sell price from GetSoftPrice, not the depot price.
    /// </summary>
    public uint GetSellValue()
    {
        uint total = 0u;
        using (Dictionary<CubeTypeID, SyncCounters>.KeyCollection.Enumerator enumerator = sellCounts.Keys.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CubeTypeID key = enumerator.Current;
                total += sellCounts[key].firstCounter * GetSoftPrice(key);
            }
        }

        return total;
    }

    /// <summary>
    /// softPrice receives the unscaled depot price, and the return value is the scaled sell price.
    /// </summary>
    public uint GetSellPrice(CubeTypeID cubeType, out uint softPrice)
    {
        softPrice = CubeDepot.GetDepotData(cubeType).softCurrency;
        return (uint)Mathf.CeilToInt(softPrice * sellScale);
    }

    /// <summary>
    /// Rounds up: a depot price of 25 with sell scale 0.3 gives 7.5, which is returned as 8.
    /// </summary>
    public uint GetSoftPrice(CubeTypeID cubeType)
    {
        uint softCurrency = CubeDepot.GetDepotData(cubeType).softCurrency;
        return (uint)Mathf.CeilToInt(softCurrency * sellScale);
    }

    /// <summary>
    /// Sale proceeds offset soft costs only; hard purchases need the hard balance alone. For
    /// example, soft balance 100 plus sale value 50 against a soft cost of 140 passes, since 150
    /// &gt;= 140.
    /// </summary>
    public bool CanAffordAll()
    {
        Balance buyCost = new Balance(0u, 0u);
        Balance sellValue = new Balance(0u, 0u);
        foreach (KeyValuePair<CubeTypeID, SyncCounters> keyValuePair in buyCounts)
        {
            Balance depotData = CubeDepot.GetDepotData(keyValuePair.Key);
            buyCost.softCurrency += keyValuePair.Value.firstCounter * depotData.softCurrency;
            buyCost.hardCurrency += keyValuePair.Value.secondCounter * depotData.hardCurrency;
        }

        foreach (KeyValuePair<CubeTypeID, SyncCounters> keyValuePair2 in sellCounts)
        {
            sellValue.softCurrency += keyValuePair2.Value.firstCounter * GetSoftPrice(keyValuePair2.Key);
        }

        return balance.softCurrency + sellValue.softCurrency >= buyCost.softCurrency &&
               balance.hardCurrency >= buyCost.hardCurrency;
    }

    /// <summary>
    /// Rejects an add that would take the targeted counter to 1000 or more. A type not yet in the
    /// buy cart is accepted for buying whatever numberToAdd is.
    /// </summary>
    public bool CanAddToCart(AddCartButtonData buttonData)
    {
        CubeTypeID cubeType = buttonData.cubeType;
        if (buttonData.currencyType == CurrencyType.SellSC)
        {
            return !sellCounts.ContainsKey(cubeType) || sellCounts[cubeType].firstCounter + buttonData.numberToAdd < 1000L;
        }

        if (!buyCounts.ContainsKey(cubeType))
        {
            return true;
        }

        if (buttonData.currencyType == CurrencyType.SC)
        {
            return buyCounts[cubeType].firstCounter + buttonData.numberToAdd < 1000L;
        }

        return buyCounts[cubeType].secondCounter + buttonData.numberToAdd < 1000L;
    }

    /// <summary>
    /// Negative amounts always pass. Otherwise the owned count must cover the amount plus what is
    /// already queued: 10 owned with 7 queued allows adding at most 3.
    /// </summary>
    public bool CanSpend(CubeTypeID cubeType, int amount)
    {
        if (amount < 0)
        {
            return true;
        }

        uint pending = 0u;
        if (sellCounts.ContainsKey(cubeType))
        {
            pending = sellCounts[cubeType].firstCounter;
        }

        return PriceCalculator.GetCubeCount(cubeType) >= amount + pending;
    }

    public bool IsBuying(CubeTypeID cubeType)
    {
        return buyCounts.ContainsKey(cubeType);
    }

    public bool IsSelling(CubeTypeID cubeType)
    {
        return sellCounts.ContainsKey(cubeType);
    }
}
