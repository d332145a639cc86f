/*
 * Contract for sending network events: a command, a serializable payload with no id, one id or
 * several ids, or raw bytes aimed at a target of any type, optionally through a given network
 * view.
 */
using UnityEngine;

internal interface NetworkEventDispatcher {
    void SendCommand(NetworkEvents.NetworkEvent networkEvent, ICommand command);
    void SendCommandOf<T>(NetworkEvents.NetworkEvent networkEvent, ICommand command) where T : ByteSerializable;
    void SendData(NetworkEvents.NetworkEvent networkEvent, int id, ByteSerializable data);
    void SendDataArray(NetworkEvents.NetworkEvent networkEvent, int[] ids, ByteSerializable data);
    void SendPayload(NetworkEvents.NetworkEvent networkEvent, ByteSerializable data);
    void SendPayloadWithId(NetworkEvents.NetworkEvent networkEvent, int id, ByteSerializable data);
    void SendBytes<T>(NetworkEvents.NetworkEvent networkEvent, T target, byte[] data);
    void SendBytesToView<T>(NetworkEvents.NetworkEvent networkEvent, T target, byte[] data, NetworkViewID viewId);
}
