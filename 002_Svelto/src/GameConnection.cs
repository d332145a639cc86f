/*
 * A player's connection to a game room on the server, with the client it was made by: messages
 * and disconnection are handed to the handlers added, and messages are sent by type and values or
 * as a built message.
 */
using PlayerIOClient;

internal sealed class GameConnection
{
    readonly Client _client;
    readonly Connection _connection;

    public GameConnection(Client client, Connection connection)
    {
        _client = client;
        _connection = connection;
    }

    public Client GetClient()
    {
        return _client;
    }

    public void AddMessageHandler(MessageReceivedEventHandler handler)
    {
        _connection.OnMessage += handler;
    }

    public void RemoveMessageHandler(MessageReceivedEventHandler handler)
    {
        _connection.OnMessage -= handler;
    }

    public void AddDisconnectHandler(DisconnectEventHandler handler)
    {
        _connection.OnDisconnect += handler;
    }

    public void RemoveDisconnectHandler(DisconnectEventHandler handler)
    {
        _connection.OnDisconnect -= handler;
    }

    public void Send(string type, params object[] values)
    {
        _connection.Send(type, values);
    }

    public void Send(Message message)
    {
        _connection.Send(message);
    }

    public void Disconnect()
    {
        _connection.Disconnect();
    }
}
