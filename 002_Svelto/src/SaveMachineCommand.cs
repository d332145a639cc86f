/*
 * Chain must pass a FloatPayload before Execute. Execute then feeds its value to SetTime, calls Start
 * and stops the lobby countdown.
 */
using Svelto.IoC;

sealed class SaveMachineCommand : CommandBase, ICommand
{
	FloatPayload payload;

	[Inject]
	public IMachineStore  MachineStore { private get; set; }
	[Inject]
	public LobbyCountdown SaveService  { private get; set; }

	public ICommand Chain<T>(T dependency)
	{
		payload = dependency as FloatPayload;

		return this;
	}

	public void Execute()
	{
		MachineStore.SetTime(payload.Value);
		MachineStore.Start();
		SaveService.StopCountdown();
	}
}
