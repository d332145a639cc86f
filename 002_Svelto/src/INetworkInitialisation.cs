/// <summary>
/// Provides a single Start entry point for network setup.
/// </summary>
public interface INetworkInitialisation
{
    void Start();
}
