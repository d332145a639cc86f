/*
 * Contract for handling network events with a command, a serializable payload, a view packet
 * request, or raw bytes for a target, optionally from a given network view.
 */
using UnityEngine;

internal interface EventDispatcher2 {
    void Handle(NetworkEvents.NetworkEvent networkEvent, ICommand command);
    void HandleOf<T>(NetworkEvents.NetworkEvent networkEvent, ICommand command) where T : ByteSerializable;
    void HandlePayload(NetworkEvents.NetworkEvent networkEvent, ByteSerializable data);
    void HandleRequest(NetworkEvents.NetworkEvent networkEvent, NetworkViewPacket packet);
    void HandleBytes<T>(NetworkEvents.NetworkEvent networkEvent, T target, byte[] data);
    void HandleBytesFromView<T>(NetworkEvents.NetworkEvent networkEvent, T target, byte[] data, NetworkViewID viewId);
}
