internal sealed class MachineDestroyedCommand : ICommand
{
	public MachineDestroyedCommand()
	{
	}

	public void Execute()
	{
		this.EventDispatcher.__ndaefc68efd7013c54542830f(NetworkEvents.NetworkEvent.MachineDestroyed, new ByteSerializable());
	}

	[Svelto.IoC.Inject]
	internal EventDispatcher2 EventDispatcher { private get; set; }
}
