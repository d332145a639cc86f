/*
 * Ends a match when executed. It suspends the injected auto-collect trigger and team-base
 * controller, and pauses the match timer. It then sends an EndGame network event carrying a -1
 * byte message, and finally creates and runs a delayed quit command.
 */
using Svelto.IoC;

internal sealed class EndGameSequence : ICommand
{
	[Inject]
	public NetworkEventDispatcher GameState { private get; set; }
	
	[Inject]
	public CommandFactory CommandFactory { private get; set; }

	[Inject]
	public AutoCollectTrigger LobbyService { private get; set; }

	[Inject]
	public TeamBaseController ScoreKeeper { private get; set; }

	[Inject]
	public MatchTimer ArenaLoader { private get; set; }

	public void Execute()
	{
		LobbyService.Suspend();
		ScoreKeeper.Suspend();
		ArenaLoader.PauseTimer();
		GameState.SendPayload(NetworkEvents.NetworkEvent.EndGame, new SingleByteMessage(-1));

		var quitCommand = CommandFactory.Create<QuitAfterDelayServerCommand>();
		quitCommand.Execute();
	}
}
