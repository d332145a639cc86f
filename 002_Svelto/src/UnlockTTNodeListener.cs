/*
 * Handles a click on one tech tree cube button. On an UnlockTechTreeNode message it looks up the
 * button's cube in the catalog and asks TechTreeController to show unlock options, passing
 * UnlockCube as the callback that receives the chosen point cost. UnlockCube shows a loading icon
 * and sends the unlock request. Each of the three result callbacks destroys that icon first. On
 * success it then notifies the layout panel, plays a sound, logs analytics and updates the stored
 * cube counts.
 */
using UnityEngine;
using Svelto.IoC;
using Svelto.Communication.SignalChain;
using System.Collections.Generic;
using Svelto.ServiceLayer;

public sealed class UnlockTTNodeListener : MonoBehaviour, IChainListener
{
	public Transform layoutPanelListener;

	/// <summary>
	/// Set in Start from the TechTreeCubeButton on the same GameObject; Listen and the callbacks
	/// rely on it being set.
	/// </summary>
	TechTreeCubeButton type;
	/// <summary>
	/// Loading icon for the request in flight; the retry path replaces it so the next result
	/// callback destroys the new one.
	/// </summary>
	GameObject spinner;

    [Inject]
    internal TechTreeController UnlockService
    {
        private get { return _unlockConfirmationServiceFromInjector; }
        set { _unlockConfirmationServiceFromInjector = value; }
    }

    [Inject]
    internal IUnlockedCubesData UnlockedCubes
    {
        private get { return _unlockedCubesDataFromInjector; }
        set { _unlockedCubesDataFromInjector = value; }
    }

    [Inject]
    internal TechPointsStore RewardHandler
    {
        private get { return _cubeAddedToLoadoutModelFromInjector; }
        set { _cubeAddedToLoadoutModelFromInjector = value; }
    }

    [Inject]
    internal ICubeCatalog2 RequestFactory
    {
        private get { return _nodeConfigFactoryFromInjector; }
        set { _nodeConfigFactoryFromInjector = value; }
    }

	[Inject]
	internal IServiceRequestFactory ServiceRequestFactory
	{
		private get { return _ServiceRequestFactoryFromInjector; }
		set { _ServiceRequestFactoryFromInjector = value; }
	}

    [Inject]
    internal Svelto.Context.GameObjectFactory ObjectFactory
    {
        private get { return _ServiceLoadingIconRequestFromInjector; }
        set { _ServiceLoadingIconRequestFromInjector = value; }
    }

    TechTreeController _unlockConfirmationServiceFromInjector;
    IUnlockedCubesData _unlockedCubesDataFromInjector;
    TechPointsStore _cubeAddedToLoadoutModelFromInjector;
    ICubeCatalog2 _nodeConfigFactoryFromInjector;
    IServiceRequestFactory _ServiceRequestFactoryFromInjector;
    Svelto.Context.GameObjectFactory _ServiceLoadingIconRequestFromInjector;

    void Start()
	{
		type = GetComponent<TechTreeCubeButton>();
	}

	public void Listen<T>(T message)
	{
		if(message is ButtonType)
		{
			ButtonType buttonType = (ButtonType)(System.Convert.ToInt32(message));

            if(buttonType == ButtonType.UnlockTechTreeNode)
            {
				CubeAssetData config = RequestFactory.GetCube(type.CubeType);

				UnlockService.ShowUnlockOptions(type, config, UnlockCube);
            }
		}
	}

	/// <summary>
	/// tps is the tier whose tech points pay, chosen through the controller (0 for uber points),
	/// and is sent unchanged with the cube ID.
	/// </summary>
	void UnlockCube(uint tps)
	{
		spinner = ObjectFactory.Build(Prefabs.ServiceLoadingIcon);
		spinner.name = "RequestUnlockCube";
		spinner.SetActive(true);
		GenericLoadingScreen loadingScreen = spinner.GetComponent<GenericLoadingScreen>();
		loadingScreen.text = "Updating utility cubes";

		UnlockedCubes.RequestUnlockCube(type.CubeType.cubeID, tps, OnUnlockCubeSuccessful, OnUnlockCubeFailed, OnUnlockCubeServiceFailure);
	}
	
    void OnUnlockCubeSuccessful(uint[] cubesIds, Dictionary<uint, uint> counts)
    {
		CubeAssetData config = RequestFactory.GetCube(type.CubeType);

		Object.Destroy(spinner);
		OnUnlockSucceeded(type);
		WriteCubeUnlockedToAnalytics(config.cost);

		RewardHandler.UpdateCubeCounts(counts);
	}
	
	/// <summary>
	/// A rejected unlock always shows the not-premium error text; its OK button only closes the
	/// window.
	/// </summary>
	void OnUnlockCubeFailed()
	{
		Object.Destroy(spinner);

		ErrorWindow.ShowErrorWindow(new GenericErrorData(
			StringTable.Instance.GetTitle(ServiceCodes.UNLOCK_CUBE_ERROR_NOT_PREMIUM),
			StringTable.Instance.GetBody(ServiceCodes.UNLOCK_CUBE_ERROR_NOT_PREMIUM),
			"OK", delegate
			{
			}));
	}

    /// <summary>
    /// Service errors offer Retry: the handler rebuilds the loading icon in the same field, then
    /// calls Retry on the service behaviour, so its eventual result callback finds a spinner to
    /// destroy.
    /// </summary>
    void OnUnlockCubeServiceFailure(ServiceBehaviour serviceBehavior)
    {
        ServiceBehaviour behaviour = serviceBehavior;

        Object.Destroy(spinner);

        ErrorWindow.ShowErrorWindow(new GenericErrorData(
            behaviour.errorTitle,
            behaviour.errorBody,
            "Retry", delegate
            {
                spinner = ObjectFactory.Build(Prefabs.ServiceLoadingIcon);
                spinner.name = "RetryServiceLoadingIcon";
                spinner.SetActive(true);
                GenericLoadingScreen loadingScreen = spinner.GetComponent<GenericLoadingScreen>();
                loadingScreen.text = "Updating utility cubes";

                behaviour.Retry();
            }));
    }

    /// <summary>
    /// Broadcasts this button with true through a signal chain rooted at layoutPanelListener, then
    /// plays the unlock sound.
    /// </summary>
    void OnUnlockSucceeded(TechTreeCubeButton nodeButton)
	{
		SignalChain chain = new SignalChain(layoutPanelListener);
		chain.Broadcast(type, true);

		Fabric.EventManager.Instance.PostEvent("UI_Level_Up_Cube_Unlocked", Fabric.EventAction.PlaySound);
	}

	void WriteCubeUnlockedToAnalytics(uint tpCost)
	{
		Analytics.TrackNamedInt(type.cubeName, 1);
	}
}
