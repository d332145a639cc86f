/*
 * The offline EventDispatcher2: the client side of a battle run in one process, paired with the
 * process's NetworkEventDispatcher2 (set by NetworkBootstrapper). Commands registered here get the
 * events that end sends; payloads and bytes sent here reach the commands registered there.
 */
using NetworkEvents;
using UnityEngine;

internal sealed class NetworkEventBroker : EventDispatcher2
{
    public NetworkEventDispatcher EventDispatcher { private get; set; }

    private NetworkEventDispatcher2 Server
    {
        get { return (NetworkEventDispatcher2)EventDispatcher; }
    }

    public void Handle(NetworkEvent networkEvent, ICommand command)
    {
        Server.RegisterForClients(networkEvent, command, null);
    }

    public void HandleOf<T>(NetworkEvent networkEvent, ICommand command) where T : ByteSerializable
    {
        Server.RegisterForClients(networkEvent, command, typeof(T));
    }

    public void HandlePayload(NetworkEvent networkEvent, ByteSerializable data)
    {
        Server.SendFromClient(networkEvent, data, null);
    }

    public void HandleRequest(NetworkEvent networkEvent, NetworkViewPacket packet)
    {
        Server.SendFromClient(networkEvent, packet, null);
    }

    public void HandleBytes<T>(NetworkEvent networkEvent, T target, byte[] data)
    {
        Server.SendFromClient(networkEvent, null, data);
    }

    public void HandleBytesFromView<T>(NetworkEvent networkEvent, T target, byte[] data, NetworkViewID viewId)
    {
        Server.SendFromClient(networkEvent, null, data);
    }
}
