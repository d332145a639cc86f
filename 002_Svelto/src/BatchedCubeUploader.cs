/*
 * Collects per-cube-type counts from submitted cube lists and sends them to a service in batches,
 * and reports each submission's rounded-up total weight to listeners. SubmitCubes merges counts
 * into the shared dictionary. While counts are pending, Tick runs a ten-second countdown that ends
 * in next(). next() sends one request, or defers while a request is in flight, or runs flush
 * callbacks when nothing is pending. The isBusy flag allows one request at a time and is cleared
 * by either service handler. A world switch sends pending counts (outside menus) and then waits
 * until no request is busy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class BatchedCubeUploader : ControllerBase, Framework.Tick.ITickable
{
    #region Listeners
    /// <summary>
    /// These start as empty delegates so they can be invoked without a null check; the Synchronized
    /// add and remove methods lock the instance while changing them.
    /// </summary>
    Action<int> onBatchSent = delegate { };
    Action<uint> onUploaded = delegate { };
    Action onFlushed = delegate { };

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddBatchSentListener(Action<int> listener)
    {
        onBatchSent += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveBatchSentListener(Action<int> listener)
    {
        onBatchSent -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddUploadedListener(Action<uint> listener)
    {
        onUploaded += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveUploadedListener(Action<uint> listener)
    {
        onUploaded -= listener;
    }
    #endregion

    public void OnDependenciesInjected()
    {
        // Registers the coroutine so a world switch first sends pending counts and then waits for
        // any in-flight request.
        WorldSwitching.OnWorldIsSwitching.Add(OnWorldSwitching());
    }

    public void SubmitCubes(FasterList<Cube> cubeLocations)
    {
        // The list is walked twice, once to count and once to weigh. An exception in either pass
        // is logged and the work done so far is kept, so cubes before a failing one stay counted.
        countCubes(cubeLocations);
        uint total = getTotal(cubeLocations);
        // Listeners get the rounded weight total, not the number of cubes, cast from uint to int.
        onBatchSent((int)total);
    }

    #region private
    private void countCubes(FasterList<Cube> cubeLocations)
    {
        uint cubeID = 0;
        try
        {
            for (int i = 0; i < cubeLocations.Count; i++)
            {
                Cube temporaryCube = cubeLocations[i];
                cubeID = temporaryCube.GetData().cubeType.cubeID;

                // Each cube adds one to its type's count, merged with counts still waiting from
                // earlier submissions; e.g. three cubes of type 5 and one of type 7 add 3 to key 5
                // and 1 to key 7.
                if (dictionary.ContainsKey(cubeID))
                {
                    dictionary[cubeID]++;
                }
                else
                {
                    dictionary.Add(cubeID, 1);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    private uint getTotal(FasterList<Cube> cubeLocations)
    {
        float weight = 0f;

        try
        {
            for (int i = 0; i < cubeLocations.Count; i++)
            {
                Cube temporaryCube = cubeLocations[i];
                weight += CubeCatalog.GetWeight(temporaryCube.GetData().cubeType);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        // The float sum is rounded up, so three weights of 0.4 totalling about 1.2 report 2.
        return (uint)Mathf.CeilToInt(weight);
    }
    #endregion

    #region Tick
    /// <summary>
    /// Seconds between automatic sends while counts are pending.
    /// </summary>
    const float yieldTime = 10.0f;
    float tiempo = yieldTime;
    bool isBusy = false;

    public void Tick(float deltaSec)
    {
        // The countdown only advances while counts are pending; with an empty dictionary the timer
        // holds its value.
        if (dictionary.Count > 0)
        {
            tiempo -= deltaSec;

            if (tiempo < 0)
            {
                // If a request is still in flight, next() sets the timer to 0, so the following
                // tick calls next() again; this polls every tick until the handler clears isBusy.
                next();
            }
        }
    }

    IEnumerator OnWorldSwitching()
    {
        // Outside menus, pending counts are sent first; the loop then holds the switch until
        // success or failure clears isBusy.
        if (!GameSettings.inMenus)
        {
            next();
        }

        while (isBusy)
        {
            yield return null;
        }
    }

    public void RequestFlush(Action onComplete)
    {
        if (onComplete != null)
        {
            // The callback runs once: immediately if nothing is pending and nothing is in flight,
            // otherwise after a later successful upload. If the request fails, it stays
            // registered.
            onFlushed += onComplete;
        }
        next();
    }

    void next()
    {
        if (isBusy)
        {
            // A request is already in flight, so nothing new is sent now; the zeroed timer makes
            // Tick retry on its next call while counts are pending.
            tiempo = 0f;
        }
        else if (dictionary.Count > 0)
        {
            tiempo = yieldTime;
            isBusy = true;

            // The request is built from the pending counts, and the dictionary is cleared after
            // Execute so later submissions start a new batch.
            IIdMapRequest service = ServiceRequests.Create<IIdMapRequest, IdMap>(new IdMap(dictionary));
            service.SetAnswer(new ServiceAnswer<uint>(requestHandler_onSuccess, requestHandler_onFailed));
            service.Execute();

            dictionary.Clear();
        }
        else
        {
            // Nothing is pending and nothing is in flight, so the flush callbacks run now and are
            // reset to empty so each runs only once.
            onFlushed();
            onFlushed = delegate { };
        }
    }

    #region AnswerFromService
    private void requestHandler_onSuccess(uint updatedCurrentFaceCount)
    {
        try
        {
            // An exception from analytics or a listener is logged, and any steps after it in this
            // block are skipped (flush callbacks included). The finally block still clears isBusy,
            // so later sends are not blocked.
            Analytics.TrackCountEvent(updatedCurrentFaceCount);
            onUploaded(updatedCurrentFaceCount);
            onFlushed();
            onFlushed = delegate { };
            Analytics.TrackSizedEventD(updatedCurrentFaceCount, RobotTierProvider.currentTier, PlayerData.IsCountingDown());
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            Debug.LogError(ex.StackTrace);
        }
        finally
        {
            isBusy = false;
        }
    }

    private void requestHandler_onFailed(ServiceBehaviour behaviour)
    {
        // The counts in the failed batch were already cleared and are not re-queued; flush
        // callbacks stay registered until a later success or an empty next().
        ErrorWindow.ShowStandardErrorWindow(behaviour);
        isBusy = false;
    }
    #endregion

    #endregion

    #region Fields and Properties
    [Inject]
    public IServiceRequestFactory ServiceRequests { private get; set; }
    [Inject]
    public IDispatchWorldSwitching WorldSwitching { private get; set; }
    [Inject]
    public CubeTypeDatabase CubeCatalog { private get; set; }
    [Inject]
    public PremiumPresenter PlayerData { private get; set; }
    [Inject]
    public IRobotTier RobotTierProvider { private get; set; }

    /// <summary>
    /// Pending cube counts keyed by cube type ID, waiting for the next batch.
    /// </summary>
    readonly Dictionary<uint, uint> dictionary = new Dictionary<uint, uint>();
    #endregion
}
