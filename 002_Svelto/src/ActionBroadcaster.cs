/*
 * Runs a shutdown hand-off: Shutdown first clears the injected controller's reward flag, then
 * invokes every callback added through AddListener.
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.IoC;

internal sealed class ActionBroadcaster
{
	private Action toBeCalledOnInspectorClosed;

	[Inject]
	internal GarageController GameStateManager
	{
		private get;
		set;
	}

	public ActionBroadcaster()
	{
		// Seeding the delegate with an empty handler keeps it non-null, so Shutdown can invoke it
		// even when no listener was ever added.
		toBeCalledOnInspectorClosed = OnInspectorClosed;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddListener(Action action)
	{
		toBeCalledOnInspectorClosed += action;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveListener(Action action)
	{
		toBeCalledOnInspectorClosed -= action;
	}

	public void Shutdown()
	{
		GameStateManager.SetCanBeRewarded(false);
		toBeCalledOnInspectorClosed();
	}

	private static void OnInspectorClosed()
	{
	}
}
