/*
 * The offline battle's server time: the process is its own server, so the time is the one last
 * written, as ServerTimeClock keeps it online.
 */
internal sealed class LocalServerTimeClient : IServerTimeClient
{
    public float time { get; set; }
}
