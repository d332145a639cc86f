/*
 * Starts the lobby countdown with the float value passed through Chain. Chain must receive a
 * FloatPayload before Execute runs.
 */
using Svelto.IoC;

internal sealed class MachineStateCommand : CommandBase, ICommand
{
	private FloatPayload _payload;
	
	[Inject] public LobbyCountdown Gateway { private get { return _gateway; } set { _gateway = value; } }
	
	private LobbyCountdown _gateway;
	
	public ICommand Chain<T>(T value)
	{
		_payload = (value as FloatPayload);
		return this;
	}
	
	public void Execute()
	{
		Gateway.StartCountdown(_payload.Value);
	}
}
