/// <summary>
/// Server-side callbacks fired when a player, given by an integer id, connects or disconnects.
/// </summary>
public interface IConnectionStatusHandlerServer
{
    void OnPlayerConnected(int player);
    void OnPlayerDisconnected(int player);
}
