/*
 * Loads cube asset data through a service request and keeps it in two lookup tables: types whose
 * catalog entry is active, and types whose entry is not. OnDependenciesInjected runs the request.
 * On success the result waits until the cube catalog reports ready, becomes the active table, and
 * then SplitInactiveTypes moves the inactive entries out. Until then both tables are the empty
 * ones made by the constructor, so lookups return null and list queries return empty lists.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class CubeTypeCatalog : ICubeTypeCatalog, ICubeCatalog2, ControllerBase
{
    private Dictionary<CubeTypeID, CubeAssetData> activeTypes;

    private Dictionary<CubeTypeID, CubeAssetData> inactiveTypes;

    private IServiceRequestFactory requestFactory;

    private ICubeCatalog cubeCatalog;

    [Inject]
    public IServiceRequestFactory RequestFactory
    {
        private get
        {
            return requestFactory;
        }
        set
        {
            requestFactory = value;
        }
    }

    [Inject]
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

    /// <summary>
    /// Wires success to OnCubeTypesLoaded and failure to OnRequestFailed. The request is returned
    /// without being executed, so the caller decides when it runs.
    /// </summary>
    public IServiceRequest CreateRequest()
    {
        IServiceRequest serviceRequest = RequestFactory.Create<CubeAssetRequest>().SetAnswer(new ServiceAnswer<Dictionary<CubeTypeID, CubeAssetData>>(new Action<Dictionary<CubeTypeID, CubeAssetData>>(OnCubeTypesLoaded), new Action<ServiceBehaviour>(OnRequestFailed)));
        return serviceRequest;
    }

    public void OnDependenciesInjected()
    {
        CreateRequest().Execute();
    }

    public CubeAssetData GetCube(CubeTypeID cubeType)
    {
        if (activeTypes.ContainsKey(cubeType))
            return activeTypes[cubeType];
        return null;
    }

    /// <summary>
    /// Looks only in the inactive table, whereas GetCube looks only in the active one; after a load
    /// a type sits in at most one of them.
    /// </summary>
    public CubeAssetData GetCubeData(CubeTypeID cubeType)
    {
        if (inactiveTypes.ContainsKey(cubeType))
            return inactiveTypes[cubeType];
        return null;
    }

    /// <summary>
    /// The list is new, so adding or removing items in it leaves the active table unchanged.
    /// </summary>
    public List<CubeAssetData> GetAllCubes()
    {
        return new List<CubeAssetData>(activeTypes.Values);
    }

    public List<CubeAssetData> GetCubesByCategory(CubeCategory category)
    {
        List<CubeAssetData> list = new List<CubeAssetData>();
        using (var enumerator = activeTypes.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                CubeTypeData data = CubeCatalog.CubeTypeDataOf(current.Key);
                if (data.cubeData.category == category)
                    list.Add(activeTypes[current.Key]);
            }
        }
        return list;
    }

    public CubeTypeCatalog()
    {
        activeTypes = new Dictionary<CubeTypeID, CubeAssetData>();
        inactiveTypes = new Dictionary<CubeTypeID, CubeAssetData>();
    }

    private void OnCubeTypesLoaded(Dictionary<CubeTypeID, CubeAssetData> types)
    {
        // The received dictionary itself becomes the active table, and the split then edits it in
        // place.
        CubeCatalog.RunWhenCubeCatalogReady(() =>
        {
            activeTypes = types;
            SplitInactiveTypes();
        });
    }

    private void OnRequestFailed(ServiceBehaviour behaviour)
    {
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }

    /// <summary>
    /// Inactive ids are collected in a first pass and removed in a second, because removing from
    /// activeTypes while enumerating its values would break the enumerator. Example: if the load
    /// holds A, B and C and only B is inactive, activeTypes ends with A and C and inactiveTypes
    /// with B.
    /// </summary>
    private void SplitInactiveTypes()
    {
        this.inactiveTypes = new Dictionary<CubeTypeID, CubeAssetData>();
        CubeTypeData data = null;
        List<CubeTypeID> cubeTypeIdList = new List<CubeTypeID>();
        using (var enumerator1 = activeTypes.Values.GetEnumerator())
        {
            while (enumerator1.MoveNext())
            {
                var current1 = enumerator1.Current;
                data = CubeCatalog.CubeTypeDataOf(current1.typeId);
                if (!data.active)
                    cubeTypeIdList.Add(current1.typeId);
            }
        }
        using (List<CubeTypeID>.Enumerator enumerator2 = cubeTypeIdList.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                CubeTypeID current2 = enumerator2.Current;
                inactiveTypes.Add(current2, activeTypes[current2]);
                this.activeTypes.Remove(current2);
            }
        }
    }
}
