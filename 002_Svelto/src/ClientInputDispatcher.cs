/*
 * The server's end of the players' controls. Each player's idle timer is registered when its
 * connection is set up (ServerHostCommand); every input a player sends tells that timer an update
 * came, joins the latest inputs of all players, and those go to the clients as
 * OnServerReceivedInputChange.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class ClientInputDispatcher
{
    readonly Dictionary<int, IDisconnectClientOnTimeOut> _timeouts = new Dictionary<int, IDisconnectClientOnTimeOut>();
    readonly OrientationStore _inputs = new OrientationStore();

    [Inject]
    public NetworkEventDispatcher EventDispatcher { private get; set; }

    public void RegisterClient(int playerId, IDisconnectClientOnTimeOut timeout)
    {
        _timeouts[playerId] = timeout;
    }

    public void Dispatch(InputStatePacket packet)
    {
        IDisconnectClientOnTimeOut timeout;
        if (_timeouts.TryGetValue(packet.Mode, out timeout))
            timeout.NotifyUpdateRecieved();

        _inputs.StoreOrientation(packet);
        EventDispatcher.SendPayload(NetworkEvents.NetworkEvent.OnServerReceivedInputChange, _inputs);
    }
}
