/// <summary>
/// Holds the server time as a float that can be read and written.
/// </summary>
public interface IServerTimeClient
{
    float time { get; set; }
}
