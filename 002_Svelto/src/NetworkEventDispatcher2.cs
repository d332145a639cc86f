/*
 * Network events within one process (offline): SendCommand and SendCommandOf<T> register a command
 * for an event; every send hands its payload to the commands registered for the event (all
 * players live in this process, so the ids only name them), chained before Execute. A command
 * registered with a payload type gets that type, rebuilt from the payload's bytes when the sent
 * one differs; raw bytes are rebuilt the same way.
 */
using System;
using System.Collections.Generic;
using NetworkEvents;
using UnityEngine;

internal sealed class NetworkEventDispatcher2 : NetworkEventDispatcher
{
    private sealed class Registration
    {
        public ICommand command;
        public Type payloadType;
    }

    private readonly Dictionary<NetworkEvent, List<Registration>> _registrations = new Dictionary<NetworkEvent, List<Registration>>();

    public void SendCommand(NetworkEvent networkEvent, ICommand command)
    {
        Register(networkEvent, command, null);
    }

    public void SendCommandOf<T>(NetworkEvent networkEvent, ICommand command) where T : ByteSerializable
    {
        Register(networkEvent, command, typeof(T));
    }

    public void SendData(NetworkEvent networkEvent, int id, ByteSerializable data)
    {
        Deliver(networkEvent, data, null);
    }

    public void SendDataArray(NetworkEvent networkEvent, int[] ids, ByteSerializable data)
    {
        Deliver(networkEvent, data, null);
    }

    public void SendPayload(NetworkEvent networkEvent, ByteSerializable data)
    {
        Deliver(networkEvent, data, null);
    }

    public void SendPayloadWithId(NetworkEvent networkEvent, int id, ByteSerializable data)
    {
        Deliver(networkEvent, data, null);
    }

    public void SendBytes<T>(NetworkEvent networkEvent, T target, byte[] data)
    {
        Deliver(networkEvent, null, data);
    }

    public void SendBytesToView<T>(NetworkEvent networkEvent, T target, byte[] data, NetworkViewID viewId)
    {
        Deliver(networkEvent, null, data);
    }

    private void Register(NetworkEvent networkEvent, ICommand command, Type payloadType)
    {
        List<Registration> registrations;
        if (!_registrations.TryGetValue(networkEvent, out registrations))
        {
            registrations = new List<Registration>();
            _registrations.Add(networkEvent, registrations);
        }
        registrations.Add(new Registration { command = command, payloadType = payloadType });
    }

    private void Deliver(NetworkEvent networkEvent, ByteSerializable data, byte[] bytes)
    {
        List<Registration> registrations;
        if (!_registrations.TryGetValue(networkEvent, out registrations))
            return;
        foreach (Registration registration in registrations.ToArray())
        {
            ByteSerializable payload = data;
            if (registration.payloadType != null && (data == null || !registration.payloadType.IsInstanceOfType(data)))
                payload = (ByteSerializable)Activator.CreateInstance(registration.payloadType, new object[] { bytes ?? data.Serialize() });
            if (payload != null && registration.command is CommandBase)
                (registration.command as CommandBase).Chain(payload).Execute();
            else
                registration.command.Execute();
        }
    }
}
