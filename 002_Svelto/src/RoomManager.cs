/*
 * The client's connection to a lobby room, one for the whole client. Connecting takes the room id
 * given, or the one the RoomJoiner picks for the robot's tier, joins that room (creating it when
 * it does not exist yet) and hands the GameConnection over; a failure goes to the error callback,
 * flagged as one to retry. Cancelling drops a join in progress and leaves the room joined.
 * FindRoom asks the RoomJoiner for the lobby room of a tier.
 */
using System;
using PlayerIOClient;

internal sealed class RoomManager
{
    static RoomManager instance;

    GameConnection _connection;
    string _roomId = string.Empty;
    int _attempt;

    // The lobby's room type, as RoomSessionController names it when it checks a room.
    static readonly string LobbyRoomType = StringDecoder.GetString(-62520182);

    public static RoomManager GetInstance()
    {
        if (instance == null)
            instance = new RoomManager();
        return instance;
    }

    public void Connect(string roomId, RoomJoiner roomJoiner, Action<GameConnection> onConnected, Action<Exception, bool> onError)
    {
        int attempt = ++_attempt;
        ConnectionManager.GetInstance().RunWithClient(delegate(Client client)
        {
            Action<string> join = delegate(string resolvedRoomId)
            {
                client.Multiplayer.CreateJoinRoom(resolvedRoomId, LobbyRoomType, true, null, null, delegate(Connection connection)
                {
                    if (attempt != _attempt)
                    {
                        connection.Disconnect();
                        return;
                    }
                    _roomId = resolvedRoomId;
                    _connection = new GameConnection(client, connection);
                    _connection.AddDisconnectHandler(OnDisconnected);
                    onConnected(_connection);
                }, delegate(PlayerIOError error)
                {
                    if (attempt == _attempt)
                        onError(error, true);
                });
            };

            if (string.IsNullOrEmpty(roomId))
                roomJoiner.ResolveRoomId(client, LobbyRoomType, join);
            else
                join(roomId);
        });
    }

    public void FindRoom(RoomJoiner roomJoiner, uint tier, Action<string> onFound)
    {
        ConnectionManager.GetInstance().RunWithClient(delegate(Client client)
        {
            roomJoiner.FindRoomForTier(client, tier, LobbyRoomType, onFound);
        });
    }

    public void ListRooms(Action<RoomInfo[]> onListed)
    {
        ConnectionManager.GetInstance().RunWithClient(delegate(Client client)
        {
            client.Multiplayer.ListRooms(LobbyRoomType, null, 0, 0, delegate(RoomInfo[] rooms)
            {
                onListed(rooms);
            }, delegate(PlayerIOError error) { });
        });
    }

    public void CancelConnect()
    {
        _attempt++;
        if (_connection != null)
        {
            GameConnection connection = _connection;
            _connection = null;
            connection.Disconnect();
        }
    }

    public bool IsConnected()
    {
        return _connection != null;
    }

    public string GetRoomName()
    {
        return _roomId;
    }

    void OnDisconnected(object sender, string reason)
    {
        _connection = null;
    }
}
