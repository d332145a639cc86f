/*
 * On a client's "NetworkPredictionServer" object, observed by its network view: the state bytes
 * that client sends go to its ClientUpdateHandler.
 */
using UnityEngine;

internal sealed class DataReceiverServerUnity : MonoBehaviour
{
    IdPool _connections;
    ClientUpdateHandler _updateHandler;

    internal void SetConnections(IdPool connections)
    {
        _connections = connections;
    }

    internal void SetUpdateHandler(ClientUpdateHandler updateHandler)
    {
        _updateHandler = updateHandler;
    }

    [RPC]
    void ReceiveData(byte[] data)
    {
        _updateHandler.ForwardCubeUpdate(data);
    }
}
