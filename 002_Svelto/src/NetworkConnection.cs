/*
 * Wraps a PlayerIOClient Connection and forwards handler registration, removal and sending to it.
 */
using PlayerIOClient;

sealed class NetworkConnection
{
    public NetworkConnection(Connection connection)
    {
        _connection = connection;
    }

    public void AddMessageHandler(MessageReceivedEventHandler messageHandler)
    {
        _connection.AddOnMessage(messageHandler);
    }

    public void AddDisconnectHandler(DisconnectEventHandler disconnectHandler)
    {
        _connection.AddOnDisconnect(disconnectHandler);
    }

    public void RemoveHandlers(MessageReceivedEventHandler messageHandler, DisconnectEventHandler disconnectHandler)
    {
        // Both handlers are removed by delegate equality, so callers must pass the same instances
        // they added.
        _connection.OnMessage -= messageHandler;
        _connection.OnDisconnect -= disconnectHandler;
    }

    public void Send(Message message)
    {
        _connection.Send(message);
    }

    public bool IsConnected()
    {
        bool bConnected = true;

        // Returns false when no connection was given; otherwise it returns the connection's
        // Connected flag.
        return ((_connection != null) && (_connection.Connected == bConnected));
    }

    PlayerIOClient.Connection _connection;
}
