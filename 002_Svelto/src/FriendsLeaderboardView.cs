/*
 * The friends leaderboard panel of the scene: it registers itself with the
 * FriendsLeaderboardPresenter on Start and clears itself on destroy. It holds whether the page is
 * locked or loading, which players are online, and whether paging went past the first or the last
 * page.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class FriendsLeaderboardView : MonoBehaviour
{
    internal bool locked;
    internal bool loading;
    internal bool pastFirstPage;
    internal bool pastLastPage;
    internal Dictionary<string, bool> onlineStatus = new Dictionary<string, bool>();

    [Inject]
    internal FriendsLeaderboardPresenter Presenter { private get; set; }

    void Start()
    {
        Presenter.SetView(this);
    }

    void OnDestroy()
    {
        Presenter.ClearView(this);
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
