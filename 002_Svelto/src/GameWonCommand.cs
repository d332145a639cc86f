/*
 * Ends play on a win: Execute suspends the round and score controllers, pauses the match timer,
 * then sends GameWon to the player ids given to Chain, with a SingleByteMessage of -1.
 */
using Svelto.IoC;

sealed class GameWonCommand : CommandBase, ICommand
{
    private System.Collections.Generic.List<int> _authorIDs;

    [Inject]
    public NetworkEventDispatcher NetworkDispatcher { private get; set; }

    [Inject]
    public AutoCollectTrigger RoundManager { private get; set; }

    [Inject]
    public TeamBaseController ScoreTracker { private get; set; }

    [Inject]
    public MatchTimer MatchFinisher { private get; set; }

    public ICommand Chain<T>(T value)
    {
        // The ids are copied into a new list. A value that is not an ICollection<int> becomes null
        // through the as-cast, and the List constructor then throws.
        _authorIDs = new System.Collections.Generic.List<int>(value as System.Collections.Generic.ICollection<int>);
        return this;
    }

    public void Execute()
    {
        RoundManager.Suspend();
        ScoreTracker.Suspend();
        MatchFinisher.PauseTimer();
        NetworkDispatcher.SendDataArray(NetworkEvents.NetworkEvent.GameWon, _authorIDs.ToArray(), new SingleByteMessage(-1));
    }
}
