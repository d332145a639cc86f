/*
 * The server's end of the robot state sync, on the network view holder: hands a client's state
 * bytes, headed by its player id, to the other peers.
 */
using UnityEngine;

internal sealed class NetworkMachineSyncUnityServer : MonoBehaviour
{
    public void SendData(byte[] data)
    {
        GetComponent<NetworkView>().RPC("ReceiveData", RPCMode.Others, data);
    }
}
