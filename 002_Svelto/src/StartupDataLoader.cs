/*
 * Fetches data through a GarageDataRequest once per process and caches the result in a static
 * field. Later instances find the cached value and mark themselves loaded at once. RequestFactory
 * must be injected before OnDependenciesInjected runs.
 */
using Svelto.ServiceLayer;
using Svelto.IoC;

sealed class StartupDataLoader : ControllerBase
{
    public StartupDataLoader()
    {
    }

    static EmptyResult          _helperHotSpace;
    bool                        _waitingForInfo;
    [Inject]
    public IServiceRequestFactory RequestFactory
    {
        private get { return _serviceRequestFactory; }
        set { _serviceRequestFactory = value; }
    }

    public bool IsLoaded()
    {
        // True once the result is cached, whether this instance or an earlier one fetched it.
        return _waitingForInfo;
    }

    public void OnDependenciesInjected()
    {
        if (_helperHotSpace == null)
            getConnectionPropertiesToHotspace();
        else
            _waitingForInfo = true;
    }

    void Success(EmptyResult result)
    {
        _helperHotSpace = result;
        _waitingForInfo = true;
    }

    void getConnectionPropertiesToHotspace()
    {
        IServiceRequest request = RequestFactory.Create<GarageDataRequest>().
            SetAnswer(new ServiceAnswer<EmptyResult>(Success));

        request.Execute();
    }

    IServiceRequestFactory _serviceRequestFactory;
}
