/*
 * The client's end of the robot state sync, on the network view holder: the state bytes the
 * server relays from another player, headed by that player's id, go to the snapshot receiver.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class NetworkMachineSyncUnityClient : MonoBehaviour
{
    [Inject]
    public SnapshotReceiver Receiver { private get; set; }

    [RPC]
    void ReceiveData(byte[] data)
    {
        Receiver.ReceiveSnapshot(data);
    }
}
