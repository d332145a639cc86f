/*
 * Loads the table of cube type data once, through a service request that starts when dependencies
 * are injected, and answers per-type lookups from it. Callers that need the data wait through
 * WhenLoaded. It runs the callback at once if the table is already present, or queues it until the
 * request succeeds. On failure the table stays unset, so queued callbacks are not run.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class CubeTypeDatabase : ControllerBase
{
    Dictionary<CubeTypeID, CubeData> _cubeData;
    Action _onLoaded = delegate { };

    [Inject]
    public IServiceRequestFactory RequestFactory { private get; set; }

    public void WhenLoaded(Action onLoaded)
    {
        if (_cubeData != null)
            onLoaded();
        else
            _onLoaded += onLoaded;
    }

    public void OnDependenciesInjected()
    {
        LoadCubeData();
    }

    void LoadCubeData()
    {
        CubeTypeRequest request = RequestFactory.Create<CubeTypeRequest>();

        request.SetAnswer(new ServiceAnswer<Dictionary<CubeTypeID, CubeData>>(
            delegate (Dictionary<CubeTypeID, CubeData> data)
            {
                // The table is stored before the queued callbacks run so they can read it; the
                // queue is then reset, because later WhenLoaded calls run immediately instead.
                _cubeData = data;
                _onLoaded();
                _onLoaded = delegate { };
            },
            delegate (ServiceBehaviour behaviour)
            {
                if (behaviour.exceptionThrown != null)
                    Debug.LogException(behaviour.exceptionThrown);
                else
                    Debug.LogException(new Exception(StringDecoder.GetString(-62500148)));

                // The exception is logged either way; the error window appears only when this
                // instance is not the network server.
                if (!Network.isServer)
                    ErrorWindow.ShowStandardErrorWindow(behaviour);
            }));

        request.Execute();
    }

    /// <summary>
    /// All lookups need the table loaded, since _cubeData is null until then. The getters index the
    /// dictionary directly, so an unknown type throws KeyNotFoundException; check with HasCubeType
    /// first.
    /// </summary>
    public bool HasCubeType(CubeTypeID cubeType)
    {
        return _cubeData.ContainsKey(cubeType);
    }

    public float GetMaxSpeed(CubeTypeID cubeType)
    {
        return _cubeData[cubeType].maxSpeed;
    }

    public uint GetPrice(CubeTypeID cubeType)
    {
        return _cubeData[cubeType].price;
    }

    public float GetWeight(CubeTypeID cubeType)
    {
        return _cubeData[cubeType].weight;
    }

    public int GetSlots(CubeTypeID cubeType)
    {
        return _cubeData[cubeType].slots;
    }

    public int GetTier(CubeTypeID cubeType)
    {
        return _cubeData[cubeType].GetTier();
    }
}
