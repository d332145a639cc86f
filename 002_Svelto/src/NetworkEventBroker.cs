/*
 * The offline EventDispatcher2: the client side of a battle run in one process. Its commands and
 * payloads go to the process's NetworkEventDispatcher (set by NetworkBootstrapper), which hands
 * each payload to the commands registered for its event.
 */
using NetworkEvents;
using UnityEngine;

internal sealed class NetworkEventBroker : EventDispatcher2
{
    public NetworkEventDispatcher EventDispatcher { private get; set; }

    public void Handle(NetworkEvent networkEvent, ICommand command)
    {
        EventDispatcher.SendCommand(networkEvent, command);
    }

    public void HandleOf<T>(NetworkEvent networkEvent, ICommand command) where T : ByteSerializable
    {
        EventDispatcher.SendCommandOf<T>(networkEvent, command);
    }

    public void HandlePayload(NetworkEvent networkEvent, ByteSerializable data)
    {
        EventDispatcher.SendPayload(networkEvent, data);
    }

    public void HandleRequest(NetworkEvent networkEvent, NetworkViewPacket packet)
    {
        EventDispatcher.SendPayload(networkEvent, packet);
    }

    public void HandleBytes<T>(NetworkEvent networkEvent, T target, byte[] data)
    {
        EventDispatcher.SendBytes(networkEvent, target, data);
    }

    public void HandleBytesFromView<T>(NetworkEvent networkEvent, T target, byte[] data, NetworkViewID viewId)
    {
        EventDispatcher.SendBytesToView(networkEvent, target, data, viewId);
    }
}
