/*
 * Binds one Connection to a session identified by a fresh GUID and forwards at most one matching
 * message to the MessageRouter. A message matches if its type equals a fixed decoded string or its
 * last element equals this session's id; after the first match both handlers are removed. A
 * disconnect also removes both handlers, then invokes onTimeout once with a TimeoutException that
 * carries the disconnect text.
 */
using PlayerIOClient;
using System;

internal sealed class ConnectionSession
{
    private string connectionId;
    private MessageRouter router;
    private Connection connection;
    private Action<Exception> onTimeout;

    public ConnectionSession(MessageRouter router, Connection connection, Action<Exception> onTimeout)
    {
        this.connectionId = Guid.NewGuid().ToString();
        this.router = router;
        this.connection = connection;
        this.connection.AddOnDisconnect(new DisconnectEventHandler(this.OnDisconnect));
        this.connection.AddOnMessage(new MessageReceivedEventHandler(this.OnMessage));
        this.onTimeout = onTimeout;
    }

    public string GetConnectionId()
    {
        return this.connectionId;
    }

    public void OnMessage(object sender, Message m)
    {
        // The Count > 0 check stops the last-element read on an empty message, where Count - 1u
        // would wrap around to uint.MaxValue.
        if ((m.Type == StringDecoder.GetString(-62475194)) || ((m.Count > 0u) && (this.connectionId == m.GetString(m.Count - 1u))))
        {
            this.connection.OnMessage -= new MessageReceivedEventHandler(this.OnMessage);
            this.connection.OnDisconnect -= new DisconnectEventHandler(this.OnDisconnect);
            this.router.DispatchMessage(sender, m);
        }
    }

    private void OnDisconnect(object sender, string error)
    {
        this.connection.OnDisconnect -= new DisconnectEventHandler(this.OnDisconnect);
        this.connection.OnMessage -= new MessageReceivedEventHandler(this.OnMessage);
        this.onTimeout(new TimeoutException(error));
        // Clearing onTimeout drops the callback once it has fired.
        this.onTimeout = null;
    }
}
