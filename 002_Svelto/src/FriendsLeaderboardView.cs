/*
 * The friends leaderboard panel of the scene: it registers itself with the
 * FriendsLeaderboardPresenter, and as the listener of its pages, on Start and clears itself on
 * destroy. It holds whether the page is locked or loading, the page shown, which players are
 * online, and whether paging went past the first or the last page. Its previous and next buttons
 * (UIGenericButtonBroadcasters sending PreviousPage and NextPage) page through the tiers.
 */
using System;
using System.Collections.Generic;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

internal sealed class FriendsLeaderboardView : MonoBehaviour, IChainListener
{
    internal bool locked;
    internal bool loading;
    internal bool pastFirstPage;
    internal bool pastLastPage;
    internal ArrayDataModel page;
    internal Dictionary<string, bool> onlineStatus = new Dictionary<string, bool>();

    [Inject]
    internal FriendsLeaderboardPresenter Presenter { private get; set; }

    void Start()
    {
        Presenter.SetView(this);
        Presenter.AddLeaderboardListener(OnLeaderboardChanged);
    }

    void OnDestroy()
    {
        Presenter.ClearView(this);
        Presenter.RemoveLeaderboardListener(OnLeaderboardChanged);
    }

    public void Listen<T>(T message)
    {
        if (message is ButtonType)
        {
            switch ((ButtonType)Convert.ToInt32(message))
            {
                case ButtonType.PreviousPage:
                    Presenter.PreviousPage();
                    break;
                case ButtonType.NextPage:
                    Presenter.NextPage();
                    break;
            }
        }
    }

    void OnLeaderboardChanged(ArrayDataModel leaderboard)
    {
        loading = false;
        page = leaderboard;
        foreach (string name in leaderboard.names)
            UpdateOnLineStatus(name, Presenter.IsOnline(name));
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void SetLeaderboardLocked(bool isLocked)
    {
        locked = isLocked;
        loading = false;
    }

    public void SetLeaderboardAsLoading()
    {
        loading = true;
        pastFirstPage = false;
        pastLastPage = false;
    }

    public void OnFirstPageLeft()
    {
        pastFirstPage = true;
    }

    public void OnLastPageRight()
    {
        pastLastPage = true;
    }

    public void UpdateOnLineStatus(string playerName, bool online)
    {
        onlineStatus[playerName] = online;
    }
}
