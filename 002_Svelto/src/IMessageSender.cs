/// <summary>
/// Sends coded operation bytes via a set client, optionally with a completion command.
/// </summary>
internal interface IMessageSender {
    void SetClient(UnityNetworkOperationRouterClient client);
    void SendOperation(int operation, byte[] data, ICommand onComplete);
    void SendRaw(int operation, byte[] data);
}
