/*
 * How far the framework's start-up has got.
 */
public enum FrameworkState
{
    None,
    WaitingForConnection,
    WaitingForPlayers,
    AllReady
}
