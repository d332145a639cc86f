/*
 * The online EventDispatcher2: network events go to the server through the engine's networking.
 * Payloads and bytes are sent as an RPC on the events view, which has the same id at every peer
 * (as a scene view would), a request's view id beside its bytes; the peer's copy hands the bytes
 * to the commands registered for the event there, each rebuilding the payload type it was
 * registered with.
 */
using NetworkEvents;
using UnityEngine;

internal sealed class OnlineEventDispatcher : EventDispatcher2
{
    private static NetworkViewID eventsViewID;

    private readonly NetworkEventDispatcher2 registeredCommands = new NetworkEventDispatcher2();
    private readonly NetworkView view;

    // The events view's id, the same at the server and every client.
    internal static NetworkViewID EventsViewID
    {
        get
        {
            if (eventsViewID == default(NetworkViewID))
                eventsViewID = Network.AllocateViewID();
            return eventsViewID;
        }
    }

    public OnlineEventDispatcher()
    {
        GameObject holder = new GameObject("OnlineEventDispatcher");
        view = holder.AddComponent<NetworkView>();
        view.viewID = EventsViewID;
        holder.AddComponent<Receiver>().commands = registeredCommands;
    }

    public void Handle(NetworkEvent networkEvent, ICommand command)
    {
        registeredCommands.RegisterForClients(networkEvent, command, null);
    }

    public void HandleOf<T>(NetworkEvent networkEvent, ICommand command) where T : ByteSerializable
    {
        registeredCommands.RegisterForClients(networkEvent, command, typeof(T));
    }

    public void HandlePayload(NetworkEvent networkEvent, ByteSerializable data)
    {
        HandleBytes(networkEvent, view, data.Serialize());
    }

    public void HandleRequest(NetworkEvent networkEvent, NetworkViewPacket packet)
    {
        HandleBytesFromView(networkEvent, view, packet.Serialize(), packet.ViewId);
    }

    public void HandleBytes<T>(NetworkEvent networkEvent, T target, byte[] data)
    {
        view.RPC("ReceiveNetworkEvent", RPCMode.Server, (int)networkEvent, data);
    }

    public void HandleBytesFromView<T>(NetworkEvent networkEvent, T target, byte[] data, NetworkViewID viewId)
    {
        view.RPC("ReceiveNetworkEventFromView", RPCMode.Server, (int)networkEvent, data, viewId);
    }

    private sealed class Receiver : MonoBehaviour
    {
        public NetworkEventDispatcher2 commands;

        [RPC]
        private void ReceiveNetworkEvent(int networkEvent, byte[] data)
        {
            commands.SendBytes((NetworkEvent)networkEvent, this, data);
        }
    }
}
