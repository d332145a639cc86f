/*
 * On the client's network object, as ConnectionStatusServerUnity is on the server's: the engine's
 * messages that the connection to the server failed or ended, told to the client's
 * IConnectionStatusHandlerClient (a lost connection apart from a closed one).
 */
using UnityEngine;

internal sealed class ConnectionStatusClientUnity : MonoBehaviour
{
    IConnectionStatusHandlerClient _handler;

    internal void SetHandler(IConnectionStatusHandlerClient handler)
    {
        _handler = handler;
    }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        _handler.OnConnectionFailed(error.ToString());
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (info == NetworkDisconnection.LostConnection)
            _handler.OnConnectionLost();
        else
            _handler.OnDisconnected();
    }
}
