/*
 * Executing allocates a network view ID for the sender's view and asks the event bus to
 * instantiate player input with that ID. The sender's networkViewInitialised flag is set only
 * after both steps have run.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class PlayerNetViewSetup : ICommand
{
	readonly DataSenderClientUnity _dataSenderClientUnity;

	public PlayerNetViewSetup(DataSenderClientUnity dataSenderClientUnity)
	{
		_dataSenderClientUnity = dataSenderClientUnity;
	}

	[Inject]
	public EventDispatcher2 EventBus { private get; set; }

	public void Execute()
	{
		_dataSenderClientUnity.myNetView.viewID = Network.AllocateViewID();

		InstantiatePlayerInputCommand instantiatePlayerInputCommand = new InstantiatePlayerInputCommand(_dataSenderClientUnity.myNetView.viewID);
		EventBus.HandleRequest(NetworkEvents.NetworkEvent.InstantiatePlayerInput, instantiatePlayerInputCommand);
		_dataSenderClientUnity.networkViewInitialised = true;
	}
}
