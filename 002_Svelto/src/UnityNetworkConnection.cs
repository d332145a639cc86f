/// <summary>
/// Connects and disconnects through Unity's Network API, dispatching NetworkEvent notifications
/// through the EventDispatcher given to the constructor before each call. Connect acts only while
/// the peer is disconnected, and Disconnect only while it is not.
/// </summary>
internal sealed class UnityNetworkConnection : INetworkConnectionClient
{
	private EventDispatcher _networkEventSendingService;

	public UnityNetworkConnection(EventDispatcher networkEventSendingService)
	{
		this._networkEventSendingService = networkEventSendingService;
	}

	public void Connect(string ipAdress, int port)
	{
		if (UnityEngine.Network.peerType != UnityEngine.NetworkPeerType.Disconnected)
		{
			return;
		}
		// The connecting events are dispatched before Network.Connect is called, so listeners hear
		// of the attempt before any result.
		this._networkEventSendingService.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnConnectingToServer);
		this._networkEventSendingService.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnConnectingToRoom);
		Print.Log(StringDecoder.GetString(-62463114));
		UnityEngine.Network.Connect(ipAdress, port);
	}

	public void Disconnect()
	{
		if (UnityEngine.Network.peerType == UnityEngine.NetworkPeerType.Disconnected)
		{
			return;
		}
		this._networkEventSendingService.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnDisconnectingFromRoom);
		this._networkEventSendingService.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnDisconnectedFromRoom);
		this._networkEventSendingService.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnDisconnectingFromServer);
		Print.Log(StringDecoder.GetString(-62462983));
		UnityEngine.Network.Disconnect();
	}
}
