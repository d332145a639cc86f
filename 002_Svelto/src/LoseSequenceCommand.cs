/*
 * Runs a loss as three commands in a fixed order. First it ends the game with the teleport-out
 * loss type, then it explodes the local player's machine, and finally it dismisses any error. Each
 * command is built by the injected factory and run at once.
 */
using Svelto.IoC;

internal sealed class LoseSequenceCommand : ICommand
{
	private CommandFactory _commandFactory;
	
	private ChunkRepository _playerData;
	
	[Inject] public CommandFactory CommandFactory { private get { return _commandFactory; } set { _commandFactory = value; } }
	
	[Inject] public ChunkRepository PlayerData { private get { return _playerData; } set { _playerData = value; } }
	
	public void Execute()
	{
		LoseGameCommand loseGameCommand = CommandFactory.CreateWithArgs<LoseGameCommand>(new object[] { LoseType.TeleportOut });
		loseGameCommand.Execute();
		ExplodeMachineCommand explodeMachineCommand = CommandFactory.CreateWithArgs<ExplodeMachineCommand>(new object[] { PlayerData.GetLocalPlayerId() });
		explodeMachineCommand.Execute();
		DismissErrorCommand dismissErrorCommand = CommandFactory.Create<DismissErrorCommand>();
		dismissErrorCommand.Execute();
	}
}
