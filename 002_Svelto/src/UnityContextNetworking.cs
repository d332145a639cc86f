/*
 * Relays remote operations over Unity networking. The client component sends an operation ID and
 * byte payload to the server; the server component runs it through its OperationRouter and sends
 * the result back to the caller only; the client hands that result to its IMessageSender. Each
 * side declares both RPC methods because the peer calls them by name.
 */
using UnityEngine;
using Svelto.IoC;

/// <summary>
/// Contains all functionality for transferring
/// remote operations between server and client.
/// </summary>

public sealed class UnityNetworkOperationRouterClient : MonoBehaviour, ControllerBase
{
    [Inject] internal IMessageSender RemoteRouter
    {
        private get { return _networkOperationRouterClient; }
        set { _networkOperationRouterClient = value; }
    }

    /// <summary>
    /// Runs after injection, so RemoteRouter is already set when this client registers with it.
    /// </summary>
    public void OnDependenciesInjected()
    {
        RemoteRouter.SetClient(this);
    }

    public void SendRemoteOperation(int operationID, byte[] data)
    {
        networkView.RPC(StringDecoder.GetString(-62476254), RPCMode.Server, operationID, data);
    }

    [RPC]
    private void RemoteOperationFinished(int operationID, byte[] data, NetworkMessageInfo info)
    {
        RemoteRouter.SendRaw(operationID, data);
    }

    [RPC]
    private void ProcessRemoteOperation(int operationID, byte[] data, NetworkMessageInfo info)
    {
        //client does nothing, but we NEED to have this here because the server calls it (and crashes Unity if it doesn't exist).
    }

    private IMessageSender _networkOperationRouterClient;
}

public sealed class UnityNetworkOperationRouterServer : MonoBehaviour
{
    [Inject] internal OperationRouter RemoteProcessor
    {
        private get { return _networkOperationRouterServer; }
        set { _networkOperationRouterServer = value; }
    }

    [RPC]
    private void ProcessRemoteOperation(int operationID, byte[] data, NetworkMessageInfo info)
    {
        var resultData = RemoteProcessor.ProcessOperation(operationID, data);

        // Replies only to the peer that sent the request, using the same operation ID.
        networkView.RPC("RemoteOperationFinished", info.sender, operationID, resultData);
    }

    [RPC]
    private void RemoteOperationFinished(int operationID, byte[] data, NetworkMessageInfo info)
    {
        //server does nothing.  
    }

    private OperationRouter _networkOperationRouterServer;
}
