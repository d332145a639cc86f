/*
 * After injection, registers for machine-moved events when the registry is present, and caches the
 * current order. When a move between different ids lands on a local player id, it asks the cube
 * uploader to flush. The callback it passes sends a bonus request whose only handler shows the
 * standard error window.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class WorldSwitchHandler : ControllerBase {

	uint currentOrder;

	[Inject] public MachineEventDispatcher WorldRegistry { private get; set; }
	[Inject] public IDispatchWorldSwitching WorldSwitcher { private get; set; }
	[Inject] public BatchedCubeUploader Dispatcher { private get; set; }
	[Inject] public IServiceRequestFactory ServiceRequests { private get; set; }
	[Inject] public ChunkRepository WorldState { private get; set; }
	[Inject] public PremiumPresenter ItemCatalog { private get; set; }

	public WorldSwitchHandler () : base () {
	}

	public void OnDependenciesInjected () {
		if (WorldRegistry != null) {
			WorldRegistry.AddMachineMovedListener (DelegateUpdate);
		}
		currentOrder = MachineCatalog.GetCurrentOrder ();
	}

	private void DelegateUpdate (int oldLevel, int newLevel) {
		if (WorldState.IsLocalPlayer (newLevel) && oldLevel != newLevel) {
			Dispatcher.RequestFlush (() => {
				IServiceRequest request = ServiceRequests.Create <IBonusRequest>().SetAnswer (new ServiceAnswer (delegate (ServiceBehaviour behaviour) {
					ErrorWindow.ShowStandardErrorWindow (behaviour);
				}));
				request.Execute ();
			});
		}
	}
}
