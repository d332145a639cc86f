/// <summary>
/// Receives a notice each time an update arrives, for timeout tracking.
/// </summary>
public interface IDisconnectClientOnTimeOut
{
    void NotifyUpdateRecieved();
}
