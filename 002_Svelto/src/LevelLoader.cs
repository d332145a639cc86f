/*
 * Drives the startup load behind a loading screen. StartLoading runs asset-bundle setup and the
 * login data requests side by side, then prepares the level scene, while a second branch moves the
 * screen's progress slider from the asset task's progress. Login requests run as two parallel
 * groups in sequence, and each finished stage swaps in the text for the next login step. A request
 * failure stops the whole routine and is reported through the caller's error callback; an
 * exception while building the tasks is reported the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class LevelLoader {
	public static string LevelSceneName;

    /// <summary>
    /// One instance is shared by every failure callback of a single load. loadRoutine is filled in
    /// only after the tasks are built, so the handler can stop the routine that is already running.
    /// </summary>
    private sealed class StartupFailureHandler
    {
        internal TaskRoutine loadRoutine;

        internal LevelLoader.StartupCallbacks callbacks;

        public StartupFailureHandler()
        {
        }

        internal void OnStartupFailed(ServiceBehaviour behaviour)
        {
            Debug.LogError("Routine Failed! Exception: ");
            this.loadRoutine.Stop();
            this.callbacks.ErrorCallback(behaviour);
        }
    }

	private sealed class LoginStepFourUpdater {
		internal GenericLoadingScreen loadingScreen;

		internal void UpdateStepFourText ()
		{
			if (this.loadingScreen != null) {
				this.loadingScreen.text = StringTable.Instance.GetBody (ServiceCodes.LOGIN_STEP_TEXT_4);
			}
		}
	}

	private sealed class LoginTextUpdater {
		internal GenericLoadingScreen loadingScreen;

		internal void UpdateStepTwoText ()
		{
			if (this.loadingScreen != null) {
				this.loadingScreen.text = StringTable.Instance.GetBody (ServiceCodes.LOGIN_STEP_TEXT_2);
			}
		}

		internal void UpdateStepThreeText ()
		{
			if (this.loadingScreen != null) {
				this.loadingScreen.text = StringTable.Instance.GetBody (ServiceCodes.LOGIN_STEP_TEXT_3);
			}
		}
	}

	private sealed class StartupCallbacks {
		internal Action<ServiceBehaviour> ErrorCallback;
	}

	public LevelLoader ()
	{
	}

	static LevelLoader ()
	{
		// Scene name that BuildLevelLoadTask passes to the asset bundle manager; because it is
		// public and static, it can be changed before loading starts.
		LevelLoader.LevelSceneName = "LoggedOutGameScene";
	}

	/// <summary>
	/// Builds two stages that run in order: four static-data requests in parallel, then four
	/// player-data requests in parallel. Step 1 text is shown at once, step 2 when the first stage
	/// completes, and step 3 when the second completes.
	/// </summary>
	public static SerialTaskCollection BuildLoginTasks (Action<ServiceBehaviour> onFail, bool flag, GenericLoadingScreen screen)
	{
		LevelLoader.LoginTextUpdater textUpdater = new LevelLoader.LoginTextUpdater ();
		textUpdater.loadingScreen = screen;
		IServiceRequestFactory serviceRequestFactory = new RelationRegistry ();
        SerialTaskCollection serialTaskCollection = new SerialTaskCollection ();
		if (textUpdater.loadingScreen != null) {
			textUpdater.loadingScreen.text = StringTable.Instance.GetBody (ServiceCodes.LOGIN_STEP_TEXT_1);
		}

		ParallelTaskCollection staticDataTasks = new ParallelTaskCollection ();
        // Each answer has a null success handler and onFail as its failure handler, so no result
        // is consumed here and any failure goes to onFail.
        staticDataTasks.Add (serviceRequestFactory.Create<ProfileDataRequest> ().SetAnswer (new ServiceAnswer<CubeBalanceSnapshot> (null, onFail)) as ITask);
        staticDataTasks.Add (serviceRequestFactory.Create<CubeTypeRequest> ().SetAnswer (new ServiceAnswer<Dictionary<CubeTypeID, CubeData>> (null, onFail)) as ITask);
        staticDataTasks.Add (serviceRequestFactory.Create<CubeAssetRequest> ().SetAnswer (new ServiceAnswer<Dictionary<CubeTypeID, CubeAssetData>> (null, onFail)) as ITask);
        staticDataTasks.Add (serviceRequestFactory.Create<LevelRequest, int> (6).SetAnswer (new ServiceAnswer<ItemBatch> (null, onFail)) as ITask);
        serialTaskCollection.Add (staticDataTasks);
        staticDataTasks.onComplete += textUpdater.UpdateStepTwoText;

        ParallelTaskCollection playerDataTasks = new ParallelTaskCollection ();
        playerDataTasks.Add (serviceRequestFactory.Create<ILevelDataRequest> ().SetAnswer (new ServiceAnswer<List<LevelUpData>> (null, onFail)) as ITask);
        playerDataTasks.Add (serviceRequestFactory.Create<ICubeUnlockSource> ().SetAnswer (new ServiceAnswer<List<uint>> (null, onFail)) as ITask);
        playerDataTasks.Add (serviceRequestFactory.Create<ServerInfoRequest> ().SetAnswer (new ServiceAnswer<UintLookupData> (null, onFail)) as ITask);
        playerDataTasks.Add (serviceRequestFactory.Create<PremiumTimeRequest> ().SetAnswer (new ServiceAnswer<TimeSpan> (null, onFail)) as ITask);
		serialTaskCollection.Add (playerDataTasks);
        playerDataTasks.onComplete += textUpdater.UpdateStepThreeText;

		return serialTaskCollection;
	}

	public static void StartLoading (Action<ServiceBehaviour> onError, bool flag, GenericLoadingScreen screen)
	{
		LevelLoader.StartupCallbacks callbacks = new LevelLoader.StartupCallbacks ();
		callbacks.ErrorCallback = onError;
		Print.Log ("Starting SetupWithScreen");
		try {
			LevelLoader.StartupFailureHandler handler = new LevelLoader.StartupFailureHandler ();
			handler.callbacks = callbacks;
			handler.loadRoutine = null;
			Action<ServiceBehaviour> failCallback = new Action<ServiceBehaviour> (handler.OnStartupFailed);
			// A null screen throws here, inside the try, and the catch reports it as a
			// startup-phase failure.
			screen.slider.gameObject.SetActive (true);
			ParallelTaskCollection parallelTaskCollection = new ParallelTaskCollection ();
			ParallelTaskCollection parallelTaskCollection2 = new ParallelTaskCollection ();
			SerialTaskCollection serialTaskCollection = new SerialTaskCollection ();
			// assetsTask is kept in a variable because WaitForProgress reads its progress to drive
			// the slider.
			SerialTaskCollection assetsTask = AssetBundleManager.Instance.SetupAssetToLoad (failCallback);
			parallelTaskCollection2.Add (assetsTask);
			SerialTaskCollection loginTasks = LevelLoader.BuildLoginTasks (failCallback, flag, screen);
			parallelTaskCollection2.Add (loginTasks);
			// Level setup is added after the parallel group, so it starts only once both the
			// assets and the login data are done.
			serialTaskCollection.Add (parallelTaskCollection2);
			serialTaskCollection.Add (LevelLoader.BuildLevelLoadTask (failCallback, screen));
            serialTaskCollection.onComplete += LevelLoader.OnLoadingComplete;
            parallelTaskCollection.Add (serialTaskCollection);
			parallelTaskCollection.Add (LevelLoader.WaitForProgress (screen, assetsTask));
			// The routine is stored in the handler before Start, so a failure reported while it
			// runs can stop it.
			handler.loadRoutine = TaskRunner.Instance.CreateTask (parallelTaskCollection);
			handler.loadRoutine.Start ();
		} catch (Exception ex) {
			ServiceBehaviour serviceBehaviour = new ServiceBehaviour (ServiceCodes.STARTUP_PHASE);
			serviceBehaviour.exceptionThrown = ex;
			callbacks.ErrorCallback (serviceBehaviour);
		}
	}

    /// <summary>
    /// Yields once per frame, writing the task collection's progress into the slider, and ends as
    /// soon as progress reaches 1.
    /// </summary>
    private static IEnumerator WaitForProgress(GenericLoadingScreen genericLoadingScreen, TaskCollection tasks)
    {
        while (tasks.progress < 1f)
        {
            LevelLoader.UpdateProgress(genericLoadingScreen, tasks.progress);
            yield return null;
        }
    }

    private static void UpdateProgress(GenericLoadingScreen genericLoadingScreen, float progress)
    {
        genericLoadingScreen.slider.value = progress;
        genericLoadingScreen.slider.ForceUpdate();
    }

    public static SerialTaskCollection BuildLevelLoadTask(Action<ServiceBehaviour> onFail, GenericLoadingScreen screen)
    {
        LevelLoader.LoginStepFourUpdater stepFourUpdater = new LevelLoader.LoginStepFourUpdater();
        stepFourUpdater.loadingScreen = screen;

        // Step four text is set only when the asset bundle manager invokes this callback.
        SerialTaskCollection task = AssetBundleManager.Instance.SetupLevelToLoad(LevelLoader.LevelSceneName, onFail, new Action (stepFourUpdater.UpdateStepFourText), false);

        return task;
    }

    private static IEnumerator LoadLevelRoutine()
	{
		yield return Application.LoadLevelAsync (LevelLoader.LevelSceneName);
	}

	private static void OnLoadingComplete ()
	{
		Analytics.TrackGameFinished ();
	}
}
