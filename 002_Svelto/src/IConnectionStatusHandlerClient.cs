/// <summary>
/// Client-side callbacks for a failed connection, which carries an error string, a lost connection
/// and a disconnect.
/// </summary>
public interface IConnectionStatusHandlerClient
{
    void OnConnectionFailed(string error);
    void OnConnectionLost();
    void OnDisconnected();
}
