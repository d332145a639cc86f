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
        if(Network.peerType != NetworkPeerType.Disconnected)
        {
            return;
        }

        Print.Log(StringDecoder.GetString(-62463008));
        Network.InitializeSecurity();
        Network.InitializeServer(connections, port, useNat);
        this.eventDispatcher.__n7696c4f8dfb5d1c62e2bc3cc<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnServerStarted);
    }

    public void StopServer()
    {
        Print.Log(StringDecoder.GetString(-62463090));
        Network.Disconnect();
        this.eventDispatcher.__n7696c4f8dfb5d1c62e2bc3cc<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnServerStopped);
    }

    public void OnPlayerConnected(int playerId)
    {
        Print.Log(StringDecoder.GetString(-62463052));
        this.eventDispatcher.__n7696c4f8dfb5d1c62e2bc3cc<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnPlayerConnectedToServer);
        this.networkDispatcher.__nd44b31a005f7078d4e380162(NetworkEvents.NetworkEvent.OnConnectedToRoom, playerId, new SingleByteMessage(playerId));
    }

    public void OnPlayerDisconnected(int playerId)
    {
        Print.Log(StringDecoder.GetString(-62463069));
        this.eventDispatcher.__n1412515d37a105d5ccf1d979<NetworkEvents.NetworkEvent, ClientRequest>(NetworkEvents.NetworkEvent.OnPlayerDisconnectedFromServer, new ClientRequest(playerId));
    }
}
