/*
 * Runs the server side of Unity's legacy networking and reports its changes to the game's event
 * dispatcher. Starting and stopping dispatch server-started and server-stopped events. A joining
 * player triggers a connected event and is sent its own id over the network dispatcher, and a
 * leaving player is dispatched as a disconnect event with a ClientRequest holding its id.
 */
using Services;
using UnityEngine;

internal sealed class NetworkServer : IConnectionStatusHandlerServer, INetworkConnectionServer
{
    private EventDispatcher eventDispatcher;

    private NetworkEventDispatcher networkDispatcher;

    public NetworkServer(EventDispatcher eventDispatcher, NetworkEventDispatcher networkDispatcher)
    {
        this.eventDispatcher = eventDispatcher;
        this.networkDispatcher = networkDispatcher;
    }

    public void StartServer(int connections, int port, bool useNat)
    {
        // Starting is ignored unless this peer is fully disconnected.
        if(Network.peerType != NetworkPeerType.Disconnected)
        {
            return;
        }

        Print.Log(StringDecoder.GetString(-62463008));
        // Security is initialized before the server starts, as Unity's Network API requires.
        Network.InitializeSecurity();
        Network.InitializeServer(connections, port, useNat);
        this.eventDispatcher.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnServerStarted);
    }

    public void StopServer()
    {
        Print.Log(StringDecoder.GetString(-62463090));
        Network.Disconnect();
        this.eventDispatcher.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnServerStopped);
    }

    public void OnPlayerConnected(int playerId)
    {
        Print.Log(StringDecoder.GetString(-62463052));
        this.eventDispatcher.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnPlayerConnectedToServer);
        this.networkDispatcher.SendData(NetworkEvents.NetworkEvent.OnConnectedToRoom, playerId, new SingleByteMessage(playerId));
    }

    public void OnPlayerDisconnected(int playerId)
    {
        Print.Log(StringDecoder.GetString(-62463069));
        this.eventDispatcher.DispatchPair<NetworkEvents.NetworkEvent, ClientRequest>(NetworkEvents.NetworkEvent.OnPlayerDisconnectedFromServer, new ClientRequest(playerId));
    }
}
