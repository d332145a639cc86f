/*
 * On a client's "NetworkPredictionServer" object, observed by its network view: the state bytes
 * that client's DataSenderClientUnity synchronises go to its ClientUpdateHandler.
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

    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        if (!stream.isReading)
            return;
        int length = 0;
        stream.Serialize(ref length);
        byte[] data = new byte[length];
        for (int i = 0; i < length; i++)
        {
            char c = '\0';
            stream.Serialize(ref c);
            data[i] = (byte)c;
        }
        _updateHandler.ForwardCubeUpdate(data);
    }
}
