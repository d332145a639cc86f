/*
 * Sends the local player's robot state (AimTelemetry's packet) through its network view's state
 * synchronisation, once that view has its id (PlayerNetViewSetup): its length, then each byte.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class DataSenderClientUnity : MonoBehaviour
{
    public NetworkView myNetView;
    public bool networkViewInitialised;

    [Inject]
    public AimTelemetry Telemetry { private get; set; }

    void Awake()
    {
        myNetView = gameObject.AddComponent<NetworkView>();
        myNetView.observed = this;
        myNetView.stateSynchronization = NetworkStateSynchronization.Unreliable;
    }

    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        byte[] data = networkViewInitialised && stream.isWriting ? Telemetry.BuildAimPacket() : null;
        if (data == null)
            return;
        int length = data.Length;
        stream.Serialize(ref length);
        foreach (byte value in data)
        {
            char c = (char)value;
            stream.Serialize(ref c);
        }
    }
}
