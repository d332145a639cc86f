/*
 * The tier table. The first listener starts loading it from the server; each listener receives
 * the rankings and final ranks that bound the tiers once they are loaded, at once if they already
 * are. A failed load shows the standard error window.
 */
using System;
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal sealed class TierData : ITierData
{
    TierDataLists _tiers;
    bool _requested;
    Action<List<float>, List<uint>> _onLoaded = delegate { };

    public void OnTierDataLoaded(Action<List<float>, List<uint>> action)
    {
        if (_tiers != null)
        {
            action(_tiers.rankings, _tiers.finalRanks);
            return;
        }

        _onLoaded += action;
        if (!_requested)
        {
            _requested = true;
            new LoadTierDataTask().SetAnswer(new ServiceAnswer<TierDataLists>(OnLoaded, OnFailed)).Execute();
        }
    }

    void OnLoaded(TierDataLists tiers)
    {
        _tiers = tiers;
        _onLoaded(tiers.rankings, tiers.finalRanks);
        _onLoaded = delegate { };
    }

    void OnFailed(ServiceBehaviour behaviour)
    {
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }
}
