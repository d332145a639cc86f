/*
 * On the server's network object: the engine's messages that a player connected or disconnected,
 * told to the server's IConnectionStatusHandlerServer under the player's connection id. IdPool
 * gives the id when the player connects and takes it back once the disconnect has been handled.
 */
using UnityEngine;

internal sealed class ConnectionStatusServerUnity : MonoBehaviour
{
    IdPool _connections;
    IConnectionStatusHandlerServer _handler;

    internal void SetConnections(IdPool connections)
    {
        _connections = connections;
    }

    internal void SetHandler(IConnectionStatusHandlerServer handler)
    {
        _handler = handler;
    }

    void OnPlayerConnected(NetworkPlayer player)
    {
        _connections.Assign(player);
        _handler.OnPlayerConnected(_connections.GetId(player));
    }

    void OnPlayerDisconnected(NetworkPlayer player)
    {
        _handler.OnPlayerDisconnected(_connections.GetId(player));
        _connections.Release(player);
    }
}
