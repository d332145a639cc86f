/*
 * A command that is given the list of player ids through Chain. It then suspends two services,
 * pauses the match timer and sends a GameLost network event to those players.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class GameLostCommand : CommandBase, ICommand
{
    List<int> players;

    [Inject] public NetworkEventDispatcher EventDispatcher { private get; set; }
    [Inject] public AutoCollectTrigger     SessionService  { private get; set; }
    [Inject] public TeamBaseController     RoomService     { private get; set; }
    [Inject] public MatchTimer             ConnectionService { private get; set; }

    public ICommand Chain<T>(T payload)
    {
        // The cast through object throws unless the payload is a List<int>. Chain must run before
        // Execute, or players is still null when ToArray is called.
        players = (List<int>)(object)payload;
        return this;
    }

    public void Execute()
    {
        SessionService.Suspend();
        RoomService.Suspend();
        ConnectionService.PauseTimer();
        EventDispatcher.SendDataArray(NetworkEvents.NetworkEvent.GameLost, players.ToArray(), new SingleByteMessage(-1));
    }
}
