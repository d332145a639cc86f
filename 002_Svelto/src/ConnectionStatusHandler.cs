/// <summary>
/// Turns connection status callbacks into network events on the injected dispatcher. Each callback
/// logs a line and then dispatches one event, and only a failed connection attempt attaches the
/// error text.
/// </summary>
internal sealed class ConnectionStatusHandler : IConnectionStatusHandlerClient {
	private EventDispatcher eventDispatcher;

	public ConnectionStatusHandler (EventDispatcher dispatcher)
	{
		this.eventDispatcher = dispatcher;
	}

	public void OnConnectionFailed (string error)
	{
		Print.Log ("ConnectionStatus OnConnectionFailed: " + error + " IsConnected " + MachineCatalog.DefaultName + " IsConnected " + MachineCatalog.DefaultIndex);

		// DispatchPair sends the error string along with the event, so listeners of
		// OnFailedToConnectToServer receive it; the lost and disconnected cases send the event
		// alone.
		this.eventDispatcher.DispatchPair<NetworkEvents.NetworkEvent, string> (NetworkEvents.NetworkEvent.OnFailedToConnectToServer, error);
	}

	public void OnConnectionLost ()
	{
		Print.Log ("ConnectionStatus OnConnectionLost " + MachineCatalog.DefaultName + " IsConnected " + MachineCatalog.DefaultIndex);
		this.eventDispatcher.Dispatch<NetworkEvents.NetworkEvent> (NetworkEvents.NetworkEvent.OnConnectionLost);
	}

	public void OnDisconnected ()
	{
		Print.Log ("ConnectionStatus OnDisconnected " + MachineCatalog.DefaultName + " IsConnected " + MachineCatalog.DefaultIndex);
		this.eventDispatcher.Dispatch<NetworkEvents.NetworkEvent> (NetworkEvents.NetworkEvent.OnDisconnectedFromServer);
	}
}
