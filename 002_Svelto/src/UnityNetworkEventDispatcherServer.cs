/*
 * The battle server's NetworkEventDispatcher over the engine's networking. Clients send their
 * events as an RPC on the events view (OnlineEventDispatcher); the server's copy of that view
 * hands the bytes to the commands registered here, each payload rebuilt as the type it was
 * registered with and carrying the sender's connection id (IdPool) in revision (and a request's
 * view id in ViewId). What the server sends goes back on the same view, to one player or to all.
 */
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;

internal sealed class UnityNetworkEventDispatcherServer : NetworkEventDispatcher
{
    private readonly NetworkEventDispatcher2 registeredCommands = new NetworkEventDispatcher2();
    private readonly NetworkView view;

    [Inject]
    public IdPool Connections { private get; set; }

    public UnityNetworkEventDispatcherServer()
    {
        GameObject holder = new GameObject("UnityNetworkEventDispatcherServer");
        view = holder.AddComponent<NetworkView>();
        view.viewID = OnlineEventDispatcher.EventsViewID;
        holder.AddComponent<Receiver>().dispatcher = this;
    }

    public void SendCommand(NetworkEvent networkEvent, ICommand command)
    {
        registeredCommands.SendCommand(networkEvent, command);
    }

    public void SendCommandOf<T>(NetworkEvent networkEvent, ICommand command) where T : ByteSerializable
    {
        registeredCommands.SendCommandOf<T>(networkEvent, command);
    }

    public void SendData(NetworkEvent networkEvent, int id, ByteSerializable data)
    {
        view.RPC("ReceiveNetworkEvent", Connections.GetObject<NetworkPlayer>(id), (int)networkEvent, data.Serialize());
    }

    public void SendDataArray(NetworkEvent networkEvent, int[] ids, ByteSerializable data)
    {
        foreach (int id in ids)
            SendData(networkEvent, id, data);
    }

    public void SendPayload(NetworkEvent networkEvent, ByteSerializable data)
    {
        SendBytes(networkEvent, view, data.Serialize());
    }

    public void SendPayloadWithId(NetworkEvent networkEvent, int id, ByteSerializable data)
    {
        SendBytes(networkEvent, view, data.Serialize());
    }

    public void SendBytes<T>(NetworkEvent networkEvent, T target, byte[] data)
    {
        view.RPC("ReceiveNetworkEvent", RPCMode.Others, (int)networkEvent, data);
    }

    public void SendBytesToView<T>(NetworkEvent networkEvent, T target, byte[] data, NetworkViewID viewId)
    {
        SendBytes(networkEvent, target, data);
    }

    private sealed class Receiver : MonoBehaviour
    {
        public UnityNetworkEventDispatcherServer dispatcher;

        [RPC]
        private void ReceiveNetworkEvent(int networkEvent, byte[] data, NetworkMessageInfo info)
        {
            dispatcher.registeredCommands.SendFromClient((NetworkEvent)networkEvent, dispatcher.Connections.GetId(info.sender), data);
        }

        [RPC]
        private void ReceiveNetworkEventFromView(int networkEvent, byte[] data, NetworkViewID viewId, NetworkMessageInfo info)
        {
            dispatcher.registeredCommands.SendFromClient((NetworkEvent)networkEvent, dispatcher.Connections.GetId(info.sender), data, viewId);
        }
    }
}
