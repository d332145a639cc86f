/*
 * Loads cube balance data and a sell scale from a profile service request once dependencies are
 * injected, then serves lookups by cube type. Callers register work through RunWhenCatalogLoaded,
 * which runs at once if loading has finished or is queued until the load answer arrives.
 */
using System.Collections.Generic;
using System;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class CubeDepot : ControllerBase, ICubeDepotData
{
    private Dictionary<CubeTypeID, Balance> _cubeData;
    private bool _hasLoaded = false;

    private System.Action _whenDepotLoaded;

    private IServiceRequestFactory _serviceRequestFactory;
    [Svelto.IoC.Inject]
    public IServiceRequestFactory RequestFactory { private get { return _serviceRequestFactory; } set { _serviceRequestFactory = value; } }

    private float _sellScale;
    public float  sellScale { get { return _sellScale; } }

    public Action  RunWhenCatalogLoaded
    {
        set
        {
            // Queued actions accumulate on a multicast delegate that starts as an empty method, so
            // invoking it never meets null.
            if (_hasLoaded)
                value();
            else
                _whenDepotLoaded += value;
        }
    }

    public CubeDepot()
    {
        _whenDepotLoaded = _EmptyMethod;
    }

    public void OnDependenciesInjected()
    {
        _cubeData = new Dictionary<CubeTypeID, Balance>();

        IServiceRequest request = RequestFactory.Create<ProfileDataRequest>().SetAnswer(new ServiceAnswer<CubeBalanceSnapshot>(_CubeDepotLoaded, _CubeDepotLoadingFailed));
        request.Execute();
    }

    private void _CubeDepotLoaded(CubeBalanceSnapshot serviceAnswer)
    {
        _cubeData          = serviceAnswer.Balances;
        _sellScale         = serviceAnswer.Scale;
        _hasLoaded         = true;

        _whenDepotLoaded();

        // Swapping in another empty method drops the queued actions so they run only once; later
        // registrations run directly because _hasLoaded is set.
        _whenDepotLoaded = _WasEmpty;
    }

    private void _CubeDepotLoadingFailed(ServiceBehaviour error)
    {
        ErrorWindow.ShowStandardErrorWindow(error);
    }

    public Balance GetDepotData(CubeTypeID id)
    {
        // The dictionary indexer throws KeyNotFoundException for an absent id; IsCubeInDepot
        // checks first.
        return _cubeData[id];
    }

    public bool IsCubeInDepot(CubeTypeID cubeID)
    {
        if (_cubeData.ContainsKey(cubeID))
            return true;

        return false;
    }

    private static void _EmptyMethod() {}
    private static void _WasEmpty()    {}
}
