/// <summary>
/// When executed, dispatches a MachineDestroyed network event with a newly constructed
/// ByteSerializable payload.
/// </summary>
internal sealed class MachineDestroyedCommand : ICommand
{
	public MachineDestroyedCommand()
	{
	}

	public void Execute()
	{
		this.EventDispatcher.HandlePayload(NetworkEvents.NetworkEvent.MachineDestroyed, new ByteSerializable());
	}

	[Svelto.IoC.Inject]
	internal EventDispatcher2 EventDispatcher { private get; set; }
}
