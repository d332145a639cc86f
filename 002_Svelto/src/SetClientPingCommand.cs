/*
 * Keeps the PackedPlayerState passed to Chain and dispatches it as a SetClientPing event on
 * Execute; any other parameter type leaves it null.
 */
using Svelto.IoC;

internal sealed class SetClientPingCommand : CommandBase, ICommand
{
	private PackedPlayerState _pingData;

	[Inject]
	public EventDispatcher2 eventDispatcher
	{
		private get;
		set;
	}

	public ICommand Chain<T>(T parameter)
	{
		_pingData = (object)parameter as PackedPlayerState;
		return this;
	}

	public void Execute()
	{
		eventDispatcher.HandlePayload(NetworkEvents.NetworkEvent.SetClientPing, _pingData);
	}
}
