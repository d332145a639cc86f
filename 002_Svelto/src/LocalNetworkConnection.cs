/*
 * The offline battle's connection: the server is in this process, so connecting puts the local
 * player (id 0) in the room at once, as NetworkServer tells a player who connects; disconnecting
 * tells the local events the room is left.
 */
internal sealed class LocalNetworkConnection : INetworkConnectionClient
{
    private const int LocalPlayerId = 0;

    private EventDispatcher _localEvents;
    private NetworkEventDispatcher _networkEvents;

    public LocalNetworkConnection(EventDispatcher localEvents, NetworkEventDispatcher networkEvents)
    {
        _localEvents = localEvents;
        _networkEvents = networkEvents;
    }

    public void Connect(string localServerIp, int hostPort)
    {
        _networkEvents.SendData(NetworkEvents.NetworkEvent.OnConnectedToRoom, LocalPlayerId, new SingleByteMessage(LocalPlayerId));
    }

    public void Disconnect()
    {
        _localEvents.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnDisconnectedFromRoom);
    }
}
