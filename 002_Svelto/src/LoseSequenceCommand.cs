using Svelto.IoC;

internal sealed class LoseSequenceCommand : ICommand
{
	private CommandFactory _commandFactory;
	
	private ChunkRepository _playerData;
	
	[Inject] public CommandFactory CommandFactory { private get { return _commandFactory; } set { _commandFactory = value; } }
	
	[Inject] public ChunkRepository PlayerData { private get { return _playerData; } set { _playerData = value; } }
	
	public void Execute()
	{
		LoseGameCommand loseGameCommand = CommandFactory.__ndabaa3c2d7fcbbf359f0a929<LoseGameCommand>(new object[] { LoseType.TeleportOut });
		loseGameCommand.Execute();
		ExplodeMachineCommand explodeMachineCommand = CommandFactory.__ndabaa3c2d7fcbbf359f0a929<ExplodeMachineCommand>(new object[] { PlayerData.jfp() });
		explodeMachineCommand.Execute();
		DismissErrorCommand dismissErrorCommand = CommandFactory.__n2e8e7916175b54587a598fca<DismissErrorCommand>();
		dismissErrorCommand.Execute();
	}
}
