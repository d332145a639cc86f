/// <summary>
/// Network operation codes; RequestSpawnPoint is the only one and has the value 0.
/// </summary>
public enum GameNetworkOperation
{
    RequestSpawnPoint
}
