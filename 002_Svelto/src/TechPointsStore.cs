/*
 * The player's tech points by tier, tier 0 holding the uber points, and the rate at which tier
 * points exchange. They load from the server once the store is injected; listeners hear the whole
 * table on each change. Rewards add points, an exchange moves tier points into uber points one
 * for one, and the server's counts after an unlock replace the table.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class TechPointsStore : ControllerBase
{
    Dictionary<uint, uint> _tierPoints;
    uint _exchangeRate;
    Action<Dictionary<uint, uint>> _onTierPointsChanged = delegate { };

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    public void OnDependenciesInjected()
    {
        RequestFactory.Create<ServerInfoRequest>().SetAnswer(new ServiceAnswer<UintLookupData>(OnLoaded, ErrorWindow.ShowStandardErrorWindow)).Execute();
    }

    public void AddTierPointsListener(Action<Dictionary<uint, uint>> listener) { _onTierPointsChanged += listener; }
    public void RemoveTierPointsListener(Action<Dictionary<uint, uint>> listener) { _onTierPointsChanged -= listener; }

    public bool TryGetTierPoints(out Dictionary<uint, uint> points)
    {
        points = _tierPoints;
        return _tierPoints != null;
    }

    public uint GetTierPoints(uint tier)
    {
        uint points;
        return _tierPoints != null && _tierPoints.TryGetValue(tier, out points) ? points : 0u;
    }

    public uint GetUberPoints()
    {
        return GetTierPoints(0u);
    }

    public uint GetExchangeRate()
    {
        return _exchangeRate;
    }

    public void AddItems(Dictionary<uint, uint> items)
    {
        foreach (KeyValuePair<uint, uint> item in items)
            Points()[item.Key] = GetTierPoints(item.Key) + item.Value;
        _onTierPointsChanged(_tierPoints);
    }

    public void ExchangeTierPoints(Dictionary<uint, uint> exchanges)
    {
        foreach (KeyValuePair<uint, uint> exchange in exchanges)
        {
            Points()[exchange.Key] = GetTierPoints(exchange.Key) - exchange.Value;
            Points()[0u] = GetUberPoints() + exchange.Value;
        }
        _onTierPointsChanged(_tierPoints);
    }

    public void UpdateCubeCounts(Dictionary<uint, uint> counts)
    {
        _tierPoints = new Dictionary<uint, uint>(counts);
        _onTierPointsChanged(_tierPoints);
    }

    void OnLoaded(UintLookupData data)
    {
        _exchangeRate = data.totalCount;
        UpdateCubeCounts(data.countsByKey);
    }

    Dictionary<uint, uint> Points()
    {
        if (_tierPoints == null)
            _tierPoints = new Dictionary<uint, uint>();
        return _tierPoints;
    }
}
