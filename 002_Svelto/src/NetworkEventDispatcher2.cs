/*
 * Network events within one process (offline), the server's end: SendCommand and SendCommandOf<T>
 * register a command for an event the clients send; every Send hands its payload to the commands
 * the clients registered (through NetworkEventBroker) for that event. All players live in this
 * process, so the ids only name them. A command gets the payload chained before Execute; one
 * registered with a payload type gets that type, rebuilt from the payload's bytes when the sent
 * one differs; raw bytes are rebuilt the same way. A payload from a known client carries that
 * client's connection id in revision, and a request the view id sent beside it.
 */
using System;
using System.Collections.Generic;
using NetworkEvents;
using UnityEngine;

internal sealed class NetworkEventDispatcher2 : NetworkEventDispatcher
{
    private readonly Registrations fromClients = new Registrations();
    private readonly Registrations toClients = new Registrations();

    public void SendCommand(NetworkEvent networkEvent, ICommand command)
    {
        fromClients.Register(networkEvent, command, null);
    }

    public void SendCommandOf<T>(NetworkEvent networkEvent, ICommand command) where T : ByteSerializable
    {
        fromClients.Register(networkEvent, command, typeof(T));
    }

    public void SendData(NetworkEvent networkEvent, int id, ByteSerializable data)
    {
        toClients.Deliver(networkEvent, data, null);
    }

    public void SendDataArray(NetworkEvent networkEvent, int[] ids, ByteSerializable data)
    {
        toClients.Deliver(networkEvent, data, null);
    }

    public void SendPayload(NetworkEvent networkEvent, ByteSerializable data)
    {
        toClients.Deliver(networkEvent, data, null);
    }

    public void SendPayloadWithId(NetworkEvent networkEvent, int id, ByteSerializable data)
    {
        toClients.Deliver(networkEvent, data, null);
    }

    public void SendBytes<T>(NetworkEvent networkEvent, T target, byte[] data)
    {
        toClients.Deliver(networkEvent, null, data);
    }

    public void SendBytesToView<T>(NetworkEvent networkEvent, T target, byte[] data, NetworkViewID viewId)
    {
        toClients.Deliver(networkEvent, null, data);
    }

    internal void RegisterForClients(NetworkEvent networkEvent, ICommand command, Type payloadType)
    {
        toClients.Register(networkEvent, command, payloadType);
    }

    internal void SendFromClient(NetworkEvent networkEvent, ByteSerializable data, byte[] bytes)
    {
        fromClients.Deliver(networkEvent, data, bytes);
    }

    internal void SendFromClient(NetworkEvent networkEvent, int clientId, byte[] bytes, NetworkViewID viewId = default(NetworkViewID))
    {
        fromClients.Deliver(networkEvent, null, bytes, clientId, viewId);
    }

    private sealed class Registrations
    {
        private readonly Dictionary<NetworkEvent, List<KeyValuePair<ICommand, Type>>> commands = new Dictionary<NetworkEvent, List<KeyValuePair<ICommand, Type>>>();

        public void Register(NetworkEvent networkEvent, ICommand command, Type payloadType)
        {
            List<KeyValuePair<ICommand, Type>> registered;
            if (!commands.TryGetValue(networkEvent, out registered))
            {
                registered = new List<KeyValuePair<ICommand, Type>>();
                commands.Add(networkEvent, registered);
            }
            registered.Add(new KeyValuePair<ICommand, Type>(command, payloadType));
        }

        public void Deliver(NetworkEvent networkEvent, ByteSerializable data, byte[] bytes, int clientId = 0, NetworkViewID viewId = default(NetworkViewID))
        {
            List<KeyValuePair<ICommand, Type>> registered;
            if (!commands.TryGetValue(networkEvent, out registered))
                return;
            foreach (KeyValuePair<ICommand, Type> registration in registered.ToArray())
            {
                ByteSerializable payload = data;
                if (registration.Value != null && (data == null || !registration.Value.IsInstanceOfType(data)))
                    payload = (ByteSerializable)Activator.CreateInstance(registration.Value, new object[] { bytes ?? data.Serialize() });
                if (payload != null && data == null)
                    payload.revision = clientId;
                if (payload is NetworkViewPacket && data == null)
                    (payload as NetworkViewPacket).ViewId = viewId;
                if (payload != null && registration.Key is CommandBase)
                    (registration.Key as CommandBase).Chain(payload).Execute();
                else
                    registration.Key.Execute();
            }
        }
    }
}
