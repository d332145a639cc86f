/// <summary>
/// Connects a client to a host given by an IP string and a port, and disconnects it.
/// </summary>
public interface INetworkConnectionClient
{
    void Connect(string localServerIp, int hostPort);

    void Disconnect();
}
