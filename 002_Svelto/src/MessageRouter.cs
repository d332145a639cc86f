/*
 * Routes incoming messages to one-shot handlers keyed by message type, and sends outgoing messages
 * tagged with a session id. RegisterMessageHandlers maps each given type, plus "error", to one
 * handler. DispatchMessage calls the handler for a message's type and then drops that entry, so
 * each registration fires at most once.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;

internal sealed class MessageRouter
{
	private Connection connection;

	private Client client;

	private Dictionary<string, Action<object, Message>> handlers = new Dictionary<string, Action<object, Message>>();

	public MessageRouter(Connection connection, Client client)
	{
		this.connection = connection;
		SetClient(client);
	}

	public Client GetClient()
	{
		return client;
	}

	private void SetClient(Client value)
	{
		client = value;
	}

	public void RegisterMessageHandlers(string[] messageTypes, Action<object, Message> handler)
	{
		foreach (string key in messageTypes)
		{
			// Dictionary.Add throws ArgumentException on a duplicate key. That includes
			// registering again while the earlier "error" entry is still present.
			handlers.Add(key, handler);
		}
		handlers.Add("error", handler);
	}

	public void SendWithCallback(Message message, Action<Exception> onError)
	{
		if (!connection.Connected)
		{
			// Sending needs a live connection; nothing is queued.
			throw new ServiceException();
		}
		ConnectionSession session = new ConnectionSession(this, connection, onError);
		// The session id is appended as the message's last field.
		message.Add(session.GetConnectionId());
		connection.Send(message);
	}

	internal void DispatchMessage(object sender, Message message)
	{
		if (handlers.ContainsKey(message.Type))
		{
			handlers[message.Type](sender, message);
			handlers.Remove(message.Type);
		}
	}
}
