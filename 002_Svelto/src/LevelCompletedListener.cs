/*
 * Listens for machine-disabled events. When the disabled team is the local player's, it creates a
 * DismissErrorCommand through the factory and executes it at once. The listener is added after
 * injection and removed on framework destruction.
 */
using Svelto.Context;
using Svelto.IoC;

internal sealed class LevelCompletedListener : ControllerBase, IWaitForFrameworkDestruction
{
	[Inject]
	internal MachineEventDispatcher LevelEvents
	{
		private get;
		set;
	}

	[Inject]
	internal ChunkRepository GameStateService
	{
		private get;
		set;
	}

	[Inject]
	internal CommandFactory CommandFactory
	{
		private get;
		set;
	}

	public void OnDependenciesInjected()
	{
		LevelEvents.AddMachineDisabledListener(OnTeamsDataUpdated);
	}

	public void OnFrameworkDestroyed()
	{
		LevelEvents.RemoveMachineDisabledListener(OnTeamsDataUpdated);
	}

	private void OnTeamsDataUpdated(int teamID)
	{
		if (GameStateService.IsLocalPlayer(teamID))
		{
			DismissErrorCommand dismissErrorCommand = CommandFactory.Create<DismissErrorCommand>();
			dismissErrorCommand.Execute();
		}
	}
}
