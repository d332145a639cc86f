/*
 * The client's IMessageSender in an online battle, as the lobby and game client names it: an
 * operation goes to the server through the operation client component, which hands the server's
 * reply (RemoteOperationFinished, same operation id) back here to run the command waiting for it.
 * A spawn point request's reply is the point's position and rotation (OperationRouter on the
 * server).
 */
using System.Collections.Generic;

internal sealed class OperationRouter2 : IMessageSender
{
    private UnityNetworkOperationRouterClient _client;
    private readonly Dictionary<int, ICommand> _waiting = new Dictionary<int, ICommand>();

    public void SetClient(UnityNetworkOperationRouterClient client)
    {
        _client = client;
    }

    public void SendOperation(int operation, byte[] data, ICommand onComplete)
    {
        _waiting[operation] = onComplete;
        _client.SendRemoteOperation(operation, data);
    }

    public void SendRaw(int operation, byte[] data)
    {
        ICommand command;
        if (!_waiting.TryGetValue(operation, out command))
            return;
        _waiting.Remove(operation);
        if (operation == (int)GameNetworkOperation.RequestSpawnPoint)
            (command as CommandBase).Chain(new PositionRotationMessage(data));
        command.Execute();
    }
}
