/*
 * Pages through a friends leaderboard by robot tier, fetching each page from LeaderboardService,
 * keeping the latest result and passing it to leaderboard listeners. Paging moves the tier between
 * 2 and 10, and tiers below 2 only mark the view as locked. While a fetch is in flight, isLoading
 * blocks paging and tier-driven reloads, and a reply for a tier other than the current one
 * triggers a fetch of the current tier. After the first successful load it follows friend-list
 * changes and online refreshes, and a garage cancel or upgrade arms a one-shot tier-change
 * callback.
 */
using Services;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using System.Collections.Generic;

internal sealed class FriendsLeaderboardPresenter : ControllerBase, IWaitForFrameworkDestruction
{
    private FriendsLeaderboardView view;

    private ArrayDataModel leaderboard;

    private bool isLoading = false;

    private bool isSubscribed = false;

    /// <summary>
    /// Starts at 0, below the pageable range, until paging or a tier change moves it.
    /// </summary>
    private uint currentTier = 0u;

    /// <summary>
    /// Both listener fields start as empty delegates, so invoking them never meets a null delegate.
    /// </summary>
    private System.Action<UnitStats> pageChanged = delegate (UnitStats stats)
    {
        return;
    };

    private System.Action<ArrayDataModel> leaderboardChanged = delegate (ArrayDataModel data)
    {
        return;
    };

    private ArrayDataLoader leaderboardService;

    private IServiceRequestFactory requestFactory;

    private IRobotTier robotTierSource;

    private GarageController loadingState;

    private FriendManager friendsService;

    public FriendsLeaderboardPresenter()
    {
    }

    [Svelto.IoC.Inject]
    public ArrayDataLoader LeaderboardService
    {
        private get
        {
            return this.leaderboardService;
        }

        set
        {
            this.leaderboardService = value;
        }
    }

    [Svelto.IoC.Inject]
    public IServiceRequestFactory RequestFactory
    {
        private get
        {
            return this.requestFactory;
        }

        set
        {
            this.requestFactory = value;
        }
    }

    [Svelto.IoC.Inject]
    public IRobotTier RobotTierSource
    {
        private get
        {
            return this.robotTierSource;
        }

        set
        {
            this.robotTierSource = value;
        }
    }

    [Svelto.IoC.Inject]
    internal GarageController LoadingState
    {
        private get
        {
            return this.loadingState;
        }

        set
        {
            this.loadingState = value;
        }
    }

    [Svelto.IoC.Inject]
    internal FriendManager FriendsService
    {
        private get
        {
            return this.friendsService;
        }

        set
        {
            this.friendsService = value;
        }
    }

    /// <summary>
    /// Synchronized locks on the instance, so concurrent add and remove calls do not lose each
    /// other's changes.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddPageListener(System.Action<UnitStats> listener)
    {
        this.pageChanged = (System.Action<UnitStats>)System.Delegate.Combine(this.pageChanged, listener);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemovePageListener(System.Action<UnitStats> listener)
    {
        this.pageChanged = (System.Action<UnitStats>)System.Delegate.Remove(this.pageChanged, listener);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddLeaderboardListener(System.Action<ArrayDataModel> listener)
    {
        this.leaderboardChanged = (System.Action<ArrayDataModel>)System.Delegate.Combine(this.leaderboardChanged, listener);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveLeaderboardListener(System.Action<ArrayDataModel> listener)
    {
        this.leaderboardChanged = (System.Action<ArrayDataModel>)System.Delegate.Remove(this.leaderboardChanged, listener);
    }

    public void OnDependenciesInjected()
    {
        this.LoadingState.AddCancelListener(this.OnGarageCancel);
        this.LoadingState.AddUpgradeListener(this.OnGarageUpgrade);
    }

    public void OnFrameworkDestroyed()
    {
        this.LoadingState.RemoveCancelListener(this.OnGarageCancel);
        this.LoadingState.RemoveUpgradeListener(this.OnGarageUpgrade);
        this.RobotTierSource.UnregisterOnRobotTierChanged(this.OnRobotTierChanged);
        // Friend listeners are only added after a load succeeds, so they are removed only if that
        // happened.
        if(this.isSubscribed)
        {
            this.FriendsService.RemoveFriendsChangedListener(this.ReloadCurrentPage);
            this.FriendsService.RemoveRefreshListener(this.RefreshOnlineStatus);
            this.isSubscribed = false;
        }
    }

    /// <summary>
    /// Reports whether FriendsService has the name as an accepted friend.
    /// </summary>
    public bool IsOnline(string name)
    {
        return this.FriendsService.IsFriendAccepted(name);
    }

    public void SetView(FriendsLeaderboardView view)
    {
        this.view = view;
    }

    public void ClearView(FriendsLeaderboardView view)
    {
        // The argument is not checked, and the view is cleared whichever view is passed.
        this.view = null;
    }

    public ArrayDataModel GetLeaderboard()
    {
        return this.leaderboard;
    }

    public void PreviousPage()
    {
        if(this.LoadingState.IsMothershipPropActive() && !this.isLoading)
        {
            uint previousTier = this.currentTier;
            // This is computed as int so that 0 - 1 gives -1 rather than wrapping. From the
            // initial tier 0 this gives Max(2, -1) = 2 and loads tier 2, while from tier 2 nothing
            // changes and the view gets the first-page notice.
            uint newTier = (uint)System.Math.Max(2, (int)this.currentTier - 1);
            if(previousTier != newTier)
            {
                this.currentTier = newTier;
                this.LoadPage(this.currentTier);
            }
            else
            {
                this.view.OnFirstPageLeft();
            }
        }
    }

    public void NextPage()
    {
        if(this.LoadingState.IsMothershipPropActive() && !this.isLoading)
        {
            uint previousTier = this.currentTier;
            // From 10 the tier stays put and the view gets the last-page notice. From the initial
            // 0 it becomes 1, which LoadPage only marks as locked.
            uint newTier = System.Math.Min(10u, this.currentTier + 1u);
            if(previousTier != newTier)
            {
                this.currentTier = newTier;
                this.LoadPage(this.currentTier);
            }
            else
            {
                this.view.OnLastPageRight();
            }
        }
    }

    private void LoadPage(uint tier)
    {
        // Locked tiers skip the fetch entirely and leave isLoading unchanged.
        bool locked = tier < 2u;
        this.view.SetLeaderboardLocked(locked);
        if(!locked)
        {
            this.isLoading = true;
            this.view.SetLeaderboardAsLoading();
            System.Action<ArrayDataModel> onLoaded = delegate (ArrayDataModel data)
            {
                this.isLoading = false;
                // The tier may have changed while this request was running, for example through
                // ReloadCurrentPage. A mismatched reply is dropped and the current tier is fetched
                // instead.
                if(data.tier == this.currentTier)
                {
                    this.leaderboard = new ArrayDataModel(data);
                    this.leaderboardChanged(this.leaderboard);
                    // isSubscribed keeps later reloads from adding the same handlers a second
                    // time.
                    if(!this.isSubscribed)
                    {
                        this.FriendsService.AddFriendsChangedListener(this.ReloadCurrentPage);
                        this.FriendsService.AddRefreshListener(this.RefreshOnlineStatus);
                        this.isSubscribed = true;
                    }

                    // At tier 2 or lower the view gets the first-page notice, and at 10 or higher
                    // the last-page notice, matching the paging clamps.
                    if(this.currentTier <= 2u)
                    {
                        this.view.OnFirstPageLeft();
                    }

                    if(this.currentTier >= 10u)
                    {
                        this.view.OnLastPageRight();
                    }
                }
                else
                {
                    this.LoadPage(this.currentTier);
                }

                return;
            };

            this.LeaderboardService.FetchById(tier, onLoaded, delegate (ServiceBehaviour behaviour)
            {
                // isLoading is cleared on failure too, so paging works again after the error
                // window.
                this.isLoading = false;
                ErrorWindow.ShowStandardErrorWindow(behaviour);
                return;
            });
        }
    }

    private void OnGarageCancel()
    {
        this.RobotTierSource.OnRobotTierChanged(this.OnRobotTierChanged);
    }

    private void OnRobotTierChanged(uint tier)
    {
        // The callback unregisters itself first, so each garage cancel or upgrade handles one tier
        // change. A change that arrives while loading, or that equals the current tier, is
        // dropped.
        this.RobotTierSource.UnregisterOnRobotTierChanged(this.OnRobotTierChanged);
        if(this.currentTier != tier && !this.isLoading)
        {
            this.currentTier = tier;
            this.LoadPage(this.currentTier);
        }
    }

    private void RefreshOnlineStatus()
    {
        // Skipped while the view shows a locked tier; otherwise each name on the stored
        // leaderboard gets its accepted-friend status.
        if(!this.view.IsLocked())
        {
            List<string>.Enumerator enumerator = this.leaderboard.names.GetEnumerator();
            try
            {
                while(enumerator.MoveNext())
                {
                    string name = enumerator.Current;
                    this.view.UpdateOnLineStatus(name, this.FriendsService.IsFriendAccepted(name));
                }
            }
            finally
            {
                ( (System.IDisposable)( enumerator ) ).Dispose();
            }
        }

        return;
    }

    private void OnGarageUpgrade()
    {
        this.RobotTierSource.OnRobotTierChanged(this.OnRobotTierChanged);
    }

    /// <summary>
    /// Refetches the current tier on friend-list changes. Unlike paging, it does not check
    /// isLoading first.
    /// </summary>
    private void ReloadCurrentPage()
    {
        this.LoadPage(this.currentTier);
    }
}
