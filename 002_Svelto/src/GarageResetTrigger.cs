/*
 * Polls the keyboard each tick for a Ctrl+Shift+J chord and, once the keys are released, shows a
 * loading screen and sends a reload request. On success it clears the static garage caches in
 * GameDataCache and starts a serial task that downloads the level data again. On failure it shows
 * the standard error window. The loading screen is tracked in a single field, and every show or
 * answer path goes through DestroyLoadingScreen, so at most one tracked screen exists at a time.
 */
using System;
using Framework.Tick;
using Mothership;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// This cheat allows the game to reload fresh data from server.
/// </summary>
internal sealed class GarageResetTrigger : ITickable
{
    [Inject] public IServiceRequestFactory ServiceRequests { private get; set; }
    [Inject] public GameObjectFactory      GameObjects     { private get; set; }
    [Inject] public GarageController       PlayerProfile   { private get; set; }
    [Inject] public IWallet                Wallet          { private get; set; }
    [Inject] public IGarageSlotStore       GarageState     { private get; set; }
    [Inject] public IUnlockedCubesData     UnlockedCubes   { private get; set; }

    /// <summary>
    /// Set while all three keys are held. The cheat fires on the first tick after any of them is
    /// released, so holding the chord down triggers it once rather than every frame.
    /// </summary>
    bool mCheatTriggerDown = false;
    GenericLoadingScreen mScreen;

    /// <summary>
    /// Check the cheat
    /// </summary>
    public void Tick(float deltaSec)
    {
        CheckInput();
    }

    /// <summary>
    /// Check if cheat button is down
    /// </summary>
    void CheckInput()
    {
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.J))
        {
            mCheatTriggerDown = true;
            return;
        }

        // wait for keys to be released to trigger cheat
        if (mCheatTriggerDown)
        {
            mCheatTriggerDown = false;

            CheatCommand();
        }
    }

    /// <summary>
    /// Apply cheat
    /// </summary>
    void CheatCommand()
    {
        ShowLoadingScreen();

        ReloadDataRequest request = ServiceRequests.Create<ReloadDataRequest>();
        request
            .SetAnswer(new ServiceAnswer(
            OnDataLoaded,
            OnError
            ));
        request.Execute();
    }

    /// <summary>
    /// On success we flush the cached garage data and then reload it from server.
    /// </summary>
    void OnDataLoaded()
    {
        Print.Log("Data loaded");
        DestroyLoadingScreen();
        // slotsById is replaced with an empty dictionary, while the other five caches are set to
        // null.
        GameDataCache.slotsById = new System.Collections.Generic.Dictionary<uint, GarageSlotData>();
        GameDataCache.pendingIds = null;
        GameDataCache.statIds = null;
        GameDataCache.remapTable = null;
        GameDataCache.uniqueIds = null;
        GameDataCache.idLookup = null;

        // Only logs the failure and any exception details. It is passed as the error handler to
        // BuildLevelLoadTask and does not restore the caches cleared above.
        Action<ServiceBehaviour> errorBehaviour = delegate(ServiceBehaviour behaviour)
        {
            Debug.LogError("Background loading error");
            if (behaviour.exceptionThrown != null)
            {
                Debug.LogError(behaviour.exceptionThrown.Message);
                Debug.LogError(behaviour.exceptionThrown.StackTrace);
            }
        };

        // Download all the data again
        SerialTaskCollection downloadingTaskList = LevelLoader.BuildLevelLoadTask(errorBehaviour, null);
        // The routine is started but not stored, so nothing here can stop or wait on it.
        TaskRoutine downloadTask = TaskRunner.Instance.CreateTask(downloadingTaskList);
        downloadTask.Start();
    }
    
    /// <summary>
    /// On failure show the error window
    /// </summary>
    void OnError(ServiceBehaviour behaviour)
    {
        DestroyLoadingScreen();
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }

    void ShowLoadingScreen()
    {
        // Removing any previous screen first means a second trigger replaces the tracked screen
        // instead of stacking a new one on top.
        DestroyLoadingScreen();

        GameObject loadingScreen = GameObjects.Build(Prefabs.ServiceLoadingIcon);
        loadingScreen.name = "CheatLoadingBackground";
        loadingScreen.SetActive(true);

        mScreen = loadingScreen.GetComponent<GenericLoadingScreen>();
        mScreen.text = "RELOADING DATA";
    }

    void DestroyLoadingScreen()
    {
        if (mScreen != null)
        {
            Object.Destroy(mScreen.gameObject);
            // Clearing the field turns a second destroy call into a no-op. Both answer handlers
            // call this, after ShowLoadingScreen may already have done so.
            mScreen = null;
        }
    }
}
