/*
 * Disconnects the client's network connection when its object is destroyed.
 */
using UnityEngine;

internal sealed class NetworkDisconnectionOnDestroyClient : MonoBehaviour
{
    public INetworkConnectionClient networkConnection;

    void OnDestroy()
    {
        if (networkConnection != null)
            networkConnection.Disconnect();
    }
}
