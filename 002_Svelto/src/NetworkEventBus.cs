/*
 * Maps each network event to one multicast EventHandler and invokes it when raised.
 */
using System.Collections.Generic;
using System;

sealed class NetworkEventBus
{
    public NetworkEventBus()
    {
        _eventMap = new Dictionary<NetworkEvents.NetworkEvent, EventHandler>();
    }

    public void AddHandler(NetworkEvents.NetworkEvent networkEvent, EventHandler eventHandler)
    {
        if (_eventMap.ContainsKey(networkEvent))
        {
            // Later handlers are combined onto the existing delegate, so all registered handlers
            // run in registration order.
            _eventMap[networkEvent] += eventHandler;
        }
        else
        {
            _eventMap.Add(networkEvent, eventHandler);
        }
    }

    public void RaiseEvent(NetworkEvents.NetworkEvent networkEvent, EventArgs eventArgs)
    {
        PellelixConsole.Print("EventDispatcher handling: " + networkEvent);

        EventHandler eventHandler;
        // An event with no handlers is logged and then ignored. Handlers receive a null sender.
        if (_eventMap.TryGetValue(networkEvent, out eventHandler))
        {
            eventHandler(null, eventArgs);
        }
    }

    public void Raise(NetworkEvents.NetworkEvent networkEvent)
    {
        RaiseEvent(networkEvent, EventArgs.Empty);
    }

    Dictionary<NetworkEvents.NetworkEvent, EventHandler> _eventMap;
}
